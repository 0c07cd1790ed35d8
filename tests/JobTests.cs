/*
 * Drives the game through the test host one user job at a time. Each test seeds PlayerPrefs, then
 * calls Start, optionally with a GameType variant and a setup action, because the asserts expect
 * the first scene to have read those prefs. It then sends string commands to Run or Output and
 * checks scene objects, singleton state and saved prefs. Commands name an object and method with
 * arguments, or are frames, wait, drag, key or tap. Restart brings the scene up again with the
 * saved prefs, so persistence tests assert the same value before and after it.
 */
using System;
using System.IO;
using System.Linq;
using TapticPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job of shared/JOBS.md, started as the host starts it.</summary>
public class JobTests : HostTest
{
    /// <summary>
    /// A visit dated yesterday is expected to raise the daily-visit counter at index 3 to 1, and
    /// soundsOn 0 to mute the AudioListener. One done challenge fills the shop badge to 1/19, about
    /// 0.0526, compared to four decimals.
    /// </summary>
    [Fact]
    public void MenuStartShowsSavedStateAndCountsTheDailyVisit()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetInt("currency", 77);
        PlayerPrefs.SetInt("soundsOn", 0);
        PlayerPrefs.SetInt("challengeDone0", 1);
        PlayerPrefs.SetString("DateInitialized", DateTime.Now.AddDays(-1).ToString());
        Start();
        Assert.Equal("77", Balance);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, Challenges.challengeCounter[3]);
        Assert.Equal(1f / 19f, UI.Instance.filledShop.fillAmount, 4);
        Assert.True(Shown("New"));
        Assert.Equal(170f, Find<RectTransform>("Margins").offsetMin.y);
        Assert.Equal("Tap to play", Find<Text>("LocalizedText").text);
        Assert.Equal("Best: 42", Find<Text>("LocalizedTextValue").text);
        Assert.Equal("SHOP", Find<Text>("LocalizedTextCapitals").text);
    }

    /// <summary>
    /// Output returns what the commands printed; the Play click is expected to hide the cross-promo
    /// and leave the main menu.
    /// </summary>
    [Fact]
    public void PlayStartsTheGame()
    {
        Start();
        Assert.Contains("HideCrossPromo", Output("click UI Play"));
        Assert.True(mc.Instance.isGameStarted);
        Assert.False(Shown("MainMenu"));
    }

    /// <summary>
    /// The first SettingsClicked shows all four settings buttons, and the second hides them again
    /// and brings NoAds back.
    /// </summary>
    [Fact]
    public void SettingsPanelOpensAndCloses()
    {
        Start();
        string[] buttons = { "Sound", "Restore", "Leaderboard", "GDPR" };
        Run("click UI SettingsClicked");
        Assert.All(buttons, b => Assert.True(Shown(b)));
        Assert.Contains("ShowGDPRSettings", Output("click UI ShowGDPR"));
        Assert.Contains("no leaderboard service", Output("click UI ShowGC"));
        Run("click UI SettingsClicked");
        Assert.All(buttons, b => Assert.False(Shown(b)));
        Assert.True(Shown("NoAds"));
    }

    /// <summary>
    /// Muting is kept in prefs, so the volume stays 0 after Restart; a second click sets it back to
    /// 1.
    /// </summary>
    [Fact]
    public void SoundSettingIsKeptAcrossARestart()
    {
        Start();
        Run("click UI SoundsClicked");
        Assert.Equal(0f, AudioListener.volume);
        Restart();
        Assert.Equal(0f, AudioListener.volume);
        Run("click UI SoundsClicked");
        Assert.Equal(1f, AudioListener.volume);
    }

    /// <summary>
    /// Split yields one more piece than there are matches, so Length minus 1 counts the "not paid"
    /// replies. Two of the three commands are expected to say it, and the balance of 5 is
    /// unchanged.
    /// </summary>
    [Fact]
    public void PurchasesAnswerUnpaid()
    {
        PlayerPrefs.SetInt("currency", 5);
        Start();
        Run("click UI BuyNoAds");
        Assert.True(Shown("IAPPopup"));
        string said = Output("click IAPPopup Buy", "click UI RestorePurchases", "click UI BuyRevive");
        Assert.Equal(2, said.Split("not paid").Length - 1);
        Assert.False(Shown("IAPPopup"));
        Assert.False(VoodooSauce.IsPremium());
        Assert.Equal(5, mc.Instance.currency);
    }

    /// <summary>
    /// Opening the platforms tab hides the other two menus and moves the selector onto that tab's
    /// position.
    /// </summary>
    [Fact]
    public void ClassicShopShowsOneTabAtATime()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetInt("challengeDone0", 1);
        Start();
        Run("click UI ShopClicked");
        Assert.True(Shown("ShopUINew") && Shown("CurrencyBlock"));
        Assert.False(Shown("New"));
        Run("click SkinChoose OpenPlatforms");
        Assert.True(Shown("MenuPlatforms"));
        Assert.False(Shown("MenuBalls") || Shown("MenuBranches"));
        Assert.Equal(Find<Transform>("PlatformsTab").position, Find<Transform>("Selector").position);
        Run("click UI CloseShop");
        Assert.False(Shown("ShopUINew") || Shown("CurrencyBlock"));
    }

    /// <summary>
    /// Choosing ball 3, splash 12 and column 12 leaves one active skin and one active spot, and
    /// swaps the column material's shader and texture. challengeDone2 is the flag the locked-skin
    /// test sets by buying Ball3. After Restart, the saved choice puts skin 3 and spot 12 back.
    /// </summary>
    [Fact]
    public void ChosenSkinsAreShownHighlightedAndKept()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetInt("challengeDone2", 1);
        PlayerPrefs.SetInt("challengeDone11", 1);
        Start();
        Run("click UI ShopClicked", "click Ball3 Clicked");
        Assert.Equal(Find<Transform>("Ball3").position, Find<Transform>("SelectBg").position);
        Run("click SkinChoose OpenPlatforms", "click Splash12 Clicked", "click SkinChoose OpenBranches", "click Column12 Clicked");
        Assert.Equal(new[] { "Skin3" }, SkinManager.Instance.skins.Where(s => s.activeSelf).Select(s => s.name));
        Assert.Equal(new[] { "Spot12" }, colorSchemen.Instance.spots.Where(s => s.activeSelf).Select(s => s.name));
        Assert.Equal("CustomMaterialNormal", SkinManager.Instance.columnMat.shader.name);
        Assert.Equal("Column12", SkinManager.Instance.columnMat.GetTexture("_Texture").name);
        Restart();
        Assert.Equal(3, SkinManager.Instance.currentSkin);
        Assert.True(Shown("Spot12"));
    }

    /// <summary>
    /// With 200 coins and a price of 150, the lock is hidden. Buying leaves 50, closes the popup,
    /// marks challenge 2 done and equips skin 3.
    /// </summary>
    [Fact]
    public void LockedSkinOpensThePopupAndCanBeBought()
    {
        PlayerPrefs.SetInt("currency", 200);
        Start();
        Run("click UI ShopClicked", "click Ball3 Clicked");
        Assert.Equal("Start 5 games", Find<Text>("Type").text);
        Assert.Equal("0/5", Find<Text>("Score").text);
        Assert.Equal("150", UI.Instance.popUp.BuyButton.transform.GetChild(2).GetComponent<Text>().text);
        Assert.False(Shown("Lock"));
        Run("click PopUp BuySkin");
        Assert.Equal(50, mc.Instance.currency);
        Assert.False(Shown("PopUp"));
        Assert.True(Challenges.isChallengeDone(2));
        Assert.Equal(3, SkinManager.Instance.currentSkin);
    }

    /// <summary>
    /// Buying with 500 coins leaves 400, so item 2 costs 100 here, and CloseScrollingShop true
    /// saves it under SMenu_Skin. On reopening, the container sits at x -500. That is 250 units per
    /// item, matching Skin11 at -2750 in the rule tests.
    /// </summary>
    [Fact]
    public void ScrollingShopPreviewsBuysAppliesAndReopensOnTheSavedItem()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        PlayerPrefs.SetInt("currency", 500);
        Start(GameType.GAME_ACHIV_SKINS);
        Run("click UI OpenShop", "frames 20", "drag 600 300", "frames 20");
        Assert.True(Shown("Skin2"));
        Assert.Equal("Score 50 points", Find<Text>("Text").text);
        Assert.True(Find<Button>("Buy").interactable);
        Run("click ScrollSkins BuyItem", "click UI CloseScrollingShop true");
        Assert.Equal(400, mc.Instance.currency);
        Assert.Equal(2, PlayerPrefs.GetInt("SMenu_Skin"));
        Assert.Equal(2, SkinManager.Instance.currentSkin);
        Restart(GameType.GAME_ACHIV_SKINS);
        Run("click UI OpenShop", "frames 30");
        Assert.Equal(-500f, Find<RectTransform>("Container").anchoredPosition.x, 0);
        Run("drag 500 750", "frames 20", "click UI CloseScrollingShop false");
        Assert.True(Shown("Skin2"));
    }

    /// <summary>
    /// Three CT_Level points count toward both task 0 and task 5. Task 0 completes and is claimed,
    /// while task 5 holds 3 without being done, and all of it survives Restart.
    /// </summary>
    [Fact]
    public void ChallengesCountClaimAndAreKept()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        Start(GameType.GAME_CHALLENGES);
        Run("click UI ChallengesClicked");
        Assert.True(Shown("ChallengesUI"));
        Run("click ChallengeManager ChallengePointsEarned CT_Level 3", "click UI OpenClaimPopup 0");
        Assert.Equal("Skin unlocked!", Find<Text>("Type").text);
        Assert.Equal("skin1", Find<Image>("Sprite").sprite.name);
        Run("click UI CloseChallenges");
        Assert.Equal(1f / 19f, UI.Instance.filledShop.fillAmount, 4);
        Restart(GameType.GAME_CHALLENGES);
        Assert.Equal(3, Challenges.challengeCounter[0]);
        Assert.True(Challenges.challengeDone[0] && Challenges.challengeRewarded[0]);
        Assert.Equal(3, Challenges.challengeCounter[5]);
        Assert.False(Challenges.challengeDone[5]);
    }

    /// <summary>
    /// Two TwoLevelsWitoutFail increments followed by CheckResults clear Ball4's overlay, so a
    /// click equips skin 4. The count of 2 is saved under SC_TwoLevelsWitoutFail, and challenge 3
    /// counts as done after Restart.
    /// </summary>
    [Fact]
    public void SkinAchievementsCountAndUnlockSkins()
    {
        Start(GameType.GAME_NEW_SKIN_CONDITIONS);
        Run("click UI ShopClicked", "click Ball4 Clicked");
        Assert.Equal("Pass 2 levels in a row", Find<Text>("Type").text);
        Assert.Equal("0 / 2", Find<Text>("Score").text);
        Run("click PopUp Close", "click SkinAchievementManager IncreaseValue TwoLevelsWitoutFail",
            "click SkinAchievementManager IncreaseValue TwoLevelsWitoutFail", "click SkinAchievementManager CheckResults");
        Assert.False(Find<ShopButton>("Ball4").overlay.gameObject.activeSelf);
        Run("click Ball4 Clicked");
        Assert.Equal(4, SkinManager.Instance.currentSkin);
        Restart(GameType.GAME_NEW_SKIN_CONDITIONS);
        Assert.Equal(2, PlayerPrefs.GetInt("SC_TwoLevelsWitoutFail"));
        Assert.True(Challenges.isChallengeDone(3));
    }

    /// <summary>
    /// ShowRevive 6 starts a six-second countdown: after 3 seconds the fill is about half, and
    /// after 3.1 more, 6.1 in all, the block is gone.
    /// </summary>
    [Fact]
    public void ReviveCountsDownAndRevivesByVideoOrCoin()
    {
        Start();
        Run("click UI ShowRevive 6", "wait 3");
        Assert.Equal(0.5f, UI.Instance.filledImage.fillAmount, 1);
        Run("wait 3.1");
        Assert.False(Shown("ReviveBlock"));
        Run("click UI ShowRevive 6", "click UI Revive");
        Assert.False(Shown("ReviveBlock"));
        Assert.True(mc.Instance.isGameStarted);

        // EngineHost.Reset clears the first run before the coin variant, where 3 coins pay for one
        // revive and leave 2.
        EngineHost.Reset();
        PlayerPrefs.SetInt("currency", 3);
        Start(GameType.GAME_REVIVE_MONEY);
        Run("click UI ShowRevive 6");
        Assert.True(Shown("ReviveBlockCoins"));
        Run("click UI ReviveCoins");
        Assert.Equal(2, mc.Instance.currency);
        Assert.True(mc.Instance.isGameStarted);
    }

    /// <summary>
    /// The wheel is shown one second after the confetti starts.
    /// </summary>
    [Fact]
    public void WheelLandsOnASectorAndCreditsItsPrize()
    {
        Start();
        Run("click UI WheelofFortune");
        Assert.True(mc.Instance.confetti.isPlaying);
        Run("wait 1");
        Assert.True(Shown("SpinWheel"));
        Run("click UI Spin", "wait 4.2");
        // The rotation is read in 45-degree sectors; taking away 16 sectors removes 720 degrees,
        // two whole turns, to index the eight prizes.
        int sector = Mathf.RoundToInt(UI.Instance.spinWheelRounded.transform.localRotation.eulerAngles.z / 45f) - 16;
        int prize = new[] { 500, 100, 50, 200, 300, 100, 75, 50 }[sector];
        Assert.Equal("+" + prize, Find<Text>("Prize").text);
        Assert.Equal(prize, mc.Instance.currency);
        // The prize is credited at once, and an interstitial follows within 1.5 seconds; two
        // frames later the wheel closes with the prize saved.
        Assert.Contains("ShowInterstitial", Output("wait 1.5"));
        Run("frames 2");
        Assert.False(Shown("SpinWheel"));
        Assert.Equal(prize, PlayerPrefs.GetInt("currency"));
    }

    /// <summary>
    /// Five coins worth 50 in all leave the label at 50, credit the balance exactly once and finish
    /// the collector within one second.
    /// </summary>
    [Fact]
    public void CoinsFlyToTheCounterAndCreditOnce()
    {
        Start(GameType.GAME_COINS);
        Run("click UI ActivateCoinsCollector 5 50", "wait 1");
        Assert.Equal("50", UI.Instance.coinsIncrementText.text);
        Assert.Equal(50, mc.Instance.currency);
        Assert.True(UI.Instance.IsCollectingFinished());
    }

    /// <summary>
    /// Platform 8 is expected to give a progress fill of 0.8, a red of 0.8 in psGrow's start
    /// colour, and an enabled blimAnimator.
    /// </summary>
    [Fact]
    public void LevelProgressFillsTheBar()
    {
        Start();
        mc.Instance.currentPlatformId = 8;
        Run("frames 1");
        Assert.Equal(0.8f, mc.Instance.progression.fillAmount, 4);
        Assert.Equal(0.8f, UI.Instance.psGrow.main.startColor.r, 4);
        Assert.True(UI.Instance.blimAnimator.enabled);
    }

    /// <summary>
    /// The setup action marks a reward level before the scene starts. The balance then reads "0"
    /// despite the 30 saved coins, and the overlay starts narrower than 3000 and is gone after 20
    /// frames.
    /// </summary>
    [Fact]
    public void RewardLevelShrinksTheOverlayAndCountsFromZero()
    {
        PlayerPrefs.SetInt("currency", 30);
        Start(GameType.GAME_T_ROAD_COINS, () => Base.Instance.isRewardLevel = true);
        Assert.True(UI.Instance.transitionOverlayRect.sizeDelta.x < 3000f);
        Assert.Equal("0", Balance);
        Assert.Equal(690f, Find<RectTransform>("CurrencyBlock").anchoredPosition.y);
        Run("frames 20");
        Assert.False(Shown("TransitionOverlay"));
    }

    /// <summary>
    /// Key T plays the road. At level 10 the road ends at 41 and the pointer at 230, the gift
    /// animator gets OPN, and the overlay grows to 3000. At level 6 the pointer stops at -340.
    /// </summary>
    [Fact]
    public void TrophyRoadStepsToTheGiftAndCoversTheScreen()
    {
        PlayerPrefs.SetInt("currentLevel", 10);
        Start(GameType.GAME_T_ROAD_COINS);
        Run("key T", "wait 3");
        TrophiesRoadManager road = TrophiesRoadManager.instance;
        Assert.Equal(41f, road.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(230f, road.pointerTransform.anchoredPosition.x);
        Assert.Equal("OPN", road.giftAnimator.trigger);
        Assert.Equal(3000f, road.transitionOverlayRect.sizeDelta.x);
        Assert.True(road.isPresentationFinished);
        PlayerPrefs.SetInt("currentLevel", 6);
        Restart(GameType.GAME_T_ROAD_COINS);
        Run("key T", "wait 3");
        Assert.Equal(-340f, TrophiesRoadManager.instance.pointerTransform.anchoredPosition.x);
        Assert.True(TrophiesRoadManager.instance.isPresentationFinished);
    }

    /// <summary>
    /// At level 20, stage 19 shows as passed, stage 20 is current at full colour and stage 21 is
    /// dimmed to 0.5. Labels are one-based, so child 20 reads "21".
    /// </summary>
    [Fact]
    public void ChallengeMapDropsTheBallAndATapStartsTheLevel()
    {
        PlayerPrefs.SetInt("currentLevel", 20);
        Start();
        Run("click UI OpenChallengeMap", "frames 1");
        SpriteRenderer[] stages = GameObject.Find("Loop").GetComponentsInChildren<SpriteRenderer>().Where(r => r.name == "Stage").ToArray();
        Assert.Equal("passed19", stages[19].sprite.name);
        Assert.Equal("stage", stages[20].sprite.name);
        Assert.Equal(1f, stages[20].color.r);
        Assert.Equal(0.5f, stages[21].color.r);
        Assert.Equal("21", Find<Transform>("StageNumbers").GetChild(20).GetChild(0).GetComponent<Text>().text);
        // The ball drops to -70, 3.5 units per level, with the camera 1 unit above it. The tap
        // loads Game with the saved level unchanged, and the map is then no longer available.
        Run("wait 3");
        Assert.Equal(-70f, Find<Transform>("Ball").localPosition.y);
        Assert.Equal(-69f, Camera.main.transform.position.y, 1);
        Assert.Equal(1.04f, Find<Transform>("StageNumbers").GetChild(20).localScale.x, 4);
        Assert.True(Shown("TapBar"));
        Run("tap");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(20, PlayerPrefs.GetInt("currentLevel"));
        Assert.False(ChallengeMapManager.IsMapShowingAvailable());
    }

    /// <summary>
    /// Key C hides the canvas during capture, and the canvas is back within ten frames.
    /// </summary>
    [Fact]
    public void ScreenshotsAreWrittenWithTheUIHidden()
    {
        Start();
        Run("key C");
        Assert.False(Shown("Canvas"));
        Run("frames 10");
        Assert.True(Shown("Canvas"));
        Restart();
        Run("key C", "frames 10");
        // Each file that Data gives for the three device names is expected to start with the same
        // four header bytes.
        foreach (string name in new[] { "iPhonePlus_2", "iPadPro_2", "iPhoneX_2" })
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Data(name + ".png")).Take(4));
    }

    /// <summary>
    /// TextureChanger is expected to put its texturte field into its material's _Texture slot.
    /// </summary>
    [Fact]
    public void TextureChangerSetsItsTexture()
    {
        Start();
        TextureChanger changer = Find<TextureChanger>("TextureChanger");
        Assert.Same(changer.texturte, changer.mat.GetTexture("_Texture"));
    }

    /// <summary>
    /// Here the TapticManager calls return without error, and IsSupport reports false.
    /// </summary>
    [Fact]
    public void HapticsDoNothingHere()
    {
        TapticManager.Notification(NotificationFeedback.Success);
        TapticManager.Impact(ImpactFeedback.Heavy);
        TapticManager.Selection();
        Assert.False(TapticManager.IsSupport());
    }
}
