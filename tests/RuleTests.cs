/*
 * Checks the rules the jobs rest on, using the same host calls: challenge counting and
 * persistence, daily visits, shop lock states, prices, skin achievements, scrolling-shop limits,
 * revive offers, coin label steps, map growth and screen margins. Several tests call manager
 * methods directly rather than sending commands, then compare counters, flags and saved prefs.
 * Type is an alias for ChallengeManager.ChallengeType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Type = ChallengeManager.ChallengeType;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : HostTest
{
    /// <summary>
    /// A 20th CT_Level task is appended at index 19 and stays at 0, while tasks 0 and 5, both
    /// CT_Level, count; so only the first 19 count. Task 0 completes at 4 points, setting
    /// challengeFinished and challengeUnlocked 1, while task 5 needs more. With the third argument
    /// true, done task 0 keeps 4, but task 5 ends at 1 rather than 5, saved as challengeCounter5.
    /// </summary>
    [Fact]
    public void ChallengesCountByTypeUpToTheTargetInTheFirst19Tasks()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        Start();
        ChallengeManager c = Challenges;
        c.tasks.Add(new ChallengeTask { challengeType = Type.CT_Level, value = 100 });
        c.challengeCounter.Add(0);
        c.challengeDone.Add(false);
        c.challengeRewarded.Add(false);
        c.ChallengePointsEarned(Type.CT_Level, 2);
        Assert.Equal(new[] { 2, 0, 2, 0 }, new[] { c.challengeCounter[0], c.challengeCounter[1], c.challengeCounter[5], c.challengeCounter[19] });
        Assert.False(c.challengeDone[0] || c.challengeFinished);
        c.ChallengePointsEarned(Type.CT_Level, 2);
        Assert.True(c.challengeDone[0] && c.challengeFinished);
        Assert.False(c.challengeDone[5]);
        Assert.Equal(1, c.challengeUnlocked);
        c.ChallengePointsEarned(Type.CT_Level, 1, true);
        Assert.Equal(4, c.challengeCounter[0]);
        Assert.Equal(1, c.challengeCounter[5]);
        Assert.Equal(1, PlayerPrefs.GetInt("challengeCounter5"));
    }

    /// <summary>
    /// Without a saved bestScore, the start clears task 1's counter and done flag but keeps its
    /// rewarded flag.
    /// </summary>
    [Fact]
    public void WithoutABestScoreSavedProgressIsClearedButClaimsStay()
    {
        PlayerPrefs.SetInt("challengeCounter1", 7);
        PlayerPrefs.SetInt("challengeDone1", 1);
        PlayerPrefs.SetInt("challengeRewarded1", 1);
        Start();
        Assert.Equal(0, Challenges.challengeCounter[1]);
        Assert.False(Challenges.challengeDone[1]);
        Assert.True(Challenges.challengeRewarded[1]);
    }

    /// <summary>
    /// A visit dated yesterday counts once, and a restart on the same day leaves 1; a two-day gap
    /// resets it to 0. From the third day of the year the date goes two days back, and on the first
    /// two days it goes two days ahead, which keeps it in the current year.
    /// </summary>
    [Fact]
    public void DailyVisitCountsTheNextDayOnceAndResetsAfterAGap()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetString("DateInitialized", DateTime.Now.AddDays(-1).ToString());
        Start();
        Assert.Equal(1, Challenges.challengeCounter[3]);
        Restart();
        Assert.Equal(1, Challenges.challengeCounter[3]);
        PlayerPrefs.SetString("DateInitialized", DateTime.Now.AddDays(DateTime.Now.DayOfYear > 2 ? -2 : 2).ToString());
        Restart();
        Assert.Equal(0, Challenges.challengeCounter[3]);
    }

    /// <summary>
    /// Two done flags matching skinUnlockCount 2 leave the badge off and the fill at 2/19. A newly
    /// done task 2 raises the badge on ClaimRewards, and the count becomes 3.
    /// </summary>
    [Fact]
    public void ClaimRewardsRaisesTheBadgeOnlyForNewlyDoneChallenges()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetInt("challengeDone0", 1);
        PlayerPrefs.SetInt("challengeDone1", 1);
        PlayerPrefs.SetInt("skinUnlockCount", 2);
        Start();
        Assert.False(UI.Instance.isNewCative);
        Assert.Equal(2f / 19f, UI.Instance.filledShop.fillAmount, 4);
        Challenges.challengeDone[2] = true;
        UI.Instance.ClaimRewards();
        Assert.True(UI.Instance.isNewCative);
        Assert.Equal(3, PlayerPrefs.GetInt("skinUnlockCount"));
    }

    /// <summary>
    /// Child 4 is the progress image and child 5 the price block. Ball2, with counter 20, shows 0.4
    /// fill and price 100, while Ball3, with challenge 2 done, hides overlay, fill and price.
    /// </summary>
    [Fact]
    public void ShopButtonsShowLockProgressAndPriceOnlyWhileLocked()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetInt("challengeCounter1", 20);
        PlayerPrefs.SetInt("challengeDone2", 1);
        Start();
        Run("click UI ShopClicked");
        ShopButton locked = Find<ShopButton>("Ball2"), unlocked = Find<ShopButton>("Ball3");
        Assert.True(locked.overlay.gameObject.activeSelf && locked.transform.GetChild(5).gameObject.activeSelf);
        Assert.Equal(0.4f, locked.transform.GetChild(4).GetComponent<Image>().fillAmount, 4);
        Assert.True(locked.transform.GetChild(4).gameObject.activeSelf);
        Assert.Equal("100", locked.transform.GetChild(5).GetChild(0).GetComponent<Text>().text);
        Assert.False(unlocked.overlay.gameObject.activeSelf || unlocked.transform.GetChild(5).gameObject.activeSelf);
        Assert.False(unlocked.transform.GetChild(4).gameObject.activeSelf);
    }

    /// <summary>
    /// 100 coins are short of the 150 price, so the popup shows Lock and BuySkin changes nothing:
    /// the balance, challenge 2 and skin 0 all stay.
    /// </summary>
    [Fact]
    public void PopupLocksAndRefusesASkinThatIsTooDear()
    {
        PlayerPrefs.SetInt("currency", 100);
        Start();
        Run("click UI ShopClicked", "click Ball3 Clicked");
        Assert.True(Shown("Lock"));
        Run("click PopUp BuySkin");
        Assert.True(Shown("PopUp"));
        Assert.Equal(100, mc.Instance.currency);
        Assert.False(Challenges.isChallengeDone(2));
        Assert.Equal(0, SkinManager.Instance.currentSkin);
    }

    /// <summary>
    /// A rightward drag is clamped at 0, and a long leftward drag at -2750, item 11 at 250 units
    /// per item. Saved platform 12 with SMenu_Splash 1 puts the selection under ScrollSplash12
    /// after OpenScrollingShop false.
    /// </summary>
    [Fact]
    public void ScrollingPanelClampsSnapsAndMapsSplashIds()
    {
        PlayerPrefs.SetInt("currentSkinPlatform", 12);
        PlayerPrefs.SetInt("SMenu_Splash", 1);
        Start(GameType.GAME_ACHIV_SKINS);
        Run("click UI OpenShop", "frames 20", "drag 600 560", "frames 30");
        Assert.Equal(0f, Find<RectTransform>("Container").anchoredPosition.x, 0);
        Run("drag 600 -2000", "frames 40");
        Assert.Equal(-2750f, Find<RectTransform>("Container").anchoredPosition.x, 0);
        Assert.True(Shown("Skin11"));
        Run("click UI OpenScrollingShop false");
        Assert.Equal("ScrollSplash12", Find<Transform>("Selection").parent.name);
    }

    /// <summary>
    /// 3 of 10 accelerators show 0.3 fill and "3 / 10". Buying skin 5 marks achievement 5 and
    /// challenge 4 done without changing the saved count. ThirtyLevel needs the 30th increment.
    /// </summary>
    [Fact]
    public void SkinAchievementsMeetTheirTargetsAndTheOneBounceRule()
    {
        PlayerPrefs.SetInt("SC_TenAccelerators", 3);
        PlayerPrefs.SetInt("currency", 1000);
        Start(GameType.GAME_NEW_SKIN_CONDITIONS);
        SkinAchievementManager a = SkinAchievementManager.instance;
        Run("click UI ShopClicked", "click Ball5 Clicked");
        Assert.Equal(0.3f, Find<ShopButton>("Ball5").transform.GetChild(4).GetComponent<Image>().fillAmount, 4);
        Assert.Equal("3 / 10", Find<Text>("Score").text);
        Run("click PopUp BuySkin");
        Assert.True(a.IsChallengeDone(5) && Challenges.isChallengeDone(4));
        Assert.Equal(5, SkinManager.Instance.currentSkin);
        Assert.Equal(3, PlayerPrefs.GetInt("SC_TenAccelerators"));
        for (int i = 0; i < 29; i++) a.IncreaseValue(SkinChallenge.ThirtyLevel);
        // Two BonusLevelWithoutTouch increments before CheckResults leave it undone with a saved
        // count of 0, while a single increment completes it. A done achievement returns a null
        // counter string, and ResetData clears done states and counts.
        a.IncreaseValue(SkinChallenge.BonusLevelWithoutTouch);
        a.IncreaseValue(SkinChallenge.BonusLevelWithoutTouch);
        a.CheckResults();
        Assert.False(a.IsChallengeDone(9) || a.IsChallengeDone(6));
        Assert.Equal(0, PlayerPrefs.GetInt("SC_BonusLevelWithoutTouch"));
        a.IncreaseValue(SkinChallenge.ThirtyLevel);
        a.IncreaseValue(SkinChallenge.BonusLevelWithoutTouch);
        a.CheckResults();
        Assert.True(a.IsChallengeDone(9) && a.IsChallengeDone(6));
        Assert.Null(a.GetCounterString(6));
        a.ResetData();
        Assert.False(a.IsChallengeDone(9) || a.IsChallengeDone(6));
        Assert.Equal(0, PlayerPrefs.GetInt("SC_ThirtyLevel"));
    }

    /// <summary>
    /// GAME_REVIVE_MONEY shows ReviveBuy and, after ShowRevive, the video block. CheckReviveButtons
    /// 0 offers BuyCoins instead of the coin block, and 2 shows the coin block; Restart with no
    /// variant hides ReviveBuy.
    /// </summary>
    [Fact]
    public void ReviveOffersFollowTheVariantAndTheBalance()
    {
        Start(GameType.GAME_REVIVE_MONEY);
        Assert.True(Shown("ReviveBuy"));
        Run("click UI ShowRevive 6");
        Assert.True(Shown("ReviveBlock"));
        Assert.False(Shown("ReviveBlockCoins"));
        Run("click UI CheckReviveButtons 0");
        Assert.True(Shown("BuyCoins"));
        Assert.False(Shown("ReviveBlockCoins"));
        Run("click UI CheckReviveButtons 2");
        Assert.True(Shown("ReviveBlockCoins"));
        Restart();
        Assert.False(Shown("ReviveBuy"));
    }

    /// <summary>
    /// After Start with no variant, the challenges button keeps the panel closed and plays
    /// comingSoon on skinsComingSoon.
    /// </summary>
    [Fact]
    public void ChallengesButtonElsewherePlaysComingSoon()
    {
        Start();
        Run("click UI ChallengesClicked");
        Assert.False(Shown("ChallengesUI"));
        Assert.Equal("Base Layer.comingSoon", UI.Instance.skinsComingSoon.playedState);
    }

    /// <summary>
    /// Labels are read each frame and kept only when they change. 10 coins in 3 shares read "",
    /// then 3, 7 and 10, which are 3.33 and 6.67 rounded, and credit 10.
    /// </summary>
    [Fact]
    public void CoinLabelsCountInRoundedShares()
    {
        Start(GameType.GAME_COINS);
        Run("click UI ActivateCoinsCollector 3 10");
        List<string> labels = new List<string>();
        for (int i = 0; i < 30; i++)
        {
            Run("frames 1");
            if (labels.LastOrDefault() != UI.Instance.coinsIncrementText.text) labels.Add(UI.Instance.coinsIncrementText.text);
        }
        Assert.Equal(new[] { "", "3", "7", "10" }, labels);
        Assert.Equal(10, mc.Instance.currency);
    }

    /// <summary>
    /// Level 35 gives 60 stage numbers and the ball at -122.5, 3.5 units per level, with the camera
    /// 1 unit above. The count rises by 30 per 30 levels, 90 at 65 with Loop hidden and 120 at 95.
    /// At 95 the ball and Outline meet at -332.5, and the tap keeps level 95.
    /// </summary>
    [Fact]
    public void MapAddsLoopsByLevelAndClampsTheCamera()
    {
        PlayerPrefs.SetInt("currentLevel", 35);
        Start();
        Run("click UI OpenChallengeMap", "wait 4");
        Assert.True(Shown("Loop"));
        Assert.Equal(60, Find<Transform>("StageNumbers").childCount);
        Assert.Equal(-122.5f, Find<Transform>("Ball").localPosition.y);
        Assert.Equal(-121.5f, Camera.main.transform.position.y, 1);
        Run("tap");
        PlayerPrefs.SetInt("currentLevel", 65);
        Run("click UI OpenChallengeMap", "frames 2");
        Assert.False(Shown("Loop"));
        Assert.Equal(90, Find<Transform>("StageNumbers").childCount);
        Run("wait 4", "tap");
        PlayerPrefs.SetInt("currentLevel", 95);
        Run("click UI OpenChallengeMap", "wait 4");
        Assert.Equal(120, Find<Transform>("StageNumbers").childCount);
        Assert.Equal(-332.5f, Find<Transform>("Ball").localPosition.y);
        Assert.Equal(-332.5f, Find<Transform>("Outline").position.y);
        Run("tap");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(95, PlayerPrefs.GetInt("currentLevel"));
    }

    /// <summary>
    /// A 1080 by 2340 screen is expected to give margins of -100 at the top and 250 at the bottom,
    /// against the 170 bottom margin the menu job test expects.
    /// </summary>
    [Fact]
    public void TallScreensGetWiderMargins()
    {
        Start(GameType.GAME_NORMAL, null, 1080, 2340);
        Assert.Equal(-100f, Find<RectTransform>("Margins").offsetMax.y);
        Assert.Equal(250f, Find<RectTransform>("Margins").offsetMin.y);
    }
}
