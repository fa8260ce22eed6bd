/*
 * Gates the social-network connect flow. Parse shows the connect window and Connect starts the
 * network login. Both skip with a warning once SNManager is already in social network mode, while
 * ShowLater reports to the server that the player put it off.
 */
using UnityEngine;
using SimpleJSON;

public class SocialConnect : Singleton<SocialConnect>, IDataContainer
{
    public void Parse(JSONNode data)
    {
        if(Singleton<Social.SNManager>.instance.socialNetworkMode == true)
        {
            Debug.LogWarning("[SocialConnect] already social user");
            return;
        }
        winSystem.WinHelper.ShowSocialConnectWindow(false);
    }

    public void ShowLater()
    {
        // Sends the social-connect request with status "later" and no callback.
        SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.socialConnectAnonimous, null, "status", "later");
    }

    public void Connect()
    {
        if(Singleton<Social.SNManager>.instance.socialNetworkMode == true)
        {
            Debug.LogWarning("[SocialConnect] already social user");
            return;
        }
        Hermit.HermitLoginToNetwork.Run();
    }

    public void Reset()
    {

    }
}
