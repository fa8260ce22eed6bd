/// <summary>
/// Build constants: the client version sent with requests and the data build tag sent with crash
/// reports.
/// </summary>
public static class FCConsts
{
	public const string clientVersion = "2.6.26";

	/// <summary>
	/// Version plus the platform and social network the build is for.
	/// </summary>
	public const string buildTag = clientVersion + "_android_vk";
}
