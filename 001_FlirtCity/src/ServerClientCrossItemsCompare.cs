/*
 * Compares two sources of item cross-conflicts and writes the pairs where they disagree to JSON
 * files. Run loads an exceptions config, then checks every pair of visible items of the same sex
 * and different types. For each pair it compares ItemCrossTypes.HasConflicts by type with a static
 * test for shared part names. Each disagreeing pair is stored as a Mismatch in either the
 * exceptions or the conflicted dictionary and added to JSON lists. These are written as all,
 * visual, server and per-type files under cross_items_compare.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ServerClientCrossItemsCompare{

    private const string FILE_NAME = "cross_items_compare/[SUFFIX].json";
    private const string EXCEPTIONS_FILE_NAME = "exceptions";

    /// <summary>
    /// A pair of items whose conflict results disagree; isValid is true only when both items are
    /// set.
    /// </summary>
    public struct Mismatch{
        public Item one;
        public Item other;

        public Mismatch(Item a_one, Item a_other)
        {
            one = a_one;
            other = a_other;
        }

        public bool isValid
        {
            get{
                return one != null && other != null;
            }
        }
    }

    private Dictionary<Item.E_ItemType, List<Mismatch>> _conflicted;
    private Dictionary<Item.E_ItemType, List<Mismatch>> _exceptions;
    /// <summary>
    /// For each item type, the ids listed in the exceptions file; used by IsException.
    /// </summary>
    private Dictionary<Item.E_ItemType, int[]> _exceptionConfigData;

    public ServerClientCrossItemsCompare()
    {
        _conflicted = new Dictionary<Item.E_ItemType, List<Mismatch>>();
        _exceptions = new Dictionary<Item.E_ItemType, List<Mismatch>>();
        _exceptionConfigData = new Dictionary<Item.E_ItemType, int[]>();
    }

    public Dictionary<Item.E_ItemType, List<Mismatch>> conflicted
    {
        get{
            return _conflicted;
        }
    }

    public Dictionary<Item.E_ItemType, List<Mismatch>> exceptions
    {
        get{
            return _exceptions;
        }
    }

    public void Run()
    {
        FetchExceptionData();

        _conflicted.Clear();
        _exceptions.Clear();

        var json = new JSONArray();
        var typed = new JSONClass();
        var visual = new JSONArray();
        var server = new JSONArray();
        var items = Shop.Instance.GetAllCloth();
        items.AddRange(Shop.Instance.GetAllOrgans());

        bool staticVisualConflict;
        var crossInfo = Singleton<ItemCrossTypes>.instance;
        // Each unordered pair is visited once: i runs from the last index down to 1 and k over all
        // lower indices, so item 0 only ever appears as the second item.
        for (int i = items.Count - 1; i > 0; i--)
        {
            var one = items[i];
            if (!one.visible)
                continue;
            JSONClass oneAsJon = null;
            for (int k = i - 1; k >= 0; k--)
            {
                var other = items[k];
                if (!other.visible)
                    continue;
                if (one.sex != other.sex)
                    continue;
                if (one.type == other.type)
                    continue;
                staticVisualConflict = HasPartsConflicts(one, other);
                // A mismatch means the type rule and the part-name test disagree, for example the
                // type rule reports a conflict while the two items share no part name.
                if (crossInfo.HasConflicts(one.type, other.type) != staticVisualConflict){
                    var dict = GetDataDict(one, other);
                    // The outer item's JSON is built once and reused in every node for that item.
                    if(oneAsJon == null){
                        oneAsJon = ToJson(one);
                    }
                    var node = new JSONClass();
                    node.Add("item", oneAsJon);
                    node.Add("cross_item", ToJson(other));
                    node.Add("visualConflicts", staticVisualConflict.ToString());

                    List<Mismatch> mismatches;
                    JSONNode typeNode;

                    // The first time the chosen dictionary meets this type, a new mismatch list
                    // and a new JSON array under typed are created together; later pairs reuse
                    // them.
                    if (!dict.TryGetValue(one.type, out mismatches)){
                        mismatches = new List<Mismatch>();
                        dict.Add(one.type, mismatches);
                        typeNode = new JSONArray();
                        typed.Add(one.type.ToString(), typeNode);
                    }else{
                        typeNode = typed[one.type.ToString()];
                    }

                    mismatches.Add(new Mismatch(one, other));
                    typeNode.Add(node);

                    json.Add(node);
                    // visual collects pairs whose parts overlap while the type rule reports no
                    // conflict; server collects the reverse case.
                    if (staticVisualConflict){
                        visual.Add(node);
                    }else
                    {
                        server.Add(node);
                    }
                }
            }
        }

        // Each file name is FILE_NAME with the suffix put in, for example
        // cross_items_compare/all.json.
        FileHelper.WriteToFile(FILE_NAME.Replace("[SUFFIX]", "all"), json.ToString(string.Empty));
        FileHelper.WriteToFile(FILE_NAME.Replace("[SUFFIX]", "visual"), visual.ToString(string.Empty));
        FileHelper.WriteToFile(FILE_NAME.Replace("[SUFFIX]", "server"), server.ToString(string.Empty));
        FileHelper.WriteToFile(FILE_NAME.Replace("[SUFFIX]", "type"), typed.ToString(string.Empty));
    }

    private Dictionary<Item.E_ItemType, List<Mismatch>> GetDataDict(Item a_one, Item a_other)
    {
        // A pair counts as an exception when either item's id is listed under the other item's
        // type.
        if (IsException(a_one.type, a_other.id) || IsException(a_other.type, a_one.id))
        {
            return _exceptions;
        }
        return _conflicted;
    }

    private bool IsException(Item.E_ItemType a_type, int a_id)
    {
        int[] ids;
        if (_exceptionConfigData.TryGetValue(a_type, out ids)){
            return ids.Exists(a_id);
        }
        return false;
    }

    private void FetchExceptionData()
    {
        _exceptionConfigData.Clear();
        
        string exceptionData;
        // Reads cross_items_compare/exceptions.json; when nothing is read, the exception table
        // stays empty.
        FileHelper.ReadFile(FILE_NAME.Replace("[SUFFIX]", EXCEPTIONS_FILE_NAME), out exceptionData, false);

        if (!string.IsNullOrEmpty(exceptionData))
        {
            JSONClass ClassDeceptionData = JSON.Parse(exceptionData).AsObject;

            foreach (KeyValuePair<string, JSONNode> item in ClassDeceptionData)
            {
                // Each key must parse as an item type name, and each value is read as a list of
                // item ids.
                Item.E_ItemType type = StringUtils.ParseEnum<Item.E_ItemType>(item.Key);

                _exceptionConfigData.Add(type, JsonUtils.ToIntArray(item.Value));
            }
        }
    }

    private static bool HasPartsConflicts(Item a_one, Item a_other)
    {
        // Items of the same type always count as conflicting and items without parts never do;
        // otherwise any equal part name is a conflict.
        if (a_one.type == a_other.type)
        {
            return true;
        }

        if (!a_one.resourse.HasParts() || !a_other.resourse.HasParts())
        {
            return false;
        }

        for (int i = 0; i < a_one.resourse.parts.Length; i++)
        {
            for (int j = 0; j < a_other.resourse.parts.Length; j++)
            {
                if (a_one.resourse.parts[i].name == a_other.resourse.parts[j].name)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private static JSONClass ToJson(Item a_item)
    {
        // A compact description of an item: id, name and type, all as strings.
        var a = new JSONClass();
        a.Add("id", a_item.id.ToString());
        a.Add("name", a_item.name);
        a.Add("type", a_item.type.ToString());
        return a;
    }
}
