/*
 * An organ list that reports the current skin-colour ID, or -1 when it holds none. It also treats
 * any two skin-colour items with parts as conflicting, even when they share no part names.
 */
namespace charRender
{
    public class DrawOrgans : DrawItems
    {
        public DrawOrgans() {}

        public int GetSkinColorID() 
        {
            Item skin = findItemByType(Item.E_ItemType.EIT_SKIN_COLOR);

            if (skin == null)
            {
                return -1;
            }

            return skin.id;
        }

        protected override bool hasConflicts(Item one, Item other)
        {
            if (base.hasConflicts(one, other))
            {
                return true;
            }
            return one.type == Item.E_ItemType.EIT_SKIN_COLOR && 
                other.type == Item.E_ItemType.EIT_SKIN_COLOR;
        }
    }
}
