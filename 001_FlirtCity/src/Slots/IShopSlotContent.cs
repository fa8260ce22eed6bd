using UnityEngine;

namespace Slots
{
    /// <summary>
    /// A shop slot that gives its item, its data and its button, and can be selected or deselected.
    /// </summary>
    public interface IShopSlotContent
    {
        Item GetItem();
        
        BaseSlotData GetData();
        
        Transform GetButtonTransf();
        
        /// <summary>
        /// Флаг выбора слота. Слот можно только выбирать, тогда появится кнопка и прочая лабуда.
        /// </summary>
        /// <returns></returns>
        bool IsSelected();

        /// <summary>
        /// Выбирает слот
        /// </summary>
        void Select();

        /// <summary>
        /// Снимает выбор
        /// </summary>
        void Deselect();
    }
}
