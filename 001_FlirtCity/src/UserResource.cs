/*
 * Describes one reward or cost as a resource kind, a string value and an integer amount. The parse
 * helpers turn server JSON into such values, FindType maps server names to kinds, and
 * GetResourceIcon names the sprite shown for each kind.
 */
using System.Collections.Generic;
using SimpleJSON;

public struct UserResource
{
    public enum EType
    {
        Undefined = 0,
        Silver,
        Gold,
        Exp,
        Beauty,
        Intelligence,
        Style,
        Energy,
        MaxEnergy,
        Tickets,
        Level,
        Item,
        WheelSpins,
        Jackpot,
        Time,
        HouseDesign
    }

    public EType type;
    public string value;
    /// <summary>
    /// Amount for countable kinds; for Item it is the item count, while value holds the item id.
    /// </summary>
    public int delta;
    private static Dictionary<string, int> kv;

    public UserResource(EType type, string value)
    {
        this.type = type;
        this.value = value;
        // Delta starts at 0, so values built here, as in ParseKeyValuePairs, carry their amount
        // only in the value string.
        this.delta = 0;
    }

    public string iconName
    {
        get { return GetResourceIcon(type); }
    }

    /// <summary>
    /// A jackpot pays out as gold with the same value and delta; other kinds come back unchanged as
    /// a copy of this struct.
    /// </summary>
    public UserResource ConvertIntoPrize()
    {
        return type == EType.Jackpot ? new UserResource { type = EType.Gold, value = value, delta = delta } : this;
    }

    public static EType FindType(string str)
    {
        // Silver and Gold each accept two server names; any name not listed gives Undefined.
        switch (str)
        {
            case "moneyGame":
            case "silver": { return EType.Silver; }
            case "moneyReal":
            case "gold": { return EType.Gold; }
            case "tickets": { return EType.Tickets; }
            case "energy": { return EType.Energy; }
            case "item": { return EType.Item; }
            case "exp": { return EType.Exp; }
            case "wheel_spins": { return EType.WheelSpins; }
        }

        return EType.Undefined;
    }

    public static string GetResourceIcon(UserResource.EType type)
    {
        switch (type)
        {
            case EType.Silver: return "coin_silver_phone";
            case EType.Gold: return "coin_gold_phone";
            case EType.Exp: return "heart-purple_phone";
            case EType.Beauty: return "liter-K_phone";
            case EType.Intelligence: return "liter-I_phone";
            case EType.Style: return "liter-C_phone";
            case EType.Energy: return "icon_lightning";
            case EType.MaxEnergy: return "MaxEnergy";
            case EType.Tickets: return "icon_ticket";
            case EType.Level: return "heart-purple_phone";
            case EType.WheelSpins: return "Ticket";
            case EType.Time: return "timeIcon";
        }

        // Kinds without a case here, such as Undefined, Item, Jackpot and HouseDesign, get an
        // empty icon name.
        return string.Empty;
    }

    public static UserResource Create(EType type, int delta)
    {
        // The amount is stored both as delta and as its decimal string; for example, 50 gives
        // value "50" and delta 50.
        return new UserResource { type = type,value= delta.ToString(), delta = delta };
    }

    public static UserResource CreateItemResource(int itemID, int delta)
    {
        return new UserResource { type = UserResource.EType.Item, value = itemID.ToString(), delta = delta };
    }

    public static UserResource ParseOfferItem(JSONNode data)
    {
        UserResource res = new UserResource { type = FindType(data["type"]) };

        // For items, "value" is the item id and "count" is the amount. For any other kind, "value"
        // is the amount and the string value is left empty.
        switch (res.type)
        {
            case EType.Item:
            {
                res.delta = data["count"].AsInt;
                res.value = data["value"];
                break;
            }
            default:
            {
                res.value = string.Empty;
                res.delta = data["value"].AsInt;
                break;
            }
        }

        return res;
    }

    public static List<UserResource> ParseKeyValuePairs(JSONClass json)
    {
        if (json == null)
        {
            // A null object gives null rather than an empty list, so callers must check for it.
            return null;
        }

        List<UserResource> res = new List<UserResource>();

        foreach (KeyValuePair<string, JSONNode> kv in json)
        {
            EType type = FindType(kv.Key);

            // Keys that FindType does not know are skipped.
            if (type != EType.Undefined)
            {
                res.Add(new UserResource(type, kv.Value.Value));
            }
        }

        return res;
    }
}
