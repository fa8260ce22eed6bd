/*
 * Overlay for one room in the house view. While the room is locked it shows the unlock level and
 * stays visible; once unlocked it hides, unless the room is still marked new for the local user,
 * in which case Unlock plays the unlock animation (after scene loading, if loading is in progress)
 * and clears the new mark. Init subscribes to the user's house updates and OnDestroy unsubscribes.
 * UpdatePreview must set owner before UpdateView runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace House
{
	public class RoomPreview : MonoBehaviour 
	{
		public PlayerRoom.E_RoomTypes roomType{get; private set;}
		public Collider colliderInstance;
		public GameObject visualPart;
		public List<UILabel> levelLimitLabels;
		public GameObject unlockParticles;
		public Animation unlockAnimation;
		public UIPanel blockerPanel;

		public event System.Action<RoomPreview> OnPreviewClicked;

		Player owner;

		public void Init(PlayerRoom.E_RoomTypes type)
		{
			if(unlockParticles != null)
				unlockParticles.gameObject.SetActive(false);

			roomType = type;
			// UpdateView reads owner, which stays null until UpdatePreview is called.
			Singleton<User>.instance.playerData.playerHouse.OnUpdate += UpdateView;
		}

		public void UpdatePreview(Player owner)
		{
			this.owner = owner;
			UpdateView();
		}

		private void UpdateView()
		{
			if(visualPart != null)
			{
				CheckLocker(owner.playerHouse);
				// The unlock animation plays only in the local user's own house, and only while
				// the room is flagged new.
				if(owner.id == Singleton<User>.instance.playerData.id &&
					Singleton<User>.instance.newItemsInfo.IsNew(UserNewItemsInfo.E_Type.Room, (int)roomType))
				{
					if(Singleton<SceneTeleporter>.instance.loadingInProgress)
					{
						// Unlock removes this subscription when it runs, so it fires once.
						Singleton<SceneTeleporter>.instance.OnSceneLoaded += Unlock;
					}
					else
					{
						Unlock();
					}
				}
			}
		}

		void Unlock()
		{
			Singleton<SceneTeleporter>.instance.OnSceneLoaded -= Unlock;
			// Once the new flag is cleared, the next CheckLocker on an unlocked room hides
			// visualPart.
			Singleton<User>.instance.newItemsInfo.RemoveItem(UserNewItemsInfo.E_Type.Room, (int)roomType);
			unlockAnimation.Play();
		}

		void OnDestroy()
		{
			Singleton<SceneTeleporter>.instance.OnSceneLoaded -= Unlock;
			Singleton<User>.instance.playerData.playerHouse.OnUpdate -= UpdateView;
		}

		public void OnClick()
		{
			SaveCalls.Call(OnPreviewClicked, this);
		}

		/// <summary>
		/// Builds, for example, "5 " followed by the lowercased localized level word when the
		/// unlock level is 5.
		/// </summary>
		string ComposeLockLabel()
		{
			StringBuilder stringLabel = new StringBuilder();

			PlayerHouse.RoomInfo_t roomInfo = Singleton<User>.instance.playerData.playerHouse.GetRoomInfo(roomType);

			stringLabel.Append(roomInfo.unlockLevel.ToString());
			stringLabel.Append(" ");
			stringLabel.Append(Singleton<FCLocalization>.instance.GetStr("ET_LEVEL").ToLower());

			return stringLabel.ToString();
		}

		private void CheckLocker(PlayerHouse house)
		{
			if (house.IsUnlocked(roomType))
			{
				// An unlocked room that is still new keeps visualPart as it is, so the unlock
				// animation can play on it.
				if (!Singleton<User>.instance.newItemsInfo.IsNew(UserNewItemsInfo.E_Type.Room, (int)roomType))
				{
					visualPart.SetActive(false);
				}
			}
			else
			{
				foreach(var a in levelLimitLabels)
				{
					a.text = ComposeLockLabel();
				}
				visualPart.SetActive(true);
			}
		}

		public void ShowParticles()
		{
			unlockParticles.gameObject.SetActive(true);
			// Turns the particles on, then hides the overlay after a 1.2 s delay.
			Singleton<Timer>.instance.AddDelayCall(() => { visualPart.SetActive(false); }, 1.2f);
		}
	}
}
