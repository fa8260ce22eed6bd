/*
 * Static events link the code that sees a game moment with whatever listens for it, so neither
 * needs a reference to the other. Each Dispatch method raises its one matching event with the
 * given arguments, and all but the purchase and request-complete dispatchers do it through
 * SaveCalls.Call.
 */
using System;

/// <summary>
/// Game-wide events: whoever sees the event calls Dispatch..., listeners subscribe to On....
/// </summary>
public static class GameEventsDispatcher
{
	/// <summary>
	/// Being static, these events keep every subscriber referenced until it removes its handler.
	/// </summary>
	public static event Action OnClickLogin;
	public static event Action<bool> OnUserLoginIn;
	public static event Action OnHermitWayChosen;
	public static event Action OnAppearanceChosen;
	public static event Action OnJoinedToSocialNetwork;
	public static event Action OnSocialFriendListLoaded;
	public static event Action OnFirstTutorialComplete;
	public static event Action<int> OnLevelUp;
	public static event Action<string> OnNewSessionID;
	public static event Action<string, float> OnPurchaseComplete;
	public static event Action<string[], float> OnRequestsComplete;
	public static event Action OnResume;

	public static void DispatchClickLogin() { SaveCalls.Call(OnClickLogin); }

	/// <summary>
	/// realSocialNetwork is false for the anonymous login.
	/// </summary>
	public static void DispatchUserLoginInEvent(bool realSocialNetwork) { SaveCalls.Call(OnUserLoginIn, realSocialNetwork); }

	public static void DispatchHermitWayChosen() { SaveCalls.Call(OnHermitWayChosen); }

	public static void DispatchAppearanceChosen() { SaveCalls.Call(OnAppearanceChosen); }

	public static void DispatchJoinedToSocialNetwork() { SaveCalls.Call(OnJoinedToSocialNetwork); }

	public static void DispatchSocialFriendListLoaded() { SaveCalls.Call(OnSocialFriendListLoaded); }

	public static void DispatchFirstTutorialComplete() { SaveCalls.Call(OnFirstTutorialComplete); }

	public static void DispatchLevelUp(int level) { SaveCalls.Call(OnLevelUp, level); }

	public static void DispatchNewSessionID(string sid) { SaveCalls.Call(OnNewSessionID, sid); }

	public static void DispatchPurchaseEvent(string currencyCode, float priceValue)
	{
		// Raised directly rather than through SaveCalls.Call; the null check is required because
		// invoking an event with no subscribers throws NullReferenceException.
		if (OnPurchaseComplete != null) OnPurchaseComplete(currencyCode, priceValue);
	}

	/// <summary>
	/// The names of the requests one server answer completed, and the time the request took.
	/// </summary>
	public static void DispatchRequestsComplete(string[] requests, float requestTime)
	{
		// Same direct raise as the purchase event, so the null check must stay.
		if (OnRequestsComplete != null) OnRequestsComplete(requests, requestTime);
	}

	public static void DispatchOnResumeEvent() { SaveCalls.Call(OnResume); }
}
