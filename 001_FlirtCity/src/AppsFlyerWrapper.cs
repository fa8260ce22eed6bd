/*
 * Reports app launches, social logins and purchases to AppsFlyer. The constructor sets the
 * device's unique identifier as the customer ID, records a launch and subscribes to the game's
 * purchase and login events. Dispose removes those subscriptions and resets the cached state. Two
 * live instances would each be subscribed, so every event would be reported twice unless the first
 * one is disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AppsFlyerWrapper : IDisposable
{
    /// <summary>
    /// Latches after the first SetCurrencyCode call, so later calls are ignored until Dispose
    /// clears it.
    /// </summary>
    private bool mCurrencyCodeIsSet;

    private string mUserID;

	public AppsFlyerWrapper()
	{
		AppsFlyer.setCustomerUserID(SystemInfo.deviceUniqueIdentifier);
        AppsFlyer.trackAppLaunch();

		GameEventsDispatcher.OnPurchaseComplete += OnPurchaseComplete;
        GameEventsDispatcher.OnUserLoginIn += OnUserLoginIn;
	}

	public void Dispose()
	{
		GameEventsDispatcher.OnPurchaseComplete -= OnPurchaseComplete;
        GameEventsDispatcher.OnUserLoginIn -= OnUserLoginIn;

        mCurrencyCodeIsSet = false;

        mUserID = null;
	}

    public void SetCurrencyCode(string currency)
    {
        if (mCurrencyCodeIsSet)
        {
            return;
        }

        AppsFlyer.setCurrencyCode(currency);
        
        mCurrencyCodeIsSet = true;
    }

    /// <summary>
    /// Only logins through a real social network are sent as a login event.
    /// </summary>
    private void OnUserLoginIn(bool realSocialNetwork)
    {
        if (realSocialNetwork)
        {
            AppsFlyer.trackEvent(AFInAppEvents.LOGIN, string.Empty);
        }
    }

	private void OnPurchaseComplete(string currencyCode, float priceValue)
	{
		var eventValue = new Dictionary<string, string>();
		eventValue.Add(AFInAppEvents.CURRENCY, currencyCode);
        // The price is formatted with the invariant culture, so the decimal separator is always
        // a dot.
        eventValue.Add(AFInAppEvents.REVENUE, priceValue.ToString(CultureInfo.InvariantCulture));
        eventValue.Add(AFInAppEvents.QUANTITY, "1");
        AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, eventValue);
	}

    /// <summary>
    /// Caches the SDK's ID. A null or empty answer is not cached, so the next call asks the SDK
    /// again.
    /// </summary>
    public string GetUserID()
    {
        if (string.IsNullOrEmpty(mUserID))
        {
			mUserID = AppsFlyer.GetUserId();
        }
        
        return mUserID;
    }
}
