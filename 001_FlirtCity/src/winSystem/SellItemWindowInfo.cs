/*
 * Window request data for SellItemWindow, holding the money amount and the action for its button.
 * The request is marked single and urgent.
 */
using System;
using winSystem;

namespace winSystem
{
    public class SellItemWindowInfo : BaseWindowInfo
    {
        public int moneyAmmount;
        public Action OnButtonClick;
     
        public SellItemWindowInfo(int moneyAmmount, Action OnButtonClick)
        {
            this.moneyAmmount = moneyAmmount;
            this.OnButtonClick = OnButtonClick;
        }
        public override BaseWindow.EType windowType
        {
            get
            {
                return BaseWindow.EType.SellItemWindow;
            }
        }

        protected override bool isSingle
        {
            get { return true; }
        }


        public override bool isUrgent
        {
            get { return true; }
        }
    }
}
