/*
 * Displays one cheat consumable during a show and lets the player use it from storage, for coins,
 * or by watching an ad. Init must come before SetData, because UpdateData reads the presenter and
 * the ads manager set there. A click starts buttonBubble, and bubble's animation-end event calls
 * UseCheat, which either asks the presenter to use the cheat or starts an ad whose result passes
 * through OnAdFinish and OnAdprogressFinish. UpdateData also greys the slot whenever the presenter
 * reports the cheat as disabled.
 */
using ADS;
using ShowLogic;
using UnityEngine;

namespace Show.View.Main
{
    public class CheatSlot : MonoBehaviour
    {
        public UILabel nameLabel;
        public UILabel descriptionLabel;

        public GameObject ammoHolder;
        public UILabel ammoLabel;

        public GameObject priceHolder;
        public UILabel priceLabel;
        public UISprite priceIcon;
        public GameObject adsHolder;

        public UIButton button;
        public tk2dSprite icon;

        public GameObject info;

        public TVShowButtonBubble bubble;

        public GameObject bubbleIcon;
        public GameObject greyBubble;
        public TVShowButtonBubble buttonBubble;


        private TK2DSpriteWidget mIconWidget;

        private Consumable mCheat;
        private MainShowPresenter mShowPresenter;
        private FCAdsManager mAdsManager;
        /// <summary>
        /// True while the slot offers an ad instead of a price; it is only recomputed when no
        /// copies are owned.
        /// </summary>
        private bool mIsAd;
        private bool mIsAdShowed;
        private bool mIsDisabled;
        /// <summary>
        /// The icon's shader from before it was greyed, restored when the cheat becomes usable
        /// again.
        /// </summary>
        private TK2DSpriteWidget.EShaderType mEnabledShaderType;

        public void Init(MainShowPresenter showPresenter)
        {
            mShowPresenter = showPresenter;
            mAdsManager = Singleton<GameModel>.instance.GetAdsManager();
            bubble.OnAnimEnd += UseCheat;
        }

        public void SetData(Consumable cheat)
        {
            mCheat = cheat;
            mIconWidget = icon.GetComponent<TK2DSpriteWidget>();
            // The GameObject is renamed to the cheat id.
            name = mCheat.id.ToString();
            UpdateData();
        }

        public void UpdateData()
        {
            nameLabel.text = mCheat.label;
            descriptionLabel.text = mCheat.description;

            CollectionManager.DrawImage(icon, mCheat.name);

            int consumableAmmo = Singleton<User>.instance.GetStorageItemAmmoByItem(mCheat);

            // With no copies owned, cheats listed for ads offer one if the ads manager agrees;
            // otherwise a gold or silver price is shown.
            if (consumableAmmo <= 0)
            {
                mIsAd = false;
                if (Settings.adVideoCheatsEnabled.Contains(mCheat.id))
                {
                    mIsAd = mAdsManager.AskToShowAD("CheatInShow", false);
                }

                ammoHolder.SetActive(false);

                if (mIsAd)
                {
                    adsHolder.SetActive(true);
                    priceHolder.SetActive(false);
                }
                else
                {
                    adsHolder.SetActive(false);
                    priceHolder.SetActive(true);
                    if (mCheat.isGolden())
                    {
                        priceLabel.text = string.Empty + mCheat.goldPrice;
                        priceIcon.spriteName = "coin_gold_phone";
                    }
                    else
                    {
                        priceLabel.text = string.Empty + mCheat.silverPrice;
                        priceIcon.spriteName = "coin_silver_phone";
                    }
                }
            }
            else
            {
                priceHolder.SetActive(false);
                adsHolder.SetActive(false);

                ammoHolder.SetActive(true);
                ammoLabel.text = "x" + consumableAmmo;
            }

            if (mShowPresenter.IsChearDisabled(mCheat.id))
            {
                Disable();
            }
            else
            {
                // Only undoes an earlier Disable, putting back the shader that it saved.
                if (mIsDisabled)
                {
                    button.isEnabled = true;
                    mIconWidget.shaderType = mEnabledShaderType;
                    mIsDisabled = false;
                }
                bubbleIcon.SetActive(true);
                greyBubble.SetActive(false);
            }
        }

        private void Disable()
        {
            // The shader is saved only on the first call, so repeated calls keep the original
            // rather than Grey.
            if (!mIsDisabled)
            {
                mEnabledShaderType = mIconWidget.shaderType;
                mIsDisabled = true;
            }
            button.isEnabled = false;
            mIconWidget.shaderType = TK2DSpriteWidget.EShaderType.Grey;

            bubbleIcon.SetActive(false);
            greyBubble.SetActive(true);
        }

        private void OnClick()
        {
            // An ad offer skips the presenter's CanUseCheat check.
            if (mIsAd || mShowPresenter.CanUseCheat(mCheat.id))
            {
                buttonBubble.Click();
            }
        }

        public void UseCheat()
        {
            int consumableAmmo = Singleton<User>.instance.GetStorageItemAmmoByItem(mCheat);

            // Uses the cheat directly when it is not an ad offer or when copies are now owned; a
            // successful use animates the money panel by the negated silver and gold prices.
            if (!mIsAd || consumableAmmo > 0)
            {
                bool onUse = mShowPresenter.UseCheat(mCheat.id);

                if (onUse)
                {
                    TopPanelChangeAnimHelper.AnimMoney(icon.transform, -mCheat.silverPrice, -mCheat.goldPrice);
                }
            }
            else
            {
                FCAdsHelper.TryShowAd(mAdsManager, "CheatInShow", null, OnAdFinish, mCheat.id.ToString());
            }
        }

        private void OnAdFinish(bool adShowed)
        {
            mIsAdShowed = adShowed;

            FCAdsHelper.FinishAdShow(adShowed, OnAdprogressFinish, false, null);
        }

        /// <summary>
        /// A watched ad uses the cheat; otherwise the bubble is reset and the slot refreshed, so
        /// the offer can be tried again.
        /// </summary>
        private void OnAdprogressFinish()
        {
            if (mIsAdShowed)
            {
                mShowPresenter.UseCheat(mCheat.id);
                mIsAdShowed = false;
            }
            else
            {
                buttonBubble.Reset();
                UpdateData();
            }
        }

        public void ShowInfo()
        {
            SwitchInfo(true);
        }

        public void HideInfo()
        {
            SwitchInfo(false);
        }

        private void SwitchInfo(bool show)
        {
            info.SetActive(show);
        }
    }
}
