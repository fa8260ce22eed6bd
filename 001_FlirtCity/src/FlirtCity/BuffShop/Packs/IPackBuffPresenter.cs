using System.Collections.Generic;

namespace FlirtCity.BuffShop.Packs
{
    /// <summary>
    /// Описывает API магазина паков баффов, которое могут пользовать другие части игры.
    /// </summary>
    public interface IPackBuffPresenter
    {
        /// <summary>
        /// Display price for a bank card ID, returned as an int, unlike the string price in
        /// SStoreInfo.
        /// </summary>
        int GetRealStoreDisplayPrice(string bankCardID);

        /// <summary>
        /// Попытка купить пак.
        /// </summary>
        /// <returns>Признак, что покупка выполнена</returns>
        bool TryBuyPack(PackItem item);

        /// <summary>
        /// Список всех паков вкладки.
        /// </summary>
        /// <returns>Список паков</returns>
        IList<PackItem> GetAllTabItems();
    }
}
