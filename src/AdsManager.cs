/*
 * Passes ad and purchase requests straight to the SDK's static calls, through a manager that
 * BaseGameManager finds or creates. These cover rewarded video availability and playback with a
 * completion callback, and two interstitial calls that differ only in the flag passed. Purchases
 * use the "no_ads" and "revives" products, plus a restore call.
 */
using System;
using UnityEngine;

/// <summary>
/// Hands ads and purchases on to the SDK.
/// </summary>
public class AdsManager : BaseGameManager<AdsManager>
{
    public bool IsVideoReady()
    {
        return VoodooSauce.IsRewardedVideoAvailable();
    }

    public void ShowVideo(Action<bool> onComplete)
    {
        VoodooSauce.ShowRewardedVideo(onComplete);
    }

    public void ShowInterstitial()
    {
        VoodooSauce.ShowInterstitial(false);
    }

    public void ShowForcedInterstitial()
    {
        VoodooSauce.ShowInterstitial(true);
    }

    public void BuyNoAds()
    {
        VoodooSauce.Purchase("no_ads");
    }

    public void BuyRevives()
    {
        VoodooSauce.Purchase("revives");
    }

    public void RestorePurchases()
    {
        VoodooSauce.RestorePurchases();
    }
}
