/*
 * Loads game config from the server. Load remembers this instance statically and sends a
 * sysMetaInfoMobile request for android. The static HandleMetaInfo then passes the answer's body
 * back to that instance and forgets it.
 */
using System.Collections.Generic;
using SimpleJSON;

public class GameConfigLoader : dlc.ConfigLoader{

    private static GameConfigLoader s_loaderInstance;

    /// <summary>
    /// Needs a prior Load with no Reset since, otherwise s_loaderInstance is null.
    /// </summary>
    public static void HandleMetaInfo(JSONNode a_json) {
        s_loaderInstance.LoadingComplete(false, a_json["body"]);
        s_loaderInstance = null;
    }

    protected override IEnumerable<KeyValuePair<string, JSONNode>> IterateAllData(object a_answer) {
        var jsonObj = a_answer as JSONClass;
        foreach (KeyValuePair<string, JSONNode> pair in jsonObj) {
            yield return pair;
        }
    }

    protected override void Load() {
        s_loaderInstance = this;
        SingletonBehaviour<RequestBehaviour>.instance.Send(
            RequestBehaviour.Requests.sysMetaInfoMobile, null, "os", "android"
        );
    }

    protected override bool IsLocal() {
        return false;
    }

    public static void Reset() {
        s_loaderInstance = null;
    }
}
