/*
 * Gives the rest of the game one-call entry points for opening windows. Each method builds the
 * matching window-info object from its arguments, sometimes after checking player or social state.
 * It passes that object to the private Show, which hands it to the WinManager singleton; the
 * helpers keep no state of their own.
 */
using System;
using UnityEngine;


namespace winSystem
{
	public static class WinHelper
	{
		/// <summary>
		/// One OK button with no action; the second button is left out because its action is null.
		/// </summary>
		public static void ShowInfoMessage(string aTextTag)
		{
			ShowInfoMessageWithAction(aTextTag, "ET_OK", 
                null, string.Empty, null);
		}
		
		public static void ShowInfoMessageWithAction(string aTextTag, string aButTag, 
			Action aOnButClick, string aButTag2 = "", Action aOnButClick2 = null, 
            bool errorWindow = false)
		{
			// Both buttons are green and the text tag is treated as not localized.
			ShowInfoMessageWithAction(aTextTag, aButTag, aOnButClick, ModalDialogButtonData.EColor.Green,
				aButTag2, aOnButClick2, ModalDialogButtonData.EColor.Green, false, errorWindow);
		}

		/// <summary>
		/// ShowInfoMessage and the shorter overload both end here; this builds the button data,
		/// then the dialog info, and shows it.
		/// </summary>
		public static void ShowInfoMessageWithAction(string aTextTag, string aButTag, Action aOnButClick,
			ModalDialogButtonData.EColor color1, string aButTag2 = "", Action aOnButClick2 = null,
			ModalDialogButtonData.EColor color2 = ModalDialogButtonData.EColor.Green,
			bool localized = false, bool errorWindow = false)
		{
			var butInfo1 = new ModalDialogButtonData(
				aButTag, aOnButClick, true, color1, false);
			
			ModalDialogButtonData butInfo2 = null;
			// The second button exists only with an action; a second tag on its own still gives a
			// one-button dialog.
			if (aOnButClick2 != null)
			{
				butInfo2 = new ModalDialogButtonData(
					aButTag2, aOnButClick2, true, color2, false);
			}
			
			var winInfo = new ModalDialogInfo(
				aTextTag, butInfo1, butInfo2, localized, errorWindow);
			
			Show(winInfo);
		}

		public static void ShowExitWindow()
		{
			// NO has no action; YES quits the application and is shown in red.
			var butInfo1 = new ModalDialogButtonData(
				"ET_NO", null, true, ModalDialogButtonData.EColor.Green, false);
		    
		    var butInfo2 = new ModalDialogButtonData(
				"ET_YES", delegate
		                  {
					          Application.Quit();
				          }, false, ModalDialogButtonData.EColor.Red, false);
		    
		    var winInfo = new ModalDialogInfo(
				"ET_QUIT_QUESTION", butInfo1, butInfo2);
			
			Show(winInfo);
		}
		
		public static void ShowAchievements(Player a_aPlayer, bool a_aIsUser)
		{
			Show(new AchievementsInfo(a_aPlayer, a_aIsUser));
		}

		public static void ShowBuyEnergyWindow(int showId)
		{
			Show(new BuyEnergyWinInfo(showId));
		}

        public static void NotEnoughMoney(int moneyAmmo, bool currency, 
            RequestFormat buyRequestFormat)
	    {
            Show(new NotEnoughMoney.Info(moneyAmmo, currency, buyRequestFormat));
	    }

		public static void OpenInbox()
		{
			Show(new EmptyWindowInfo(BaseWindow.EType.Inbox, true));
		}

		public static void ShowDailyBonus()
		{
			Show(new EmptyWindowInfo(BaseWindow.EType.DailyBonus, true));
		}

		public static void ShowWheelOfFortune(bool isDailyBonus)
		{
			Show(new WheelWindowInfo(isDailyBonus));
		}

		public static void ShowStorage()
		{
			Show(new EmptyWindowInfo(BaseWindow.EType.StorageWindow, true));
		}

		public static void ShowInviteWindow(Social.SNInviteFriend aFriendToSelect)
		{
			// Outside social network mode the connect window is offered instead, with the
			// coming-soon message as fallback.
			if (Singleton<Social.SNManager>.instance.socialNetworkMode)
			{
				Show(new InviteWindowInfo(aFriendToSelect));
			}
			else
			{
				ShowSocialConnectWindow(true);
			}
		}

		public static void ShowWinShowWindow(bool showPostButton)
		{
			Show(new WinShowWindowInfo(showPostButton));
		}

		public static void ShowLoseShowWindow()
		{
			Show(new EmptyWindowInfo(BaseWindow.EType.LoseShowWindow, true));
		}

		public static void ShowShopCloseWindow()
		{
			Show(new EmptyWindowInfo(BaseWindow.EType.ClothShopCloseWindow, true));
		}

		public static void ShowUnlockWindow(Item item)
		{
			Show(new UnlockWindowInfo(item));
		}

        /// <summary>
        /// The extra info strings are passed on as one array.
        /// </summary>
        public static void ShowUpdateGameWindow(string imgUrl, bool updateNow, params  string[] info)
        {
            Show(new UpdateGameWindowInfo(imgUrl, updateNow, info));
        }

		public static void ShowHelpWindow()
		{
			// Opens HelpWindowInfo with isSupport false; ShowSupportWindow passes true.
			ShowHelpWindow(false);
		}

        public static void ShowHelpWindow(bool isSupport)
	    {
			Show(new HelpWindowInfo(isSupport));
		}

		public static void ShowSupportWindow()
		{
			ShowHelpWindow(true);
		}

		public static void ShowRateUsWindow()
		{
			Show(new EmptyWindowInfo(BaseWindow.EType.RateUsWindow, true));
		}

		public static void ShowSocialConnectWindow(bool showComingSoonIfNeeded)
		{
			// When a real network login is unavailable and showComingSoonIfNeeded is false,
			// nothing opens.
			if (Singleton<Social.SNManager>.instance.canLoginToRealNetwork)
			{
				Show(new EmptyWindowInfo(BaseWindow.EType.SocialConnect, true));
			}
			else if (showComingSoonIfNeeded)
			{
				ShowComingSoonWindow();
			}
		}

	    public static void ShowComingSoonWindow()
		{
			// Shown as a plain info message with one OK button.
			ShowInfoMessage("ET_WILL_BE_AVAILABLE_SOON");
		}

		public static void ShowSpeedUpShowWindow(ShowLogic.MainShowPresenter showPresenter)
		{
			Show(new SpeedUpShowWindowInfo(showPresenter));
		}

		public static void ShowNews(UserNews news)
		{
			// News with nothing to show opens no window.
			if (news.hasSomethingToShow)
			{
				Show(new NewsWindowInfo(news));
			}
		}
		
		public static void ShowCraft(Furniture device, UserResource craftItem, 
			Furniture.ResourceInfo_t[] resources, CraftPresenter craftPresenter)
		{
			Show(new CraftWindowInfo(device, craftItem, resources, craftPresenter));
		}
		
		public static void ShowRoomUnlockWindow(PlayerRoom.E_RoomTypes type, PlayerHouse.RoomInfo_t roomInfo)
		{
			Show(new RoomUnlockWindowInfo(type, roomInfo));
		}

		public static void ShowPurchaseResultWindow(bool success, UserResource[] buyingResources)
		{
			Show(new PurchaseResultWindowInfo(success, buyingResources));
		}

		public static void ShowSellItemWindow(int silverAmmount, Action OnButtonClick)
		{
			Show(new SellItemWindowInfo(silverAmmount, OnButtonClick));
		}

		public static void ShowHSSellWindow(int price, string message, Action sellPredicate)
		{
			Show(new HSSellWindow.HSSellWindowInfo(price, message, sellPredicate));
		}

		public static void ShowRawFoundWindow(Item item)
		{
			Show(new CraftRawFoundWindow.CraftRawFoundWindowInfo(item));
		}

		public static void ShowSettingsWindow()
		{
			Show(new EmptyWindowInfo(BaseWindow.EType.SettingsWindow, true));
		}

		public static void ShowSwithLocaleWindow()
	    {
			// Differs from the other EmptyWindowInfo calls only by the extra true argument.
			Show(new EmptyWindowInfo(BaseWindow.EType.SwitchLocaleWindow, true, true));
	    }

        public static void OpenUnlockShopWindow(int index)
        {
            // playerData.sex picks the image: true selects img[0], false selects img[1]; index
            // must be valid for Settings.shopsInfo.
            bool isFemale = Singleton<User>.instance.playerData.sex;
            int sexIndex = isFemale ? 0 : 1;
            string address = Settings.shopsInfo[index].img[sexIndex];
            int price = Settings.shopsInfo[index].price;
            var info = new BuyClosedShopWindowInfo(address, price, index);
            Show(info);
        }

		/// <summary>
		/// Every helper passes its request through this one call to WinManager.
		/// </summary>
		private static void Show(BaseWindowInfo info)
		{
			Singleton<WinManager>.instance.ShowWindow(info);
		}
	}
}
