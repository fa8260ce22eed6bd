/*
 * Shows the lost-show window. On show it adds a fresh character drawer under the container and
 * displays the experience reward with a plus sign, so a reward of 25 reads "+25". It then picks
 * the big or small sad showman according to bigCharacter. The back button cannot close the window;
 * its two buttons close it and then invoke OnCloseBtn or OnNewShowBtn if set.
 */
using UnityEngine;
using ShowLogic;
using System;

namespace winSystem
{
    public class LoseShowWindow : BaseWindow
    {
        public UILabel ExpRewardLabel;
        public GameObject characterDrawerContainer;
        public CharacterDrawer characterDrawerPrefab;
        public bool bigCharacter = true;

        /// <summary>
        /// These are plain delegate fields, not events, so assigning one replaces any earlier
        /// handler.
        /// </summary>
        public Action OnCloseBtn;
        public Action OnNewShowBtn;

        CharacterDrawer characterDrawer;

        public override EType windowType
        {
            get
            {
                return EType.LoseShowWindow;
            }
        }

        public override bool CanBeClosedWithBackButton()
        {
            return false;
        }

        protected override void onShow(BaseWindowInfo info)
        {
            characterDrawer = GameObjectUtils.AddChild<CharacterDrawer>(characterDrawerContainer, characterDrawerPrefab, true, true);

            ExpRewardLabel.text = "+" + TVShow.instance.expReward;

            if(bigCharacter) characterDrawer.ShowCharacter("pers_showman", "_sad_big");
            else characterDrawer.ShowCharacter("pers_showman", "_sad_small");
        }

        void OnDisable()
        {
        }

        public void CloseWindow()
        {
            Close();
            if (OnCloseBtn != null) OnCloseBtn();
        }

        public void StartNewShow()
        {
            Close();
            if (OnNewShowBtn != null) OnNewShowBtn();
        }
    }
}
