/*
 * Merges a shop JSON payload into the Shop singleton and then saves it. Colour, style and set
 * lists are turned into param_t records first. Each entry of body.items is then routed by its
 * parsed type. A first switch reuses the shop's existing object with the same id, taking it out of
 * its category, or creates a fresh instance, and fills it from the node. A second switch adds it
 * back into a category. The payload's time string becomes the shop version before SaveShop
 * persists the result.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ShopParser
{

    public static void ParseShop(JSONNode data)
    {
        var bodyData = data["body"];
        Shop.Instance.AddColor(ExtractItemsFromNode(bodyData["colors"]));
        Shop.Instance.AddStyle(ExtractItemsFromNode(bodyData["styles"]));
        Shop.Instance.AddSet(ExtractItemsFromNode(bodyData["sets"]));

        var itemsData = bodyData["items"];
        for (int i = 0; i < itemsData.Count; i++)
        {
            JSONNode itemNode = itemsData[i];
            // A type matched by no case in either switch leaves every holder null, and the entry
            // is skipped without being stored.
            Item.E_ItemType type = Item.ParseType(itemNode["type"].Value);

            // Only the holder for the chosen category gets set, and the second switch reads that
            // same holder, so both switches must list each type in matching groups.
            Item cloth = null;
            Item organ = null;
            Consumable consumable = null;
            Item specialItem = null;
            Furniture furniture = null;
            Item raw = null;

            switch (type)
            {
                case Item.E_ItemType.EIT_SHOES:
                case Item.E_ItemType.EIT_LB_CLOTHES:
                case Item.E_ItemType.EIT_UB_CLOTHES:
                case Item.E_ItemType.EIT_FULL_CLOTHES:
                case Item.E_ItemType.EIT_HATS:
                case Item.E_ItemType.EIT_ACCESSORIES:
                case Item.E_ItemType.EIT_BANGLES_LEFT:
                case Item.E_ItemType.EIT_BANGLES_RIGHT:
                case Item.E_ItemType.EIT_EARRINGS:
                case Item.E_ItemType.EIT_NECKLACES:
                case Item.E_ItemType.EIT_ANIMALS:
                case Item.E_ItemType.EIT_HANDBAG:
                case Item.E_ItemType.EIT_OUTDOOR_ACCSS:
                case Item.E_ItemType.EIT_GLOVES:
                case Item.E_ItemType.EIT_SCARF:
                case Item.E_ItemType.EIT_RING_LEFT:
                case Item.E_ItemType.EIT_RING_RIGHT:
                case Item.E_ItemType.EIT_BIG_BANGLES_LEFT:
                case Item.E_ItemType.EIT_BANGLES_DOUBLE:
                case Item.E_ItemType.EIT_WINGS:
                case Item.E_ItemType.EIT_ITEM_IN_THE_MOUTH:
                case Item.E_ItemType.EIT_KEEP_IN_HAND:
                case Item.E_ItemType.EIT_GLOVES_LONG:
                    {
                        // Example: a hat with id 5 already in the shop is fetched, removed from
                        // its list, refilled from this node and added again below under EIT_HATS,
                        // so the same object comes back once.
                        var id = itemNode["id"].AsInt;
                        cloth = Shop.Instance.GetClothById(id);
                        if (cloth == null)
                        {
                            // Clothing and body parts share the BotEquipbale class; only the
                            // category they are added to differs.
                            cloth = new BotEquipbale();
                        } else {
                            Shop.Instance.RemoveClothById(id);
                        }

                        cloth.ParseData(itemNode);
                    }
                    break;
                case Item.E_ItemType.EIT_EYES:
                case Item.E_ItemType.EIT_HAIR:
                case Item.E_ItemType.EIT_NOSE:
                case Item.E_ItemType.EIT_MOUTH:
                case Item.E_ItemType.EIT_SKIN_COLOR:
                case Item.E_ItemType.EIT_SPECIAL_FEATURES:
                case Item.E_ItemType.EIT_BROWS:
                    {
                        var id = itemNode["id"].AsInt;
                        organ = Shop.Instance.GetOrganById(id);
                        if (organ == null)
                        {
                            organ = new BotEquipbale();
                        }
                        else
                        {
                            Shop.Instance.RemoveOrganById(id);
                        }

                        organ.ParseData(itemNode);
                    }
                    break;

                case Item.E_ItemType.EIT_SUPER_ACTIONS:
                    {
                        // The as-cast yields null when the stored consumable with this id is not a
                        // SuperAction, so a new one is made. Unlike the other branches, an
                        // existing object is not removed before being added again.
                        var superc = Shop.Instance.GetConsumableById(itemNode["id"].AsInt) as SuperAction;
                        if (superc == null)
                        {
                            superc = new SuperAction();
                        }
                        consumable = superc;
                        consumable.ParseData(itemNode);

                        JSONNode effectNode;
                        // The effects object is optional. Without it, effect and effectValue keep
                        // their prior values, which are undefined and null for a new instance.
                        if(JsonUtils.TryGetValue(itemNode, "effects", out effectNode))
                        {
                            superc.ParseEffect(effectNode.AsObject);
                        }
                    }
                    break;

                case Item.E_ItemType.EIT_BUFFS:
                case Item.E_ItemType.EIT_ENERGETICS:
                    {
                        var id = itemNode["id"].AsInt;
                        consumable = Shop.Instance.GetConsumableById(id);
                        if (consumable == null)
                        {
                            consumable = new Consumable();
                        }
                        else
                        {
                            // Buffs and energetics reuse the stored Consumable, and a missing one
                            // is created as a plain Consumable rather than a subclass.
                            Shop.Instance.RemoveConsumableById(id);
                        }
                        consumable.ParseData(itemNode);
                    }
                    break;
                case Item.E_ItemType.EIT_EVENT:
                    {
                        var id = itemNode["id"].AsInt;
                        specialItem = Shop.Instance.GetSpecialItemById(id);
                        if (specialItem == null)
                        {
                            specialItem = new Item();
                        }
                        else
                        {
                            Shop.Instance.RemoveSpecialItemById(id);
                        }
                        specialItem.ParseData(itemNode);
                    }
                    break;
                case Item.E_ItemType.EIT_WALLPAPER:
                case Item.E_ItemType.EIT_FLOOR:
                case Item.E_ItemType.EIT_FURNITURE:
                case Item.E_ItemType.EIT_MISC:
                case Item.E_ItemType.EIT_DEVICE:
                case Item.E_ItemType.EIT_WINDOW:
                    {
                        var id = itemNode["id"].AsInt;
                        furniture = Shop.Instance.GetHouseItemById(id);
                        if (furniture == null)
                        {
                            // Wallpaper and floor become Wall, which adds colour and pattern
                            // fields; every other house type is plain Furniture.
                            if (type == Item.E_ItemType.EIT_WALLPAPER || type == Item.E_ItemType.EIT_FLOOR)
                            {
                                furniture = new Wall();
                            }
                            else
                            {
                                furniture = new Furniture();
                            }
                        }
                        else
                        {
                            Shop.Instance.RemoveHouseItemById(id);
                        }
                        furniture.ParseData(itemNode);
                    }
                    break;
                case Item.E_ItemType.EIT_RAW:
                    {
                        var id = itemNode["id"].AsInt;
                        raw = Shop.Instance.GetRawById(id);
                        if (raw == null)
                        {
                            raw = new PackItem();
                        }
                        else
                        {
                            Shop.Instance.RemoveRawById(id);
                        }

                        raw.ParseData(itemNode);
                    }
                    break;

            }

            switch (type)
            {
                // These four body-slot clothing types each keep their own category.
                case Item.E_ItemType.EIT_SHOES:
                case Item.E_ItemType.EIT_LB_CLOTHES:
                case Item.E_ItemType.EIT_UB_CLOTHES:
                case Item.E_ItemType.EIT_FULL_CLOTHES:
                    Shop.Instance.addCloth(cloth, type);
                    break;

                // Every other wearable is filed under the single EIT_HATS category, whatever type
                // the node declares; animals alone get their own category.
                case Item.E_ItemType.EIT_HATS:
                case Item.E_ItemType.EIT_ACCESSORIES:
                case Item.E_ItemType.EIT_BANGLES_LEFT:
                case Item.E_ItemType.EIT_BANGLES_RIGHT:
                case Item.E_ItemType.EIT_EARRINGS:
                case Item.E_ItemType.EIT_NECKLACES:
                case Item.E_ItemType.EIT_HANDBAG:
                case Item.E_ItemType.EIT_OUTDOOR_ACCSS:
                case Item.E_ItemType.EIT_GLOVES:
                case Item.E_ItemType.EIT_SCARF:
                case Item.E_ItemType.EIT_RING_LEFT:
                case Item.E_ItemType.EIT_RING_RIGHT:
                case Item.E_ItemType.EIT_BIG_BANGLES_LEFT:
                case Item.E_ItemType.EIT_BANGLES_DOUBLE:
                case Item.E_ItemType.EIT_WINGS:
                case Item.E_ItemType.EIT_ITEM_IN_THE_MOUTH:
                case Item.E_ItemType.EIT_KEEP_IN_HAND:
                case Item.E_ItemType.EIT_GLOVES_LONG:
                    Shop.Instance.addCloth(cloth, Item.E_ItemType.EIT_HATS);
                    break;
                case Item.E_ItemType.EIT_ANIMALS:
                    Shop.Instance.addCloth(cloth, Item.E_ItemType.EIT_ANIMALS);
                    break;

                case Item.E_ItemType.EIT_EYES:
                case Item.E_ItemType.EIT_HAIR:
                case Item.E_ItemType.EIT_NOSE:
                case Item.E_ItemType.EIT_MOUTH:
                case Item.E_ItemType.EIT_SKIN_COLOR:
                case Item.E_ItemType.EIT_SPECIAL_FEATURES:
                case Item.E_ItemType.EIT_BROWS:
                    Shop.Instance.addOrgan(organ, type);
                    break;

                // Super actions go through the same consumable call as buffs and energetics,
                // passing their own type.
                case Item.E_ItemType.EIT_BUFFS:
                case Item.E_ItemType.EIT_ENERGETICS:
                case Item.E_ItemType.EIT_SUPER_ACTIONS:
                    Shop.Instance.addConsumable(consumable, type);
                    break;

                case Item.E_ItemType.EIT_EVENT:
                    Shop.Instance.addSpecialItem(specialItem, type);
                    break;
                case Item.E_ItemType.EIT_WALLPAPER:
                case Item.E_ItemType.EIT_FLOOR:
                case Item.E_ItemType.EIT_FURNITURE:
                case Item.E_ItemType.EIT_MISC:
                case Item.E_ItemType.EIT_DEVICE:
                case Item.E_ItemType.EIT_WINDOW:
                    Shop.Instance.addHouseItem(furniture, type);
                    break;

                case Item.E_ItemType.EIT_RAW :
                    Shop.Instance.addRawItem(raw, type);
                    break ;
            }

        }

        // This is set only after every item is merged, just before SaveShop writes the result.
        Shop.Instance.version = (string)bodyData["time"];
        Shop.Instance.SaveShop();
    }

    /// <summary>
    /// Turns each array entry into a param_t with id, name and icon, in payload order and with
    /// duplicates kept. An empty array gives an empty list, since Count is 0.
    /// </summary>
    private static List<Shop.param_t> ExtractItemsFromNode(JSONNode paramsToAdd)
    {
        var res = new List<Shop.param_t>();
        for (int i = 0; i < paramsToAdd.Count; i++)
        {
            JSONNode node = paramsToAdd[i];
            var p = new Shop.param_t();
            p.id = node["id"].AsInt;
            p.name = (string)node["name"];
            p.icon = (string)node["icon"];
            res.Add(p);
        }
        return res;
    }
}
