/*
 * Fills one player row in the tops list from a TISlotData: photo, name, place, place change,
 * rating, reward and selection highlight. Players with and without a rating get different layouts.
 * SetData unsubscribes from the previous data, subscribes to the new data's deselect event and
 * redraws the row. DisableContent and OnDestroy also unsubscribe. The delta and reward parts are
 * optional and are drawn only when the prefab has them.
 */
using UnityEngine;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	public class TISlotContent : Slots.BaseSlotContent
	{
		private const int MAX_SHOWED_DELTA = 999;

		public UILabel placeLabel;
		public GameObject[] placeFirstIcons;
		public GameObject placeDeltaUpView;
		public UILabel placeDeltaUpLabel;
		public GameObject placeDeltaDownView;
		public UILabel placeDeltaDownLabel;
		public GameObject placeDeltaSameView;

		public Transform photoParentNoInRating;
		public Transform photoParentUsual;
		public PhotoLoader playerPhoto;
		public UILabel playerName;

		public GameObject ratingIconsParent;
		public TITopIcons ratingIconsPrefab;
		public UILabel ratingValue;
		public GameObject ratingActiveView;
		public GameObject ratingEmptyView;

		public GameObject rewardView;
		public UILabel rewardValue;
		public GameObject rewardEmptyView;

		public GameObject selectedView;

		public GameObject userSlotBack;
		public GameObject nonUserSlotBack;

		public GameObject inRatingView;
		public GameObject noInRatingView;

		private TISlotData _data;
		private TITopIcons _icons;

		public override bool isShouldBeEnabled
		{
			get
			{
				// True only for the user's own slot, and false when no data is bound.
				if (_data != null)
					return _data.isUser;

				return false;
			}
		}

		public override void SetData(Slots.BaseSlotData data)
		{
			// The rating icon holder is created once and reused each time the slot is rebound.
			if (_icons == null)
				_icons = GameObjectUtils.AddChild<TITopIcons>(ratingIconsParent, ratingIconsPrefab);

			ClearAll();
			_data = data as TISlotData;
			_data.OnDeselectEvent += OnSlotDeselected;
			UpdateContent();
		}
		
		public override void UpdateContent()
		{
			inRatingView.SetActive(_data.player.hasRating);
			noInRatingView.SetActive(!_data.player.hasRating);

			// Rated and unrated players use different photo anchors, so the photo is moved under
			// the matching parent and reset there.
			var photoParent = _data.player.hasRating? photoParentUsual : photoParentNoInRating;
			playerPhoto.transform.SetParent(photoParent);
			playerPhoto.transform.Reset();

			UpdateSocData();

			// Place, delta, rating and reward are drawn only for rated players. Unrated rows keep
			// those widgets as they were and show the no-rating view instead.
			if (_data.player.hasRating)
			{
				UpdatePlaceView();
				if (hasDeltaView)
					UpdateDeltaView();
				UpdateRaiting();
				if (hasRewardView)
					UpdateRewardView();
			}

			UpdateSelection();

			userSlotBack.SetActive(_data.isUser);
			nonUserSlotBack.SetActive(!_data.isUser);
		}

		public override void DisableContent()
		{
			ClearAll();
		}

		private void ClearAll()
		{
			if (_data != null)
			{
				_data.OnDeselectEvent -= OnSlotDeselected;
				_data = null;
			}
		}

		private void OnDestroy()
		{
			ClearAll();
		}

		private void OnClick()
		{
			// Clicking an already selected slot does nothing. Select also notifies the previously
			// selected slot through its deselect event, so its highlight clears.
			if (!_data.isSelected)
			{
				_data.Select();
				UpdateSelection();
			}
		}

		private void OnSlotDeselected()
		{
			UpdateSelection();
		}

		private void UpdateSelection()
		{
			selectedView.SetActive(_data.isSelected);
		}

		private void UpdatePlaceView()
		{
			int place = _data.player.place;
			placeLabel.text = place.ToString();

			// Lights the first-place icon that matches the place. Place 1 lights index 0 and place
			// 3 lights index 2, while places beyond the array light none.
			for (int i = 0; i < placeFirstIcons.Length; i++)
				placeFirstIcons[i].SetActive(i == (place - 1));
		}

		private bool hasDeltaView
		{
			get { return placeDeltaUpView != null; }
		}

		private void UpdateDeltaView()
		{
			placeDeltaUpView.SetActive(false);
			placeDeltaDownView.SetActive(false);
			placeDeltaSameView.SetActive(false);

			// A negative delta means the player moved up. -4 shows the up view with "4", +2 shows
			// the down view with "2", and 0 shows the same-place view. No value, a presenter with
			// deltas off, or a magnitude above 999 shows none of the three.
			int? delta = _data.player.placeDelta;
			bool showDelta = delta.HasValue && _data.presenter.showDeltaView;

			if (showDelta && Mathf.Abs(delta.Value) > MAX_SHOWED_DELTA)
				showDelta = false;

			if (showDelta)
			{
				if (delta.Value < 0)
				{
					placeDeltaUpView.SetActive(true);
					placeDeltaUpLabel.text = Mathf.Abs(delta.Value).ToString();
				}
				else if (delta.Value > 0)
				{
					placeDeltaDownView.SetActive(true);
					placeDeltaDownLabel.text = delta.Value.ToString();
				}
				else
				{
					placeDeltaSameView.SetActive(true);
				}
			}
		}

		private void UpdateSocData()
		{
			var player = _data.player.playerData;
			playerPhoto.LoadPhoto(player.photoUrl, player.sex ? 0 : 1);

			// The name is shown only for rated players. The photo loads in both cases.
			playerName.gameObject.SetActive(_data.player.hasRating);
			if (_data.player.hasRating)
				playerName.text = player.name;
		}

		private void UpdateRaiting()
		{
			// The active view appears only for a positive rating. The value and icon are written
			// for any non-zero value, and the icon comes from the presenter's current category
			// description.
			bool hasRating = _data.player.ratingValue > 0;
			ratingActiveView.SetActive(hasRating);
			ratingEmptyView.SetActive(!hasRating);

			if (_data.player.ratingValue != 0)
			{
				ratingValue.text = _data.player.ratingValue.ToString();

				_icons.ShowIcon(_data.presenter.categoryDesc.ratingIcon);
			}
		}

		private bool hasRewardView
		{
			get { return rewardView != null; }
		}

		private void UpdateRewardView()
		{
			// A positive reward shows its value. Otherwise only the empty view is shown.
			bool hasReward = _data.player.rewardValue > 0;
			rewardView.SetActive(hasReward);
			if (hasReward)
				rewardValue.text = _data.player.rewardValue.ToString();

			rewardEmptyView.SetActive(!hasReward);
		}

	}
}
