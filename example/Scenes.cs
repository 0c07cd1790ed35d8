// The host's two scenes, built in code as the engine's scene loader would build them from its scene
// files (not written here): scene 0 "Game" with every script of src/ but the map's, and scene 1 "Map".
// Art is blank placeholders: sprites, textures and materials that carry a name and nothing else.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder makes a fresh set of objects whenever it runs. It wires their fields the way a
/// scene file would, using the helpers below.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// gameType is set once by Register and copied into mc.gameId each time the Game scene is
    /// built.
    /// </summary>
    static GameType gameType;

    public static void Register(GameType type)
    {
        gameType = type;
        // Only the two builder delegates are handed over here; neither BuildGame nor BuildMap is
        // called in this method.
        EngineHost.AddScene("Game", BuildGame);
        EngineHost.AddScene("Map", BuildMap);
    }

    /// <summary>
    /// A null parent leaves the object at the root. The position is set after parenting, so x and y
    /// are local to the parent. SetActive comes last, so an object made inactive still gets its
    /// parent and place.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true, float x = 0f, float y = 0f)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0f);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, Transform parent, bool active = true, float x = 0f, float y = 0f) where T : Component
    {
        // Add returns the new component rather than the object, so callers reach the object
        // through its gameObject or transform.
        return Make(name, parent, active, x, y).AddComponent<T>();
    }

    /// <summary>Sets a serialized field, private ones too, as the scene loader does.</summary>
    static void Set(object target, string field, object value)
    {
        // Set finds only fields of the runtime type: its own fields and public inherited ones, but
        // not a private field of a base class. An unknown name makes GetField return null, and
        // SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Sprite Art(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Children makes a parent with the given activity and one active empty child per name, in
    /// order, at the local origin. The caller moves the parent afterwards if it needs another
    /// place.
    /// </summary>
    static Transform Children(string name, Transform parent, bool active, params string[] names)
    {
        Transform t = Make(name, parent, active).transform;
        foreach (string child in names) Make(child, t);
        return t;
    }

    static void BuildGame()
    {
        Camera camera = Add<Camera>("Main Camera", null);
        // The tag lets Camera.main find this camera, since it looks for an active object tagged
        // MainCamera that has a Camera.
        camera.gameObject.tag = "MainCamera";
        Transform canvas = Add<Canvas>("Canvas", null).transform;

        mc game = Add<mc>("mc", null);
        game.gameId = gameType;
        // The progress bar sits near the top of the canvas at y 900, and the win menu below it
        // starts hidden.
        game.progression = Add<Image>("ProgressBar", canvas, true, 0f, 900f);
        game.winMenu = Make("WinMenu", canvas, false);
        game.confetti = Add<ParticleSystem>("Confetti", game.transform);

        Base level = Add<Base>("Base", null);
        // Eleven platforms are placed 4 units apart going down: Platform0 at y 0, Platform5 at
        // -20, Platform10 at -40.
        level.platforms = Enumerable.Range(0, 11).Select(i => Make("Platform" + i, level.transform, true, 0f, -4f * i)).ToList();

        SkinManager skins = Add<SkinManager>("SkinManager", null);
        skins.skins = Enumerable.Range(0, 12).Select(i => Make("Skin" + i, skins.transform)).ToList();
        skins.platformMat = new Material { name = "Platform" };
        skins.columnMat = new Material { name = "Column" };
        // The column textures carry the ids 12 and 13 of the two non-zero platform and column
        // skins that the shops below offer.
        skins.textures = new List<Texture> { new Texture { name = "Column12" }, new Texture { name = "Column13" } };

        colorSchemen spots = Add<colorSchemen>("colorSchemen", null);
        // There is one spot per platform skin id, in the order 0, 12, 13. colorSchemen.SwitchSpot
        // maps id 0 to index 0 and ids 12 and 13 to 12 - 11 = 1 and 13 - 11 = 2, so this order has
        // to match.
        spots.spots = new[] { 0, 12, 13 }.Select(id => Make("Spot" + id, spots.transform)).ToList();

        ChallengeManager challenges = Add<ChallengeManager>("ChallengeManager", null);
        string[] descriptions = { "TASK_LEVEL", "TASK_SCORE", "TASK_GAMES", "TASK_DAYS", "TASK_SKINS" };
        int[] targets = { 3, 50, 5, 2, 3 };
        // Nineteen tasks are made. Type and description cycle with i % 5, and the category is i /
        // 7: 0 for tasks 0-6, 1 for 7-13, 2 for 14-18. The target grows with each round of five:
        // task 7 is type 2 with target 5 × 2 = 10, and task 18 is type 3 with target 2 × 4 = 8.
        challenges.tasks = Enumerable.Range(0, 19).Select(i => new ChallengeTask
        {
            challengeType = (ChallengeManager.ChallengeType)(i % 5),
            challengeCategory = (ChallengeManager.ChallengeCategory)(i / 7),
            value = targets[i % 5] * (1 + i / 5),
            reward = 100,
            description = descriptions[i % 5]
        }).ToList();

        Add<SkinAchievementManager>("SkinAchievementManager", null);

        ScreenShotMaker shots = Add<ScreenShotMaker>("ScreenShotMaker", null);
        // These fields are set by name through Set, so each string here must match a field that
        // ScreenShotMaker itself declares.
        Set(shots, "camera", camera);
        Set(shots, "canvas", canvas.GetComponent<Canvas>());
        Set(shots, "iPhonePlus", new RenderTexture(1242, 2208, 24));
        Set(shots, "iPadPro", new RenderTexture(2048, 2732, 24));
        Set(shots, "iPhoneX", new RenderTexture(1125, 2436, 24));

        TextureChanger changer = Add<TextureChanger>("TextureChanger", null);
        // The field name is spelled exactly as TextureChanger declares it.
        changer.texturte = new Texture { name = "Pattern" };
        changer.mat = new Material { name = "Pattern" };

        UIScaler scaler = Add<UIScaler>("UIScaler", canvas);
        Set(scaler, "uiMargins", Make("Margins", canvas).transform);

        BuildMenu(canvas);
    }

    static void BuildMenu(Transform canvas)
    {
        // The UI object is a root of its own, outside the canvas, and its two audio sources are
        // its children.
        UI ui = Add<UI>("UI", null);
        ui.click = Add<AudioSource>("Click", ui.transform);
        ui.prizeSound = Add<AudioSource>("PrizeSound", ui.transform);
        ui.defaultColor = new Color(1f, 1f, 1f);
        ui.colorStart = new Color(0f, 1f, 0f);
        ui.colorEnd = new Color(1f, 0f, 0f);

        Transform menu = Make("MainMenu", canvas).transform;
        ui.MM = menu.gameObject;
        // Play is stored in no field, so it can only be reached by name.
        Make("Play", menu, true, 0f, -300f);
        ui.settingsButton = Make("Settings", menu, true, -400f, 850f);
        ui.shopButton = Make("Shop", menu, true, -400f, -700f);
        ui.noadsButton = Make("NoAds", menu, true, 0f, -700f);
        ui.challengeButton = Make("Challenges", menu, true, 400f, -700f);
        // The four settings entries start hidden at x -400, stepping down 150 from 700 to 250
        // below the Settings button at 850.
        ui.soundButton = Make("Sound", menu, false, -400f, 700f);
        ui.restoreButton = Make("Restore", menu, false, -400f, 550f);
        ui.gcButton = Make("Leaderboard", menu, false, -400f, 400f);
        ui.gdprButton = Make("GDPR", menu, false, -400f, 250f);
        ui.reviveBuyButton = Make("ReviveBuy", menu, false, 0f, -850f);
        // Notify is a child of the Challenges button and New is a hidden child of Shop, so each
        // moves and hides with its button. FilledShop is the image whose fill mc.UpdateParameters
        // sets.
        ui.notify = Make("Notify", ui.challengeButton.transform);
        ui.newButton = Make("New", ui.shopButton.transform, false);
        ui.filledShop = Add<Image>("FilledShop", ui.shopButton.transform);
        ui.skinsComingSoon = Add<Animator>("ComingSoon", menu);
        // Three labels are made, each a Text with a LocalizedText on the same object. Only
        // MENU_BEST gets a value, "42", and only MENU_SHOP is capitalized.
        LocalizedText(menu, "LocalizedText", "MENU_PLAY", "", false, -200f);
        LocalizedText(menu, "LocalizedTextValue", "MENU_BEST", "42", false, 600f);
        LocalizedText(menu, "LocalizedTextCapitals", "MENU_SHOP", "", true, -600f);

        ui.shopPlayButton = Make("ShopPlay", canvas, false, 0f, -850f);
        ui.shopCloseButton = Make("ShopClose", canvas, false, 400f, 850f);
        // PointStart and PointEnd flank the progress bar, at x -300 and 300 and at its height of
        // 900.
        ui.pointStart = Make("PointStart", canvas, true, -300f, 900f).transform;
        ui.pointEnd = Make("PointEnd", canvas, true, 300f, 900f).transform;
        ui.psGrow = Add<ParticleSystem>("Grow", canvas);
        ui.blimAnimator = Add<Animator>("Blim", canvas);
        // Blim starts disabled, so the screen command prints it as "animator disabled".
        ui.blimAnimator.enabled = false;

        // The block's children end up in the order Background, Icon, then the Value text added
        // afterwards. The block is moved after creation because Children leaves it at the origin.
        ui.currencyBlock = Children("CurrencyBlock", canvas, false, "Background", "Icon").gameObject;
        ui.currencyBlock.transform.localPosition = new Vector3(300f, 850f, 0f);
        Add<Text>("Value", ui.currencyBlock.transform);

        BuildShop(ui, canvas);
        BuildScrollingShop(ui, canvas);

        ui.ChallengesUI = Make("ChallengesUI", canvas, false);
        // All three popups share PopUp's layout; for IAPPopup only the object is kept.
        ui.popUp = PopUp("PopUp", canvas);
        ui.popUpChallenges = PopUp("PopUpChallenges", canvas);
        ui.IAPPopup = PopUp("IAPPopup", canvas).gameObject;
        // The Coins text joins the revive popup after Background, Title, Buy and Close.
        ui.reviveIapPopUp = Children("ReviveIapPopUp", canvas, false, "Background", "Title", "Buy", "Close").gameObject;
        Add<Text>("Coins", ui.reviveIapPopUp.transform);

        // The wheel starts hidden, so none of its children print while it is inactive.
        // PrizeBackground and Prize also start inactive themselves, unlike SpinButton and Wheel.
        ui.SpinWheel = Make("SpinWheel", canvas, false);
        ui.fortuneSpinButtonRounded = Make("SpinButton", ui.SpinWheel.transform, true, 0f, -500f);
        ui.spinWheelRounded = Make("Wheel", ui.SpinWheel.transform);
        ui.prizeBGRounded = Make("PrizeBackground", ui.SpinWheel.transform, false);
        ui.prizeMoneyTextRounded = Add<Text>("Prize", ui.SpinWheel.transform, false);

        ui.reviveBlock = Make("ReviveBlock", canvas, false);
        ui.filledImage = Add<Image>("Countdown", ui.reviveBlock.transform);
        ui.reviveText = Make("ReviveText", ui.reviveBlock.transform);
        ui.reviveBlockCoins = Make("ReviveBlockCoins", canvas, false);
        ui.buyCoinsButton = Make("BuyCoins", canvas, false);

        // Of BlockingOverlay, CoinPanel and TransitionOverlay, only BlockingOverlay starts active.
        ui.blockingOverlay = Make("BlockingOverlay", canvas);
        ui.coinPanel = Make("CoinPanel", canvas, false);
        ui.coinSource = (RectTransform)Make("CoinSource", ui.coinPanel.transform, true, 0f, -200f).transform;
        Add<Image>("Coin", ui.coinSource, false);
        // MainCoin sits at (300, 850), the CurrencyBlock's place, with CoinsIncrement 80 to its
        // right.
        ui.mainCoinRect = (RectTransform)Make("MainCoin", ui.coinPanel.transform, true, 300f, 850f).transform;
        ui.coinsIncrementText = Add<Text>("CoinsIncrement", ui.coinPanel.transform, true, 380f, 850f);
        ui.sparksVfx = Add<ParticleSystem>("Sparks", ui.coinPanel.transform);
        // The same RectTransform is given to TrophiesRoadManager below, so both fields hold one
        // object.
        ui.transitionOverlayRect = (RectTransform)Make("TransitionOverlay", canvas, false).transform;

        TrophiesRoadManager road = Add<TrophiesRoadManager>("TrophiesRoadManager", canvas, true, 41f, -490f);
        road.pointerImage = Add<Image>("Pointer", road.transform);
        road.pointerTransform = (RectTransform)road.pointerImage.transform;
        // The pointer's Animator shares the object with its Image and starts disabled.
        road.pointerAnimator = road.pointerImage.gameObject.AddComponent<Animator>();
        road.pointerAnimator.enabled = false;
        road.giftAnimator = Add<Animator>("Gift", road.transform, true, 300f, 0f);
        road.transitionOverlayRect = ui.transitionOverlayRect;
    }

    static void LocalizedText(Transform parent, string name, string id, string value, bool capitalized, float y)
    {
        LocalizedText label = Add<Text>(name, parent, true, 0f, y).gameObject.AddComponent<LocalizedText>();
        // The field names here must match the fields LocalizedText declares, since Set looks them
        // up by name.
        Set(label, "textID", id);
        Set(label, "XXX", value);
        Set(label, "capitalized", capitalized);
    }

    static popUp PopUp(string name, Transform canvas)
    {
        // Each popup starts hidden, with the type and score texts above the centre, a sprite at
        // the centre and twenty named sprites, skin0 to skin19.
        popUp popup = Add<popUp>(name, canvas, false);
        popup.type = Add<Text>("Type", popup.transform, true, 0f, 300f);
        popup.score = Add<Text>("Score", popup.transform, true, 0f, 150f);
        popup.sprite = Add<Image>("Sprite", popup.transform);
        popup.sprites = Enumerable.Range(0, 20).Select(i => Art("skin" + i)).ToList();
        // Ok, Back and BuyButton start hidden. BuyButton's children end up in the order
        // Background, Coin, Price, Lock.
        popup.Ok = Make("Ok", popup.transform, false, 0f, -300f);
        popup.Back = Make("Back", popup.transform, false, 400f, 500f);
        popup.BuyButton = Children("BuyButton", popup.transform, false, "Background", "Coin").gameObject;
        popup.BuyButton.transform.localPosition = new Vector3(0f, -450f, 0f);
        Add<Text>("Price", popup.BuyButton.transform);
        Make("Lock", popup.BuyButton.transform);
        return popup;
    }

    static ShopButton ShopItem(string name, Transform parent, int id, float x, float y)
    {
        // Each item's children end up in the order Icon, Overlay, Frame, Shine, a hidden Progress
        // image, and a hidden Price holding a Value text.
        ShopButton button = Children(name, parent, true, "Icon").gameObject.AddComponent<ShopButton>();
        button.transform.localPosition = new Vector3(x, y, 0f);
        button.iD = id;
        // The price grows with the id: id 0 costs 0, id 5 costs 250, id 13 costs 650.
        button.price = 50 * id;
        button.overlay = Add<Image>("Overlay", button.transform);
        Make("Frame", button.transform);
        Make("Shine", button.transform);
        Add<Image>("Progress", button.transform, false);
        Add<Text>("Value", Make("Price", button.transform, false).transform);
        return button;
    }

    static void BuildShop(UI ui, Transform canvas)
    {
        ui.ShopUINew = Make("ShopUINew", canvas, false);
        SkinChoose choose = Add<SkinChoose>("SkinChoose", ui.ShopUINew.transform);
        GameObject selection = Make("SelectBg", choose.transform);
        choose.ballsTransform = Make("BallsTab", choose.transform, true, -300f, 700f).transform;
        choose.platformsTransform = Make("PlatformsTab", choose.transform, true, 0f, 700f).transform;
        choose.branchesTransform = Make("BranchesTab", choose.transform, true, 300f, 700f).transform;
        choose.selector = Make("Selector", choose.transform).transform;
        choose.menuBalls = Make("MenuBalls", choose.transform);
        // Only the balls menu starts shown; the platforms and branches menus start hidden.
        choose.menuPlatforms = Make("MenuPlatforms", choose.transform, false);
        choose.menuBranches = Make("MenuBranches", choose.transform, false);
        // Twelve balls are laid out in a grid of four columns 200 apart and rows 250 apart. Ball5
        // goes to (-100, 150) and Ball11 to (300, -100). All of them share one selection
        // background.
        for (int i = 0; i < 12; i++)
            ShopItem("Ball" + i, choose.menuBalls.transform, i, -300f + 200f * (i % 4), 400f - 250f * (i / 4)).selectBg = selection;
        // The splash and column ids 0, 12 and 13 match the spots and column textures made in
        // BuildGame. Item i lands at x = -300 + 300i, y = 400.
        int[] ids = { 0, 12, 13 };
        for (int i = 0; i < 3; i++)
        {
            ShopButton splash = ShopItem("Splash" + ids[i], choose.menuPlatforms.transform, ids[i], -300f + 300f * i, 400f);
            splash.isPlatform = true;
            splash.selectBg = selection;
            ShopButton column = ShopItem("Column" + ids[i], choose.menuBranches.transform, ids[i], -300f + 300f * i, 400f);
            column.isColumn = true;
            column.selectBg = selection;
        }
    }

    static void BuildScrollingShop(UI ui, Transform canvas)
    {
        ui.skinShopTab = Children("SkinShopTab", canvas, false, "Label", "Dim").gameObject;
        ui.splashShopTab = Children("SplashShopTab", canvas, false, "Label", "Dim").gameObject;
        // Each panel object goes into two UI fields, so both fields hold the same object.
        ui.ShopUIScrollable = ui.scrollingSkinShop = Panel("ScrollSkins", canvas, SideScrollPanel.SkinType.Skin, "ScrollBall", Enumerable.Range(0, 12).ToArray());
        ui.ShopUIScrollableSplashes = ui.scrollingSplashShop = Panel("ScrollSplashes", canvas, SideScrollPanel.SkinType.Splash, "ScrollSplash", 0, 12, 13);
    }

    static GameObject Panel(string name, Transform canvas, SideScrollPanel.SkinType type, string buttonName, params int[] ids)
    {
        // Panels start hidden. Apply shows and Close is hidden at the same spot, and only Buy
        // carries a Button component.
        SideScrollPanel panel = Add<SideScrollPanel>(name, canvas, false);
        panel.skinType = type;
        panel.nativeContainer = Make("NativeContainer", panel.transform).transform;
        panel.scrollableContainer = (RectTransform)Make("Container", panel.transform).transform;
        panel.applyButton = Make("Apply", panel.transform, true, 0f, -600f);
        panel.closeButton = Make("Close", panel.transform, false, 0f, -600f);
        panel.buyButton = Add<Button>("Buy", panel.transform, true, 0f, -450f);
        panel.selectionTransform = (RectTransform)Make("Selection", panel.transform).transform;
        panel.descriptionTransform = Make("Description", panel.transform, false, 0f, 300f).transform;
        // The description holds Stats (Background, Bar, Value), a Background and a Text, in that
        // order.
        Transform stats = Children("Stats", panel.descriptionTransform, true, "Background", "Bar");
        Add<Text>("Value", stats);
        Make("Background", panel.descriptionTransform);
        Add<Text>("Text", panel.descriptionTransform);
        foreach (int id in ids)
        {
            // All items start at the container's origin. isPlatform is true only in the splash
            // panel, and every item's selection background is the panel's Selection.
            ShopButton button = ShopItem(buttonName + id, panel.nativeContainer, id, 0f, 0f);
            button.isPlatform = type == SideScrollPanel.SkinType.Splash;
            button.selectBg = panel.selectionTransform.gameObject;
        }
        return panel.gameObject;
    }

    static void BuildMap()
    {
        ChallengeMapManager map = Add<ChallengeMapManager>("ChallengeMapManager", null);
        Transform ball = Make("Ball", map.transform, true, 0f, 3f).transform;
        // The camera object carries CMapCameraController first, then a Camera. It sits at z -10
        // and is tagged so Camera.main finds it.
        CMapCameraController follow = Add<CMapCameraController>("Main Camera", null);
        follow.transform.localPosition = new Vector3(0f, 0f, -10f);
        follow.gameObject.tag = "MainCamera";
        follow.gameObject.AddComponent<Camera>();
        follow.ballTransform = ball;

        Transform canvas = Add<Canvas>("Canvas", null).transform;
        // Prefabs is an inactive root, so the loop and stage number templates under it stay hidden
        // and out of the screen output. The first loop under the map does show.
        Transform prefabs = Make("Prefabs", null, false).transform;
        map.firstLoopContainer = Loop("Loop", map.transform);
        map.loopPrefab = Loop("LoopPrefab", prefabs).gameObject;
        map.stageNumberPrefab = Make("StageNumber", prefabs);
        Add<Text>("Number", map.stageNumberPrefab.transform);
        map.ballTransform = ball;
        map.ballAnimator = ball.gameObject.AddComponent<Animator>();
        // The ball's animator starts disabled and its splash starts hidden.
        map.ballAnimator.enabled = false;
        map.splash = Make("Splash", ball, false);
        map.stageNumbersContainer = (RectTransform)Make("StageNumbers", canvas).transform;
        map.stageOutline = Make("Outline", map.transform);
        Add<SpriteRenderer>("Ring", map.stageOutline.transform);
        // Stage numbers are placed 1.5 to the right of their stage.
        map.stageNumberOffset = new Vector2(1.5f, 0f);
        map.tapBar = Make("TapBar", canvas, false, 0f, -800f);
        // Thirty passed-stage sprites are made, one for each stage of a loop.
        map.passedStageSprites = Enumerable.Range(0, 30).Select(i => Art("passed" + i)).ToArray();
    }

    /// <summary>
    /// A loop of 30 stages, 3.5 apart going down: six groups of a cloud and five stages, with the
    /// click zone at child 4.
    /// </summary>
    static Transform Loop(string name, Transform parent)
    {
        Transform loop = Make(name, parent).transform;
        for (int group = 0; group < 6; group++)
        {
            // ClickZone is made just before Group4, so the loop's children run Group0 to Group3,
            // ClickZone, Group4, Group5.
            if (group == 4) Make("ClickZone", loop);
            Transform stages = Make("Group" + group, loop).transform;
            // The cloud takes the height of its group's third stage, so group 1's cloud is at -3.5
            // × 7 = -24.5. Groups sit at the loop's origin, so these heights are also heights
            // within the loop.
            Add<Animator>("Cloud", stages, true, 0f, -3.5f * (5 * group + 2));
            for (int k = 0; k < 5; k++)
            {
                // Stage k of group g sits at -3.5 × (5g + k). The first stage is at 0 and the
                // last, group 5 stage 4, is at -3.5 × 29 = -101.5.
                SpriteRenderer stage = Add<SpriteRenderer>("Stage", stages, true, 0f, -3.5f * (5 * group + k));
                stage.sprite = Art("stage");
                // Every stage carries a flag whose animator starts disabled and a hidden confetti
                // object.
                Add<SpriteRenderer>("Flag", stage.transform).gameObject.AddComponent<Animator>().enabled = false;
                Make("Confetti", stage.transform, false);
            }
        }
        return loop;
    }
}
