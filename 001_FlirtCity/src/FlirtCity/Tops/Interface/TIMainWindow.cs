/*
 * Main tops window: one tab per category pair, a two-way toggle that chooses the pair's first or
 * second category, and a scroll of player slots for the chosen category. Init wires the presenter,
 * toggle and tab events, then opens the saved tab. Every tab or toggle change goes through
 * UpdateScrollView, which either shows a loaded category or shows the loading indicator and waits
 * for OnCategoryLoaded. The selected slot, held in the presenter, drives the visit button and the
 * player preview.
 */
using UnityEngine;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	public class TIMainWindow : MonoBehaviour
	{
		private const string KEY_TITLE_CHALLENGE = "ET_TOPS_TITLE_CHALLENGE";
		private const string KEY_TITLE_GLOBAL = "ET_TOPS_TITLE_GLOBAL";

		public GameObject loadingPointsPrefab;
		public GameObject loadingPointsParent;

		public TabPanel tabsPanelPrefab;
		public UIGrid tabsIconsPrefab;
		public GameObject tabParent;
		public UILabel title;

		public TIToggleController toggleController;

		public GameObject allScrollView;
		public TISlotsController slotsController;

		public GameObject visitButton;

		public botDrawerSystem.PlayerBotDrawer playerBotDrawer;

		public LocalizationObject locObject;

		private TLAllData _allData;
		private TIBaseCategoryPresenter _presenter;
		
		private TabPanel _tabsPanel;
		private TITabIcons _tabIcons;

		private TLCategoryPair _waitCategoryPair;
		private string _savedPlayerID;

		public void Init(TLAllData allData, TIBaseCategoryPresenter presenter, string tabNameOrTabIndex, string savedPlayerID, bool isFirstTab)
		{
			_allData = allData;
			_presenter = presenter;
			_presenter.OnNewSlotSelected += OnNewSlotSelected;

			// The saved player id is kept only until the first loaded category is shown, where it
			// preselects that player once.
			_savedPlayerID = savedPlayerID;

			GameObjectUtils.AddChild(loadingPointsParent, loadingPointsPrefab);

			// The toggle side is restored before any tab opens, because every category lookup
			// reads it.
			toggleController.isFirstTab = isFirstTab;
			toggleController.OnFirstToggleSelected += OnFirstToggleSelected;
			toggleController.OnSecondToggleSelected += OnSecondToggleSelected;
			toggleController.OnEmptySecondToggleClick += OnEmptySecondToggleClick;
			
			_tabsPanel = GameObjectUtils.AddChild<TabPanel>(tabParent, tabsPanelPrefab);
			
			_tabsPanel.Init(tabsIconsPrefab);
			_tabIcons = _tabsPanel.GetTabsInstance().GetComponent<TITabIcons>();
			_tabsPanel.OnNewIndex += OnNewTabIndex;
			
			_tabIcons.UpdateIcons(_allData.allCategories, presenter);
			
			_tabsPanel.ResetIcons();
			
			int index;
			// The saved value is either a tab index or a tab name. "2" opens tab 2, while a name
			// the icons do not know falls back to tab 0.
			if (!int.TryParse(tabNameOrTabIndex, out index))
			{
				index = _tabIcons.GetTabIndex(tabNameOrTabIndex);
				if (index < 0)
					index = 0;
			}
			
			_tabsPanel.OpenTab(index, true);
		}

		public int activeTabIndex
		{
			get
			{
				// Returns 0 before Init, so state can be saved at any time.
				if (_tabsPanel == null)
					return 0;

				return _tabsPanel.iconIndex;
			}
		}

		public bool isFirstTab 
		{
			get { return toggleController.isFirstTab; }
		}

		public string selectedPlayerID
		{
			get
			{
				// Returns null without a presenter or a selection. The id is what the scene
				// history stores.
				if (_presenter == null)
					return null;

				if (_presenter.selectedSlot == null)
					return null;

				return _presenter.selectedSlot.player.playerData.id;
			}
		}

		private void OnDestroy()
		{
			if (_presenter != null)
			{
				_presenter.OnNewSlotSelected -= OnNewSlotSelected;
				_presenter = null;
			}

			// Drops a pending load subscription, so a later load does not call back into this
			// destroyed window.
			if (_waitCategoryPair != null)
			{
				_waitCategoryPair.OnCategoryLoaded -= OnCategoryLoaded;
				_waitCategoryPair = null;
			}
		}

		public void OnVisitButtonClick()
		{
			if (_presenter == null) 
				return;

			var selectedSlot = _presenter.selectedSlot;
			if (selectedSlot == null)
				return;

			_presenter.VisitPlayer(selectedSlot.player);
		}

		private void OnNewSlotSelected(TISlotData slotData)
		{
			var isNotNullSlot = (slotData != null);

			// Visit is offered only for another player's slot. The preview is shown for any
			// selected slot, including the user's own.
			visitButton.SetActive(isNotNullSlot && !slotData.isUser);
			playerBotDrawer.gameObject.SetActive(isNotNullSlot);

			if (isNotNullSlot)
				 playerBotDrawer.BindPlayer(slotData.player.playerData);
		}

		private void OnNewTabIndex(int index)
		{
			var categoryPair = GetCurrentCategoryPair();

			// The title depends only on whether the active pair is a challenge.
			var keyTitle = categoryPair.isChallenge ? KEY_TITLE_CHALLENGE : KEY_TITLE_GLOBAL;
			locObject.SetLabelKey(string.Empty, title, keyTitle);

			toggleController.Changelabels(categoryPair);

			UpdateScrollView();
		}

		private void OnFirstToggleSelected()
		{
			UpdateScrollView();
		}

		private void OnSecondToggleSelected()
		{
			UpdateScrollView();
		}

		private void OnEmptySecondToggleClick()
		{
			// Lets the presenter react when the second toggle is clicked while its category is
			// empty.
			_presenter.OnEmptyCategoryClick(GetCurrentCategoryPair());
		}

		private void UpdateScrollView()
		{
			// Any earlier wait is cancelled first, so only the latest tab or toggle choice can
			// trigger a refresh.
			if (_waitCategoryPair != null)
			{
				_waitCategoryPair.OnCategoryLoaded -= OnCategoryLoaded;
				_waitCategoryPair = null;
			}

			// Clearing the selection raises OnNewSlotSelected with null if a slot was selected,
			// which hides the visit button and the preview until the slots are rebuilt.
			_presenter.Reset();

			var currCatPair = GetCurrentCategoryPair();
			var currCat = GetCurrentCategory(currCatPair);

			if (currCat.loaded)
			{
				loadingPointsParent.SetActive(false);
				allScrollView.SetActive(true);

				// Deltas are hidden only on the second side of a global pair. A global pair on the
				// second toggle gives false, a global pair on the first toggle gives true, and a
				// challenge pair gives true on either side.
				bool showDelta = !(!currCatPair.isChallenge && (toggleController.isFirstTab == false));
				_presenter.showDeltaView = showDelta;

				slotsController.Show(currCat, _presenter, currCatPair.isChallenge, _savedPlayerID);
				_savedPlayerID = null;

				// If showing the slots selected nothing, the visit button and preview are hidden
				// explicitly.
				if (_presenter.selectedSlot == null)
					OnNewSlotSelected(null);
			}
			else
			{
				loadingPointsParent.SetActive(true);
				allScrollView.SetActive(false);

				// The pair is remembered and watched before the load starts, so a load event
				// raised during LoadCategory itself is also received.
				_waitCategoryPair = currCatPair;
				_waitCategoryPair.OnCategoryLoaded += OnCategoryLoaded;
				currCatPair.LoadCategory(toggleController.isFirstTab);
			}
			
		}

		private void OnCategoryLoaded(TLCategory category)
		{
			// A loaded category that is not the current side of the awaited pair is ignored. A
			// matching one re-enters UpdateScrollView, which now takes the loaded path.
			if (category == GetCurrentCategory(_waitCategoryPair))
				UpdateScrollView();
			else
				Debug.LogWarning("[TIMainWindow] the other category loaded. Ignore it.");
		}

		private TLCategoryPair GetCurrentCategoryPair()
		{
			// Maps the active tab's icon name to its category pair in the data.
			var tabIcon = _tabsPanel.GetIcon(_tabsPanel.iconIndex).GetComponent<TITabIcon>();
			return _allData.GetCategoryByPanelIconName(tabIcon.iconName);
		}

		private TLCategory GetCurrentCategory(TLCategoryPair categoryPair)
		{ 
			return toggleController.isFirstTab ? categoryPair.firstCategory : categoryPair.secondCategory;
		}

		private TLCategory GetOtherCategory(TLCategoryPair categoryPair)
		{
			return toggleController.isFirstTab ? categoryPair.secondCategory : categoryPair.firstCategory;
		}
	}

}
