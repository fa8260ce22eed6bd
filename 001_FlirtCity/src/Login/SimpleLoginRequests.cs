/*
 * Sends the social network's access token and name once the device ID is ready.
 */
using Social;

namespace Login
{
    public class SimpleLoginRequests : LoginRequests
    {
        protected override void OnReadyToSendLoginRequest()
        {
            SendLoginRequest(Singleton<SNManager>.instance.network.accessToken, Singleton<SNManager>.instance.network.name);
        }
    }
}
