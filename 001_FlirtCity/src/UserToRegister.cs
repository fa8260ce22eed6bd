using System;
using SimpleJSON;
using Social;
using UnityEngine;

/// <summary>
/// The profile a new account is registered with: read from the current social network (for the
/// anonymous network, the sex and name chosen in the first session), then sent with createUser or
/// a join request.
/// </summary>
public class UserToRegister : IDisposable
{
	private SNUserData mUserData;
	private Action mOnComplete;
	private bool mDisposed;

	public string id
	{
		get { return mUserData == null ? null : mUserData.id; }
	}

	public void FillUserData(Action onComplete)
	{
		mOnComplete = onComplete;
		Singleton<SNManager>.instance.network.LoadUserData(OnUserDataLoaded);
	}

	private void OnUserDataLoaded(SNUserData userData)
	{
		if (mDisposed)
			return;

		mUserData = userData ?? new SNUserData();
		// The anonymous profile carries the sex chosen in the first session.
		if (!Singleton<SNManager>.instance.network.isRealNetwork)
			mUserData.male = FirstSessionData.GetAnonymSexIsMale();

		Action onComplete = mOnComplete;
		mOnComplete = null;
		SaveCalls.Call(onComplete);
	}

	/// <summary>
	/// Copies the profile to the local user. forced also sets the sex. A profile without id and name
	/// (a fresh anonymous player) only gives the sex.
	/// </summary>
	public void CopySocialDataToUser(bool forced)
	{
		if (mUserData == null)
			return;

		if (mUserData.IsInvalid())
		{
			if (forced)
				Singleton<User>.instance.playerData.SetSex(mUserData.male);
			return;
		}

		Singleton<User>.instance.ParseSocialData(mUserData, forced);
	}

	public JSONClass GetRegisterData()
	{
		JSONClass data = new JSONClass();
		SNUserData userData = mUserData ?? new SNUserData();
		data["social_id"] = userData.id ?? string.Empty;
		data["social_network"] = Singleton<SNManager>.instance.network.name;
		data["token"] = Singleton<SNManager>.instance.network.accessToken ?? string.Empty;
		data["first_name"] = userData.firstName ?? string.Empty;
		data["last_name"] = userData.lastName ?? string.Empty;
		data["sex"] = userData.male ? "m" : "f";
		data["photo_url"] = userData.photoURL ?? string.Empty;
		data["birthday"] = userData.birthday ?? string.Empty;
		data["email"] = userData.email ?? string.Empty;
		data["device_id"] = SystemInfo.deviceUniqueIdentifier;
		return data;
	}

	public void Dispose()
	{
		mDisposed = true;
		mOnComplete = null;
		mUserData = null;
	}
}
