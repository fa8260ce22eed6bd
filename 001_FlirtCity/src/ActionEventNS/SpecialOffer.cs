/*
 * Models a timed special-offer event. Parse fills the bank card, prices, deadline and goods list
 * from server JSON, and BuySpecialOffer starts a purchase that reports true or false through the
 * stored callback. Real-money cards go through the BankBehavior purchase events. Gold or silver
 * cards first pass User.CheckMoney and then send a buyPromo request, whose answer arrives through
 * IGetRequestAnswer.HandleAnswer. mRequestInProgress blocks a second purchase until
 * OnRequestCompleted or OnRequestFailed clears it, and both of those use up the stored callback.
 */
using SimpleJSON;
using Bank;
using UnityEngine;
using System;

namespace ActionEventNS
{
    public class SpecialOffer : ActionEvent, IGetRequestAnswer
    {
        /// <summary>
        /// Null until Parse runs, because Reset clears it.
        /// </summary>
        private UserResource[] mGoods;
        /// <summary>
        /// Null until Parse runs; GetTime returns 0 in that case.
        /// </summary>
        private Utils.TimeMark mTimeMark;

        private Bank.BankCard mCard;
        
        /// <summary>
        /// Set when a purchase starts and cleared by either result handler; while it is set,
        /// further BuySpecialOffer calls do nothing.
        /// </summary>
        private bool mRequestInProgress;
        private Action<bool> mOnRequestCompleted;

        public SpecialOffer()
        {
            Reset();
        }

        public bool hasGoods
        {
            get { return mGoods.Length > 0; }
        }

        public override E_Type id
        {
            get { return E_Type.SpecialOffer; }
        }

        public int fakePrice { get; private set; }
        public int realPrice { get; private set; }
        public string title { get; private set; }
        public bool isRealMoney{get{return mCard.isRealMoney;}}

        public override bool HasSales(UserResource.EType type)
        {
            return false;
        }

        public override void Parse(JSONNode data)
        {
            // When bank cards are not loaded, the whole parse is skipped, so the previous values
            // or the Reset defaults stay.
            if (!Bank.BankCards.inited) return;
            base.Parse(data);

            // realPrice comes from the card's systemPrice and fakePrice from priceOld, so priceOld
            // 100 with a systemPrice of 40 gives fakePrice 100 and realPrice 40.
            GetBankCardData((string)data["params"]["bankCard"], data["params"]["priceOld"].AsInt);

            int endDate = data["date_finish"].AsInt;
            mTimeMark = new Utils.TimeMark(endDate);

            title = (string)data["title"];

            JSONNode bonuses = data["params"]["bonuses"];
            // One goods entry per element of params.bonuses, in the same order; an empty array
            // gives zero goods.
            mGoods = new UserResource[bonuses.Count];
            for (int i = 0; i < mGoods.Length; i++){
                mGoods[i] = UserResource.ParseOfferItem(bonuses[i]);
            }
        }

        public UserResource[] GetGoods()
        {
            return mGoods;
        }

        public override int GetTime()
        {
            if (mTimeMark == null)
            {
                return 0;
            }
            else
            {
                return mTimeMark.GetTimeToFinishAsInt();
            }
        }

        protected override void Reset()
        {
            base.Reset();

            fakePrice = 0;
            realPrice = 0;
            mRequestInProgress = false;
            mOnRequestCompleted = null;
            mGoods = null;

            // Detaches both bank handlers. Removing a handler that was never added does nothing in
            // C#, so this also runs on a fresh instance.
            BankBehavior.instance.OnPurchaseFailed -= OnRequestFailed;
            BankBehavior.instance.OnPurchaseSuccess -= OnRequestCompleted;
        }

        private void GetBankCardData(string cardName, int priceOld)
        {
            mCard = BankCards.GetCard(cardName);
            realPrice = mCard.systemPrice;
            fakePrice = priceOld;
        }

        public void BuySpecialOffer(Transform buyAnimationPosition, Action<bool> callback)
        {
            if(!mRequestInProgress)
            {
                mRequestInProgress = true;
                mOnRequestCompleted = callback;

                // On the real-money path, the store purchase is started with the card id attached
                // as an itemId extra. The result comes back through the bank success and failure
                // events subscribed right after.
                if(mCard.isRealMoney)
                {
                    PurchaseData.ExtraData _extraParam;
                    _extraParam = new PurchaseData.ExtraData();
                    _extraParam.Key = "itemId";
                    _extraParam.Value = mCard.id;

                    BankBehavior.instance.BuyProduct(mCard.id, PurchaseData.ESourceName.pack, mGoods, new PurchaseData.ExtraData[] { _extraParam });
                    BankBehavior.instance.OnPurchaseFailed += OnRequestFailed;
                    BankBehavior.instance.OnPurchaseSuccess += OnRequestCompleted;
                }
                else
                {
                    // Only the currency that matches the card's pay type is charged. For example,
                    // a gold card with realPrice 50 gives goldPrice 50 and silverPrice 0, and the
                    // money animation then shows 0 silver and -50 gold.
                    int goldPrice = mCard.payType == BankCard.EPayType.gold ? realPrice : 0;
                    int silverPrice = mCard.payType == BankCard.EPayType.silver ? realPrice : 0;

                    RequestFormat _askToSaveFormat = new RequestFormat(
                        RequestBehaviour.Requests.buyPromo,
                        new object[] 
                        {  
                            "productId", mCard.id
                        },
                        false
                    );

                    // CheckMoney receives the same buyPromo request as a format; when it returns
                    // false, the purchase fails at once and nothing is sent.
                    if(User.instance.CheckMoney(goldPrice, silverPrice, _askToSaveFormat, false))
                    {
                        // Passing this makes the offer the answer handler, so the result arrives
                        // in HandleAnswer; the resource and money animations start right away,
                        // before that answer.
                        RequestBehaviour.instance.Send(RequestBehaviour.Requests.buyPromo, this, new object[]{"productId", mCard.id});
                        TopPanelChangeAnimHelper.AnimUserResources(buyAnimationPosition, mGoods);

                        TopPanelChangeAnimHelper.AnimMoney(buyAnimationPosition, -silverPrice, -goldPrice);
                    }
                    else
                    {
                        OnRequestFailed();
                    }
                }
            }
        }

        private void OnRequestCompleted()
        {
            // The guard is cleared before the callback runs, so the callback may start another
            // purchase; the base Update is called last.
            mRequestInProgress = false;
            SaveCalls.Call(mOnRequestCompleted, true);
            mOnRequestCompleted = null;
            Update();
        }

        private void OnRequestFailed()
        {
            mRequestInProgress = false;
            SaveCalls.Call(mOnRequestCompleted, false);
            mOnRequestCompleted = null;
        }

        void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
        {
            // Error code 0 is the only success; any other code is reported as a failure.
            if(errorCode == 0)
            {
                OnRequestCompleted();
            }
            else
            {
                OnRequestFailed();
            }
        }

        bool IGetRequestAnswer.isDestroyable
        {
            get
            {
                return false;
            }
        }
    }
}
