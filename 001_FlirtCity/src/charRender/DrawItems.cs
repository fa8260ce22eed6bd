/*
 * Holds a list of items and finds which items clash with a new one; two items clash when any of
 * their resource parts share a name. Items whose resource has no parts array are skipped on both
 * sides. DrawOrgans adds to this clash rule.
 */
using System.Collections.Generic;

namespace charRender
{
    public class DrawItems
    {
        private List<Item> m_Items;

        public DrawItems()
        {
            m_Items = new List<Item>();
        }

        public List<Item> CopyAll()
        {
            // Returns a new list, so callers can change it without touching the stored items.
            return new List<Item>(m_Items);
        }

        public void Clear()
        {
            m_Items.Clear();
        }

        public bool Contains(Item item)
        {
            return m_Items.Contains(item);
        }

        public void AddItem(Item item)
        {
            m_Items.Add(item);
        }

        public void RemoveItem(Item item)
        {
            m_Items.Remove(item);
        }

        public List<Item> GetConflictedItems(List<Item> otherItems, Item item)
        {
            List<Item> itemsToRemove = new List<Item>();
            // An item without a parts array conflicts with nothing, so the result is empty.
            if (isInvalid(item)) { return itemsToRemove; }
            for (int i = 0; i < otherItems.Count; ++i )
            {
                if (isInvalid(otherItems[i])) { continue; }
                if (hasConflicts(otherItems[i], item))
                {
                    itemsToRemove.Add(otherItems[i]);
                }
            }
            return itemsToRemove;
        }

        public List<Item> GetConflictedItems(Item item)
        {
            return GetConflictedItems(m_Items, item);
        }

        protected virtual bool hasConflicts(Item one, Item other)
        {
            // Compares every pair of parts, so a two-part item against a three-part item makes six
            // name checks, stopping at the first match.
            for (int i = 0; i < one.resourse.parts.Length; ++i)
            {
                for (int j = 0; j < other.resourse.parts.Length; ++j)
                {
                    if (one.resourse.parts[i].name == other.resourse.parts[j].name)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected Item findItemByType(Item.E_ItemType type)
        {
            // Returns the first item of that type in list order, or null if none.
            for (int i = 0; i < m_Items.Count; ++i)
            {
                if (m_Items[i].type == type)
                {
                    return m_Items[i];
                }
            }

            return null;
        }

        private static bool isInvalid(Item item)
        {
            return item.resourse.parts == null;
        }
    }
}
