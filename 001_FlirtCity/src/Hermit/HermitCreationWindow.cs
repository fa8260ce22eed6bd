/*
 * Window where a player without a social account enters a name and sees a generated avatar. It
 * acts as a view over the IHermitCreationPresenter passed in the window info. onShow subscribes to
 * presenter updates, and each update may close the window, clear the name field, toggle the error
 * view, or redraw the avatar when the item set changed. The submit button is enabled only for
 * names of 1 to 11 characters after trimming. onClearState undoes onShow's subscriptions, and both
 * it and clear destroy the avatar generator.
 */
using UnityEngine;
using System;
using winSystem;
using Social;
using System.Collections.Generic;

namespace Hermit
{
	public class HermitCreationWindow : BaseWindow
	{
		const int				MAX_NAME_LEN = 11;

		public UIInput 			nameInput;
		public UILabel 			nameLabel;
		public GameObject		errorView;
		public UIButton 		submitButton;
		public GameObject		loadPhotoContainer;
		public GameObject		loadingPhotoPrefab;
		public UITexture 		photo;
		public HermitAvatarGenerator avatarGeneratorPrefab;
		public UITweener		selectTweener;

		HermitAvatarGenerator	mAvatarGenerator;
		GameObject				mLoadAnim;
		IHermitCreationPresenter mPresenter;
		HashSet<int>			mLastShowedItems;

		public void OnSubmitClick() {
			OnSubmit();
		}
		
		public override EType windowType {
			get { return EType.HermitCreationWindow; }
		}

		public override bool CanBeClosedWithBackButton()
		{
			return false;
		}

		protected override void init()
		{
			nameInput.defaultText = Singleton<FCLocalization>.instance.GetStr(nameLabel.text);

			EventDelegate.Add(nameInput.onChange, OnChange);

			EventDelegate.Add(nameInput.onSubmit, OnSubmit);
		}

		protected override void clear()
		{
			EventDelegate.Remove(nameInput.onChange, OnChange);
			
			EventDelegate.Remove(nameInput.onSubmit, OnSubmit);

			DestroyAvatarGenerator();
		}

		protected override void onShow (BaseWindowInfo info)
		{
			selectTweener.Sample(0, true);

			selectTweener.enabled = false;

			// The generator and the loading animation are reused if they survive from an earlier
			// show.
			if (mAvatarGenerator == null)
			{
				mAvatarGenerator = Instantiate(avatarGeneratorPrefab);
			}
			
			if (mLoadAnim == null)
			{
				mLoadAnim = GameObjectUtils.AddChild(loadPhotoContainer, loadingPhotoPrefab, true, true);
			}
			
			// If info is of another type, the as-cast yields null and the next line throws.
			mPresenter = (info as HermitCreationWindowInfo).hermitPresenter;
			mPresenter.OnStateUpdated += OnPresenterUpdate;

			UICamera.onSelect += onSelect;

			// This first call draws the avatar and sets the button state without waiting for a
			// presenter event.
			OnPresenterUpdate();
		}

		protected override void onClearState()
		{
			ResetToDefaultText();
			
			// mLastShowedItems is set only in DrawAvatar, so it is null if no avatar was drawn.
			if (mLastShowedItems != null)
				mLastShowedItems.Clear();
			
			mPresenter.OnStateUpdated -= OnPresenterUpdate;
			mPresenter = null;

			UICamera.onSelect -= onSelect;

			DestroyAvatarGenerator();
		}

		void DestroyAvatarGenerator()
		{
			if (mAvatarGenerator != null)
			{
				Destroy(mAvatarGenerator.gameObject);

				mAvatarGenerator = null;
			}
		}
		
		void OnPresenterUpdate()
		{
			if (mPresenter.closeWindow)
			{
				Close();
				
				return;
			}
			
			if (mPresenter.resetNameField)
			{
				ResetToDefaultText();
			}

			errorView.SetActive(mPresenter.showError);

			CheckAvatarUpdate();

			OnChange();
		}
		
		
		void ResetToDefaultText()
		{
			nameInput.value = string.Empty;
			nameInput.RemoveFocus();
		}
		
		void CheckAvatarUpdate()
		{
			int []newItems = mPresenter.playerItems;
			
			if (ArrayHelper.NullOrEmpty(newItems))
				return;
			
			// The sets count as equal when the sizes match and every new item is already shown.
			// For example, shown {1,2,3} and new [3,1,2] skip the redraw, while new [1,2,4]
			// triggers one.
			if (mLastShowedItems != null && mLastShowedItems.Count == newItems.Length)
			{
				bool areTheSame = true;
				
				foreach(int item in newItems)
				{
					if (!mLastShowedItems.Contains(item))
					{
						areTheSame = false;

						break;
					}
				}
				
				if (areTheSame)
					return;
			}
			
			DrawAvatar();
		}
		
		public void DrawAvatar()
		{
			// The items are recorded before generation starts, so OnAvatarGenerated reports
			// exactly the set that was drawn, as distinct items in no set order.
			mLastShowedItems = new HashSet<int>(mPresenter.playerItems);

			mLoadAnim.SetActive(true);
			
			photo.gameObject.SetActive(false);
			
			mAvatarGenerator.MakeAvatar(mPresenter.playerItems, mPresenter.playerSex, OnAvatarGenerated);	
		}
		
		void OnAvatarGenerated(Texture2D texture)
		{
			mLoadAnim.SetActive(false);
			
			photo.mainTexture = texture;

			photo.gameObject.SetActive(true);

			mPresenter.OnAvatarDrawed(texture, new List<int>(mLastShowedItems).ToArray());
		}


		/// <summary>
		/// Any selection change on the name input hides the error. Gaining focus plays the
		/// highlight forward, and losing focus plays it in reverse.
		/// </summary>
		void onSelect(GameObject go, bool state)
		{
			if (go != nameInput.gameObject)
				return;
			
			errorView.SetActive(false);
			
			if (state)
			{
				selectTweener.PlayForward();
			}
			else
			{
				selectTweener.PlayReverse();
			}
		}

		void OnChange()
		{
			// Leading spaces are stripped here and trailing ones are trimmed on check and submit, so
			// they count neither toward the length nor as a name.
			nameInput.value = nameInput.value.TrimStart();
			
			submitButton.isEnabled = isValidName;
		}

		void OnSubmit()
		{
			if (isValidName)
			{
				mPresenter.OnSubmitClick(nameInput.value.Trim());
			}
		}

		/// <summary>
		/// For example, "  Anna  " trims to 4 characters and is valid. A 12-character name, or one
		/// of only spaces, is not.
		/// </summary>
		bool isValidName {
			get { return nameInput.value.Trim().Length > 0 && nameInput.value.Trim().Length <= MAX_NAME_LEN; }
		}
	}
}
