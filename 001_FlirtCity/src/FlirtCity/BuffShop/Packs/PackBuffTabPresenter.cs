/*
 * Serves the pack tab: it looks up store prices for bank cards, starts purchases with real money
 * or in-game currency, and collects the current packs from the ItemPacks action event.
 */
using System.Collections.Generic;
using Bank;
using SoundsSystem;
using ActionEventNS;


namespace FlirtCity.BuffShop.Packs
{

public class PackBuffTabPresenter : IPackBuffPresenter
{
    public int GetRealStoreDisplayPrice(string bankCardID)
    {
        var card = BankCards.GetCard(bankCardID);
        if (card == null)
        {
            // 0 marks a missing card; PackBuffSlot then falls back to the gold price view.
            return 0;
        }

        return card.systemPrice;
    }

    public bool TryBuyPack(PackItem item)
    {
        bool isRealBuy;
        if (item.isRealMoneyItem)
        {
            // The pack id goes along as extra purchase data under the key itemId.
            var purchaseData = new PurchaseData.ExtraData();
            purchaseData.Key = "itemId";
            purchaseData.Value = item.id.ToString();

            SingletonBehaviour<BankBehavior>.instance.BuyProduct(item.bankCard, PurchaseData.ESourceName.pack, item.GetAllPackItemsAsResources(), new[] { purchaseData });
            // Returns false because the purchase is only started here; the caller then skips its
            // buy animation.
            isRealBuy = false;
        }
        else
        {
            var request = new RequestFormat(RequestBehaviour.Requests.buyPackage, item.id.ToString());
            // CheckMoney gets the request too; only when it passes is the buy request sent and
            // true returned.
            if (Singleton<User>.instance.CheckMoney(item.goldPrice, item.silverPrice, request, true))
            {
                SoundHelper.PlayInteractSound(E_InteractEvents.buy_click);

                SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest((IGetRequestAnswer)null, request);
                isRealBuy = true;
            }
            else
            {
                // Not enough money: a warning sound plays and false is returned.
                SoundHelper.PlayInteractSound(E_InteractEvents.button_warning);
                isRealBuy = false;
            }
        }

        return isRealBuy;
    }

    public IList<PackItem> GetAllTabItems()
    {
        // A missing event, or one that is not an ItemPacks, yields an empty list; null entries are
        // skipped, so the list may be shorter than GetItems.
        var actionEvent = Singleton<User>.instance.actionEvents.GetActionEvent(ActionEvent.E_Type.ItemPacks);
        var itemPacksEvent = actionEvent as ItemPacks;

        var allItemPacks = new List<PackItem>();
        if (itemPacksEvent != null)
        {
            var packItems = itemPacksEvent.GetItems();
            for (int i = 0; i < packItems.Length; i++)
            {
                if (packItems[i] != null)
                    allItemPacks.Add(packItems[i]);
            }
        }

        return allItemPacks;
    }
}

}
