// Stand-in for the VoodooSauce SDK (ads, purchases, consent, cross-promotion), not its code. Each call
// is printed. A rewarded video is always ready and completes, interstitials are shown, consent is
// applicable, and every purchase or restore answers unpaid: nothing is bought, so the player is
// never premium.
using System;

public static class VoodooSauce
{
    static void Log(string call) { Console.WriteLine("VoodooSauce." + call); }

    public static bool IsPremium() { Log("IsPremium: false"); return false; }

    public static void RequestGdprApplicability(Action<bool> onAnswer) { Log("RequestGdprApplicability: applicable"); onAnswer(true); }

    public static void ShowGDPRSettings() { Log("ShowGDPRSettings"); }

    public static void ShowCrossPromo() { Log("ShowCrossPromo"); }

    public static void HideCrossPromo() { Log("HideCrossPromo"); }

    public static bool IsRewardedVideoAvailable() { Log("IsRewardedVideoAvailable: true"); return true; }

    public static void ShowRewardedVideo(Action<bool> onComplete) { Log("ShowRewardedVideo: completed"); onComplete(true); }

    public static void ShowInterstitial(bool forced) { Log("ShowInterstitial" + (forced ? ": forced" : "")); }

    public static bool Purchase(string productId) { Log("Purchase " + productId + ": not paid"); return false; }

    public static bool RestorePurchases() { Log("RestorePurchases: nothing to restore"); return false; }
}
