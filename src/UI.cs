/*
 * Runs the menus and HUD of the game scene. Awake and Start set up the overlays, the sound volume,
 * the panels for the current mc.Instance.gameId, a daily-visit challenge check stored in
 * PlayerPrefs, and a pool of coin images. Update and LateUpdate then read shared state from
 * mc.Instance and Base.Instance on every frame. Most public methods are button handlers that
 * toggle GameObjects and play the click sound. Longer flows run as coroutines: a single tracked
 * revive countdown, the fortune wheel, which reloads the scene when it ends, and a coin-collection
 * effect whose end sets a flag that IsCollectingFinished reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI : BaseSceneManager<UI>
{
    public GameObject soundButton, restoreButton, gcButton, noadsButton, shopButton, shopPlayButton, shopCloseButton, settingsButton, challengeButton, gdprButton;

    public GameObject reviveBuyButton, reviveCrystals, reviveText;

    public GameObject ShopUI, ShopUINew, ShopUIScrollable, ShopUIScrollableSplashes;

    public GameObject ChallengesUI;

    public GameObject notify, IAPPopup, reviveIapPopUp, rewardLabel;

    public Image filledShop;
    public RectTransform topBarTransform;

    public GameObject scrollingSkinShop, scrollingSplashShop;

    public GameObject skinShopTab, splashShopTab;

    public popUp popUp, popUpChallenges;

    public GameObject newButton;

    public Animator skinsComingSoon;

    public GameObject MM, SpinWheel, reviveBlock, reviveBlockCoins, buyCoinsButton, currencyBlock;

    public Image filledImage;

    public Color defaultColor;
    public Color colorStart, colorEnd;

    public Transform pointStart, pointEnd;

    public Animator blimAnimator;

    public ParticleSystem psGrow;

    public AudioSource click;

    public GameObject fortuneSpinButtonRounded;
    public GameObject spinWheelRounded;
    public GameObject prizeBGRounded;
    public Text prizeMoneyTextRounded;
    public AudioSource prizeSound;

    public GameObject pumpkinIcon;
    public GameObject blockingOverlay;
    public ParticleSystem sparksVfx;

    [Space]
    public GameObject coinPanel;
    public RectTransform coinSource;
    public RectTransform mainCoinRect;
    public Text coinsIncrementText;
    public RectTransform transitionOverlayRect;

    /// <summary>
    /// Captured in Start from mainCoinRect. LateUpdate eases the coin back to this scale after each
    /// arrival bumps it up.
    /// </summary>
    private Vector3 mainCoinTargetScale;
    /// <summary>
    /// Set to true by CoinsCollectingCoroutine after the last coin has arrived. Nothing in this
    /// class sets it back to false.
    /// </summary>
    private bool isCollectingFinished = false;
    /// <summary>
    /// Filled with 40 coin rects in Start, but only for GAME_COINS and GAME_T_ROAD_COINS.
    /// CoinsCollectingCoroutine dequeues from it, so coin collection needs one of those game types.
    /// </summary>
    private Queue<RectTransform> coinsRectsPool;

    /// <summary>
    /// Set when more challenges are done than last recorded, and by OpenClaimPopup. Update mirrors
    /// it onto newButton every frame, and OpenShop clears it.
    /// </summary>
    public bool isNewCative;

    /// <summary>
    /// Fraction of challenges done, from 0 to 1. ClaimRewards computes it and Start copies it into
    /// filledShop.
    /// </summary>
    public float fillAmount;

    bool isGdprAvailable;

    /// <summary>
    /// Holds the one revive countdown in progress, so a new countdown can stop the old one before
    /// it starts.
    /// </summary>
    IEnumerator reviveCoroutine;

    void Awake()
    {
        // Players with premium status see neither the revive text nor the no-ads button.
        reviveText.SetActive(!VoodooSauce.IsPremium());
        noadsButton.SetActive(!VoodooSauce.IsPremium());
        VoodooSauce.RequestGdprApplicability((isAvailable) => isGdprAvailable = isAvailable);

        // blockingOverlay is switched off after 0.3 seconds, so input is held back briefly while
        // the scene starts.
        StartCoroutine(ScreenBlockingCoroutine(0.3f));
        // The transition overlay starts at 3000x3000 so it covers the screen until Start decides
        // whether to shrink it or hide it. RewardLevelUnfadeCoroutine shrinks it from this size.
        transitionOverlayRect.gameObject.SetActive(true);
        transitionOverlayRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 3000);
        transitionOverlayRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 3000);
    }

    void Start ()
    {
        // A missing "soundsOn" key counts as sound on. SoundsClicked reads the key the same way.
        bool soundsOn = PlayerPrefs.HasKey("soundsOn") ? PlayerPrefs.GetInt("soundsOn") == 1 : true;
        AudioListener.volume = soundsOn ? 1f : 0f;

        SetCurrencyValue(mc.Instance.currency);

        // The overlay shrinks away only on road game types that are on a reward level. In every
        // other case it is hidden at once.
        if (mc.Instance.gameId == GameType.GAME_T_ROAD || mc.Instance.gameId == GameType.GAME_T_ROAD_COINS)
        {
            if(Base.Instance.isRewardLevel)
            {
                StartCoroutine(RewardLevelUnfadeCoroutine());
            }
            else
            {
                transitionOverlayRect.gameObject.SetActive(false);
            }
        }
        else
        {
            transitionOverlayRect.gameObject.SetActive(false);
        }

        if (mc.Instance.gameId == GameType.GAME_CHALLENGES)
            notify.SetActive(true);
        else notify.SetActive(false);

        if (mc.Instance.gameId == GameType.GAME_REVIVE_MONEY)
        {
            reviveBuyButton.SetActive(true);
        }

        if (mc.Instance.gameId == GameType.GAME_COINS || mc.Instance.gameId == GameType.GAME_T_ROAD_COINS)
        {
            coinPanel.SetActive(true);
            mainCoinTargetScale = mainCoinRect.localScale;

            // On a reward level the currency block moves 160 units down, is shown, and starts at
            // 0.
            if(Base.Instance.isRewardLevel)
            {
                currencyBlock.gameObject.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 160);
                currencyBlock.SetActive(true);
                SetCurrencyValue(0);
            }

            coinsRectsPool = new Queue<RectTransform>();
            // Each coin is a clone of coinSource's first child. It is zeroed under coinSource and
            // then moved to coinPanel. SetParent keeps world position by default, so every coin
            // rests at coinSource's spot while it lives in coinPanel.
            for (int i = 0; i < 40; i++)
            {
                var rect = Instantiate(coinSource.GetChild(0).gameObject, coinSource).GetComponent<RectTransform>();
                rect.anchoredPosition = Vector2.zero;
                rect.SetParent(coinPanel.transform);
                coinsRectsPool.Enqueue(rect);
            }
        }

        if (mc.Instance.gameId == GameType.GAME_ACHIV_SKINS)
        {
            currencyBlock.gameObject.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 160);
        }

        mc.Instance.progression.color = defaultColor;

        System.DateTime timeNow;

        // "DateInitialized" holds the time of the last launch. On the first run it is set to now,
        // which gives a difference of 0 below.
        if (PlayerPrefs.HasKey("DateInitialized"))
            timeNow = System.Convert.ToDateTime(PlayerPrefs.GetString("DateInitialized"));
        else
        {
            timeNow = System.DateTime.Now;
            PlayerPrefs.SetString("DateInitialized", timeNow.ToString());
        }

        System.DateTime time2 = System.DateTime.Now;

        int firstDay = time2.DayOfYear;
        int secondDay = timeNow.DayOfYear;
        // Compares days of the year only; the year is ignored. For example, a last visit on Dec 31
        // (day 365) and today Jan 1 (day 1) give -364, which the next check turns into 1.
        int result = firstDay - secondDay;

        if (result < -300)
            result = 1;

        // Result 0 means the same day, and nothing happens. Result 1 is a consecutive day and
        // earns one CT_Days point. Any other gap calls ChallengePointsEarned with 0 and the true
        // flag.
        if (result == 0)
        {
        }
        else if (result == 1)
        {
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Days, 1);
        }
        else
        {
            BaseGameManager<ChallengeManager>.GetInstance().ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Days, 0, true);
        }

        // Overwritten with the current time, so the next launch compares against this one.
        PlayerPrefs.SetString("DateInitialized", System.DateTime.Now.ToString());

        // ClaimRewards must run first, because it computes the fillAmount used on the next line.
        ClaimRewards();
        filledShop.fillAmount = fillAmount;
        PlayerPrefs.Save();
    }

    public void CheckReviveButtons(int coinsCount)
    {
        // Puts the two revive options at fixed positions, left and right, each time this is
        // called.
        reviveBlock.GetComponent <RectTransform> ().anchoredPosition = new Vector2 (-220, -50);
        reviveBlockCoins.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (220, -50);

        // With no coins, the buy-coins button takes the place of the coin revive option.
        if (coinsCount <= 0)
        {
            buyCoinsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(220, -50);
            buyCoinsButton.SetActive(true);
            reviveBlockCoins.SetActive(false);
        }
        else
        {
            buyCoinsButton.SetActive(false);
            reviveBlockCoins.SetActive(true);
        }
        
        reviveText.SetActive(!VoodooSauce.IsPremium());
        reviveBlock.SetActive(true);

        // Restarts the countdown at 6 seconds and drops any countdown already running.
        if (reviveCoroutine != null) StopCoroutine(reviveCoroutine);
        reviveCoroutine = ReviveCoroutine(6f);
        StartCoroutine(reviveCoroutine);
    }

    public void ClaimRewards()
    {
        int claimedRewards = 0;

        // Counts the challenges reported done, looping over every entry in challengeRewarded.
        for (int i = 0; i < BaseGameManager<ChallengeManager>.GetInstance().challengeRewarded.Count; i++)
            if (BaseGameManager<ChallengeManager>.GetInstance().isChallengeDone(i))
            {
                claimedRewards++;
            }

        // Compares with the count saved last time; GetInt gives 0 for a missing key. A rise means
        // something new was unlocked.
        if (claimedRewards > PlayerPrefs.GetInt("skinUnlockCount"))
        {
            isNewCative = true;
        }

        PlayerPrefs.SetInt("skinUnlockCount", claimedRewards);

        // For example, 3 done out of 12 gives 0.25. With an empty list this is 0/0 in float
        // arithmetic, which gives NaN.
        fillAmount = (float)claimedRewards / (float)BaseGameManager<ChallengeManager>.GetInstance().challengeRewarded.Count;
    }

    public void OpenClaimPopup(int id)
    {
        // The localized task description, with "XXX" replaced by the task's target value.
        string description = BaseGameManager<LocalizationManager>.GetInstance().GetString(BaseGameManager<ChallengeManager>.GetInstance().tasks[id].description).Replace("XXX", BaseGameManager<ChallengeManager>.GetInstance().tasks[id].value.ToString());

        popUp.ShowPopUp(null, BaseGameManager<LocalizationManager>.GetInstance().GetString("SKIN_UNLOCKED"), description, id + 1);

        BaseGameManager<ChallengeManager>.GetInstance().ClaimReward(id);
        isNewCative = true;

        PlayerPrefs.Save();
    }

    void Update ()
    {
        // For example, platform 5 of 11 gives 5 / 10 = 0.5. The 1f factor makes the division run
        // in floats rather than integers.
        float progressionAmount = mc.Instance.currentPlatformId * 1f / (Base.Instance.platforms.Count - 1);

        mc.Instance.progression.fillAmount = progressionAmount;

        var mainModule = psGrow.main;
        mainModule.startColor = Color.Lerp(colorStart, colorEnd, progressionAmount);
       // Moves the particle between two screen points, turned into world space at depth 1. It sits
       // 0.01 further along than the bar.
       psGrow.transform.position = Vector3.Lerp(Camera.main.ScreenToWorldPoint(pointStart.position + new Vector3(0,0,1)), Camera.main.ScreenToWorldPoint(pointEnd.position + new Vector3(0, 0, 1)), progressionAmount + 0.01f);

        newButton.SetActive(isNewCative);

        // Once progress passes 70%, the animator is switched on. Nothing here switches it off
        // again.
        if (progressionAmount > 0.7f)
            blimAnimator.enabled = true;
    }

    private void LateUpdate()
    {
        if (mc.Instance.winMenu.activeInHierarchy)
        {
            // Closes 20% of the remaining gap each frame, so the 1.2x bumps from arriving coins
            // settle back smoothly. This only runs while the win menu is shown.
            mainCoinRect.localScale = Vector3.Lerp(mainCoinRect.localScale, mainCoinTargetScale, 0.2f);
        }
    }

    public void Play()
    {
        mc.Instance.isGameStarted = true;

        VoodooSauce.HideCrossPromo();

        MM.SetActive(false);
    }

    public void SettingsClicked()
    {
        VoodooSauce.HideCrossPromo();
        // The restore button being active is the marker that the settings panel is open, so this
        // branch closes it.
        if (restoreButton.activeInHierarchy)
        {
            noadsButton.SetActive(!VoodooSauce.IsPremium());
            restoreButton.SetActive(false);
            soundButton.SetActive(false);
            shopButton.SetActive(true);
            gcButton.SetActive(false);
            gdprButton.SetActive(false);

            if (mc.Instance.gameId == GameType.GAME_REVIVE_MONEY)
                reviveBuyButton.SetActive(true);
        }
        else
        {
            noadsButton.SetActive(false);
            restoreButton.SetActive(true);
            soundButton.SetActive(true);
            shopButton.SetActive(false);
            gcButton.SetActive(true);
            reviveBuyButton.SetActive(false);
            // The GDPR button appears only if the callback reports that GDPR applies.
            VoodooSauce.RequestGdprApplicability((is_applicable) => {
                if (is_applicable)
                    gdprButton.SetActive(true);
            });
        }

        click.Play();
    }

    public void ShowGDPR()
    {
        VoodooSauce.ShowGDPRSettings();
    }

    public void ShowRevive(float timer)
    {
        if (mc.Instance.gameId == GameType.GAME_REVIVE_MONEY )
        {
            // With zero coins the ad countdown starts, but only if a video is ready. Otherwise
            // nothing shows. With coins the coin revive is offered and no countdown runs.
            if(mc.Instance.currency == 0)
            {   
                if (BaseGameManager<AdsManager>.GetInstance().IsVideoReady())
                {
                    if (reviveCoroutine != null) StopCoroutine(reviveCoroutine);
                    reviveCoroutine = ReviveCoroutine(timer);
                    StartCoroutine(reviveCoroutine);
                }
            }
            else
            {
                 buyCoinsButton.SetActive(false);
                 reviveBlockCoins.SetActive(true);
            }           
        }
        else
        {
            if (BaseGameManager<AdsManager>.GetInstance().IsVideoReady())
            {
                if (reviveCoroutine != null) StopCoroutine(reviveCoroutine);
                reviveCoroutine = ReviveCoroutine(timer);
                StartCoroutine(reviveCoroutine);
            }
        }
    }

    public void Revive()
    {
        click.Play();
        reviveBlock.SetActive(false);
        // The block is hidden before the ad plays. The revive happens only if ReviveSuccessful
        // gets true.
        BaseGameManager<AdsManager>.GetInstance().ShowVideo(ReviveSuccessful);
    }

    public void ReviveCoins()
    {
        click.Play();

        // A coin revive costs exactly one unit of currency.
        mc.Instance.AddMoney(-1);
        reviveBlockCoins.SetActive(false);
        mc.Instance.Revive();
    }

    void ReviveSuccessful(bool success)
    {
        if (success)
        {
            reviveBlock.SetActive(false);
            mc.Instance.Revive();
        }
    }

    public void WheelofFortune()
    {
        StartCoroutine(WofCoroutine());
    }


    public void Spin()
    {
        StartCoroutine(SpinCoroutine());
    }

    IEnumerator WofCoroutine()
    {
        mc.Instance.PlayConfetti();

        yield return new WaitForSeconds(1f);

        SpinWheel.SetActive(true);

        if(mc.Instance.gameId == GameType.GAME_NEW_SKIN_CONDITIONS)
        {
            SkinAchievementManager.instance.IncreaseValue(SkinChallenge.FiveBonusLevels);
            SkinAchievementManager.instance.CheckResults();
        }
    }

    IEnumerator SpinCoroutine()
    {
        fortuneSpinButtonRounded.SetActive(false);

        float time = 0;
        int prize = 100;

        // The integer Random.Range excludes its upper bound, so the sector is 0 to 7.
        int prizeSector = Random.Range(0, 8);

        // The arithmetic is in integers and 360/8 = 45 per sector. Sector 3 gives 19 * 45 = 855
        // degrees: two full turns (720) plus 135 = 3 * 45.
        float angle = (16 + prizeSector) * 360 / 8;

        while (time < 2f)
        {
            time += Time.deltaTime;
            // sin(time/4 * pi) rises from 0 to 1 as time goes from 0 to 2. The wheel eases out and
            // stops at the angle above, which points at the chosen sector.
            spinWheelRounded.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Sin(time / 4f * Mathf.PI) * angle));
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        prizeBGRounded.SetActive(true);
        prizeSound.Play();

        yield return new WaitForSeconds(0.5f);

        prizeMoneyTextRounded.gameObject.SetActive(true);

        // The payout comes from the same prizeSector that set the stop angle, so where the wheel
        // lands and what it pays stay linked.
        if (prizeSector == 0)
            prize = 500;
        else if (prizeSector == 1)
            prize = 100;
        else if (prizeSector == 2)
            prize = 50;
        else if (prizeSector == 3)
            prize = 200;
        else if (prizeSector == 4)
            prize = 300;
        else if (prizeSector == 5)
            prize = 100;
        else if (prizeSector == 6)
            prize = 75;
        else if (prizeSector == 7)
            prize = 50;

        time = 0;

        while (time < 1)
        {
            time += Time.deltaTime;
            // The label counts up from 0 to the prize over one second. The actual money is added
            // only after this.
            prizeMoneyTextRounded.text = "+" + ((int)Mathf.Lerp(0, prize, Mathf.Clamp01(time))).ToString();
            yield return 0;
        }

        mc.Instance.AddMoney(prize);

        yield return new WaitForSeconds(1.5f);

        // The GAME_END_INTERSTITIAL type forces an interstitial; every other type asks for a
        // normal one.
        if(mc.Instance.gameId == GameType.GAME_END_INTERSTITIAL)
            BaseGameManager<AdsManager>.GetInstance().ShowForcedInterstitial();
        else
            BaseGameManager<AdsManager>.GetInstance().ShowInterstitial();

        // Reloading the active scene ends the round after the wheel.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public IEnumerator ReviveCoroutine(float timer)
    {
        reviveBlock.SetActive(true);

        float time = timer;

        // The fill falls from 1 to 0 over timer seconds. The block is then hidden whether or not a
        // revive happened.
        while (time > 0)
        {
            time -= Time.deltaTime;
            filledImage.fillAmount = time / timer;
            yield return 0;
        }

        reviveText.SetActive(!VoodooSauce.IsPremium());
        reviveBlock.SetActive(false);
    }

    public void ShowGC()
    {
        Social.ShowLeaderboardUI();
        click.Play();
    }

    public void BuyNoAds()
    {
        VoodooSauce.HideCrossPromo();
        click.Play();
        IAPPopup.SetActive(true);
    }

    public void BuyRevive()
    {
        click.Play();
        BaseGameManager<AdsManager>.GetInstance().BuyRevives();
    }

    public void RestorePurchases()
    {
        BaseGameManager<AdsManager>.GetInstance().RestorePurchases();
        click.Play();
    }

    public void SoundsClicked()
    {
        // Reads the same default as Start, flips it, saves it and applies it to the global volume.
        bool soundsOn = PlayerPrefs.HasKey("soundsOn") ? PlayerPrefs.GetInt("soundsOn") == 1 : true;
        soundsOn = !soundsOn;
        PlayerPrefs.SetInt("soundsOn", soundsOn ? 1 : 0);
        AudioListener.volume = soundsOn ? 1f : 0f;
        click.Play();
    }

    public void ShopClicked()
    {
        OpenShop();
    }

    public void ChallengesClicked()
    {
        if (mc.Instance.gameId == GameType.GAME_CHALLENGES)
            OpenChallenges();
        else
            skinsComingSoon.Play("Base Layer.comingSoon", 0, 0f);
    }

    public void CloseShop()
    {
        VoodooSauce.ShowCrossPromo();
        ShopUINew.SetActive(false);

        // On reward levels the currency block stays visible after the shop closes.
        if(!Base.Instance.isRewardLevel)
            currencyBlock.SetActive(false);
    }

    public void OpenShop()
    {
        isNewCative = false;

        VoodooSauce.HideCrossPromo();

        currencyBlock.SetActive(true);

        // On GAME_ACHIV_SKINS the main-menu buttons are swapped for the shop's play button and the
        // scrolling skin shop opens. Other types open ShopUINew instead.
        if (mc.Instance.gameId == GameType.GAME_ACHIV_SKINS)
        {
            shopButton.SetActive(false);
            settingsButton.SetActive(false);
            noadsButton.SetActive(false);

            shopPlayButton.SetActive(true);

            skinShopTab.SetActive(true);
            splashShopTab.SetActive(true);

            OpenScrollingShop(true);
        }
        else
            ShopUINew.SetActive(true);
    }

    public void CloseChallenges()
    {
        VoodooSauce.ShowCrossPromo();
        ChallengesUI.SetActive(false);

        mc.Instance.UpdateParameters();
    }

    public void OpenChallenges()
    {
        VoodooSauce.HideCrossPromo();

        ChallengesUI.SetActive(true);
    }

    public void SetCurrencyValue(int value)
    {
        // Expects the value Text to be the third child of currencyBlock.
        currencyBlock.transform.GetChild(2).GetComponent<Text>().text = value.ToString();
    }

    public void ShowRevivePopUp()
    {
        // Expects the currency Text to be the fifth child of the revive purchase popup.
        reviveIapPopUp.transform.GetChild(4).GetComponent<Text>().text = mc.Instance.currency.ToString();
        reviveIapPopUp.SetActive(true);
    }

    public void OpenScrollingShop(bool isSkins)
    {
        if(isSkins)
        {
            // Resets the preview on the panel being hidden before the other panel is shown and
            // refreshed.
            scrollingSplashShop.GetComponent<SideScrollPanel>().ResetSkin();
            scrollingSkinShop.SetActive(true);
            scrollingSplashShop.SetActive(false);

            scrollingSkinShop.GetComponent<SideScrollPanel>().UpdatePanel();
        }
        else
        {
            scrollingSkinShop.GetComponent<SideScrollPanel>().ResetSkin();
            scrollingSkinShop.SetActive(false);
            scrollingSplashShop.SetActive(true);

            scrollingSplashShop.GetComponent<SideScrollPanel>().UpdatePanel();
        }

        // Child 1 of each tab is shown only on the tab that is not selected.
        skinShopTab.transform.GetChild(1).gameObject.SetActive(!isSkins);
        splashShopTab.transform.GetChild(1).gameObject.SetActive(isSkins);
    }

    public void CloseScrollingShop(bool saveSkin)
    {
        // When saving, the selection is applied on whichever scrollable panel is active. Otherwise
        // that panel's preview is reset. After either branch both panels close and the main-menu
        // buttons come back.
        if (saveSkin)
        {
            if(ShopUIScrollable.activeInHierarchy)
                ShopUIScrollable.GetComponent<SideScrollPanel>().ApplySkin();

            if (ShopUIScrollableSplashes.activeInHierarchy)
                ShopUIScrollableSplashes.GetComponent<SideScrollPanel>().ApplySkin();
        }
        else
        {
            if (ShopUIScrollable.activeInHierarchy)
                ShopUIScrollable.GetComponent<SideScrollPanel>().ResetSkin();

            if (ShopUIScrollableSplashes.activeInHierarchy)
                ShopUIScrollableSplashes.GetComponent<SideScrollPanel>().ResetSkin();
        }

        ShopUIScrollable.SetActive(false);
        ShopUIScrollableSplashes.SetActive(false);
        skinShopTab.SetActive(false);
        splashShopTab.SetActive(false);

        shopPlayButton.SetActive(false);
        shopCloseButton.SetActive(false);

        shopButton.SetActive(true);
        settingsButton.SetActive(true);
        noadsButton.SetActive(!VoodooSauce.IsPremium());

        currencyBlock.SetActive(false);
    }

    public void OpenChallengeMap()
    {
        // Loads the scene at build index 1.
        SceneManager.LoadScene(1);
    }

    public void PlaySparksVfx(Transform targetObjectTransform)
    {
        sparksVfx.Play();
    }

    /// <summary>
    /// Starts the collection on this component and returns the same enumerator. Callers can poll
    /// IsCollectingFinished to know when it has ended.
    /// </summary>
    public IEnumerator ActivateCoinsCollector(int coinsCount, int totalValue)
    {
        var coroutine = CoinsCollectingCoroutine(coinsCount, totalValue);
        StartCoroutine(coroutine);

        return coroutine;
    }

    private IEnumerator ScreenBlockingCoroutine(float blockTime)
    {
        yield return new WaitForSeconds(blockTime);
        blockingOverlay.SetActive(false);
    }

    private IEnumerator CoinsCollectingCoroutine(int coinsCount, float totalValue)
    {
        sparksVfx.Play();

        float actualValue = 0;
        float coinSpeed = 5;

        for (int i = 0; i < coinsCount; i++)
        {
            // Each coin adds an equal share to the running total. For example, 10 coins and 250
            // give labels 25, 50, …, 250. totalValue is a float, so no share is cut off by integer
            // division.
            actualValue += totalValue / coinsCount;
            // CoinTranslatingCoroutine puts the coin back at the end of the queue at once. The
            // queue therefore always holds 40 entries and cycles through them, with one new coin
            // every 0.05 s.
            StartCoroutine(CoinTranslatingCoroutine(coinsRectsPool.Dequeue(), coinSpeed, Mathf.Round(actualValue)));
            yield return new WaitForSeconds(0.05f);
        }

        // Waits 0.2 s, which is the travel time of one coin at speed 5, so the last coin can land
        // first.
        yield return new WaitForSeconds(1.0f / coinSpeed);
        isCollectingFinished = true;
        sparksVfx.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 140);
        sparksVfx.Play();

        // The currency is added once for the whole total, not coin by coin.
        mc.Instance.AddMoney((int)totalValue);
    }

    private IEnumerator CoinTranslatingCoroutine(RectTransform coinRect, float speed, float newCoinsValue)
    {
        coinRect.gameObject.SetActive(true);
        // Re-queued at once, while the coin is still flying; see CoinsCollectingCoroutine.
        coinsRectsPool.Enqueue(coinRect);

        Vector2 basePoint = coinRect.anchoredPosition;
        float t = 0;

        while (t < 1)
        {
            // At speed 5, t reaches 1 after about 0.2 s. t can go past 1, and Vector2.Lerp clamps
            // it.
            t += speed * Time.deltaTime;
            coinRect.anchoredPosition = Vector2.Lerp(basePoint, mainCoinRect.anchoredPosition, t);
            yield return null;
        }

        coinRect.gameObject.SetActive(false);
        // The start position is restored so the rect can be used again.
        coinRect.anchoredPosition = basePoint;
        
        coinsIncrementText.text = newCoinsValue.ToString();
        // Each arrival enlarges the main coin by 1.2x, and LateUpdate eases it back toward
        // mainCoinTargetScale.
        mainCoinRect.localScale *= 1.2f;
    }

    private IEnumerator RewardLevelUnfadeCoroutine()
    {
        float t = 0;
        float expandSpeed = 3f;

        while(t < 1)
        {
            // At speed 3 the overlay shrinks from 3000 to 0 in about a third of a second, then it
            // is hidden.
            t += expandSpeed * Time.deltaTime;
            transitionOverlayRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(3000, 0, t));
            transitionOverlayRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(3000, 0, t));
            yield return null;
        }

        transitionOverlayRect.gameObject.SetActive(false);
    }

    public bool IsCollectingFinished()
    {
        return isCollectingFinished;
    }
}
