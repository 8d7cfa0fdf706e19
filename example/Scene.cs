// The game's scene, built in code as Unity would load it: the objects that the scripts' fields name, wired
// and set as the scene holds them, with blank placeholder art. The example host and the tests both use it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BravomexAssets.Sources;
using CnControls;
using DalraVo.Crosspromotion;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the built objects and the lists that the host uses to find buttons, input fields and bars
/// by name.
/// </summary>
public class Scene
{
    public GameObject root;
    public GameManager game;
    public PlayerController playerController;
    public Ninja player;
    public SimpleJoystick joystick;
    public Transform canvas;
    public ColorSelector colorSelector;
    public CrossPromotionHandler crossPromotion;
    public CrossPromotionButton crossPromotionButton;
    /// <summary>
    /// Filled by Btn in creation order, which is the order Host.Click searches.
    /// </summary>
    public readonly List<Button> buttons = new List<Button>();
    public readonly List<InputField> inputs = new List<InputField>();
    public readonly List<Image> bars = new List<Image>();

    /// <summary>
    /// One shared white-less placeholder sprite that is used wherever a sprite field must be
    /// non-null.
    /// </summary>
    static readonly Sprite blank = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

    // Builds the scene under an inactive root, then wakes it as a scene load would.
    public static Scene Build(string crossPromotionUrl, string crossPromotionKey = "demo-key")
    {
        Scene s = new Scene();
        s.root = new GameObject("Scene");
        // Components added under an inactive root do not get Awake or OnEnable until the root is
        // activated, so every field is set before any script runs.
        s.root.SetActive(false);
        s.BuildWorld(crossPromotionUrl, crossPromotionKey);
        s.root.SetActive(true);
        return s;
    }

    void BuildWorld(string crossPromotionUrl, string crossPromotionKey)
    {
        // The manager objects are plain GameObjects; only the canvas subtree uses RectTransforms.
        Transform world = Obj("World", root.transform, false).transform;
        game = world.gameObject.AddComponent<GameManager>();
        world.gameObject.AddComponent<AudioSource>();
        PoolManager pools = Obj("PoolManager", world, false).AddComponent<PoolManager>();
        Obj("AIManager", world, false).AddComponent<AIManager>();
        CaptureScreenshot capture = Obj("CaptureScreenshot", world, false).AddComponent<CaptureScreenshot>();
        capture.logo = Blank(64, 32);
        crossPromotion = Obj("CrossPromotionHandler", world, false).AddComponent<CrossPromotionHandler>();
        crossPromotion.config = ScriptableObject.CreateInstance<CrossPromotionConfig>();
        crossPromotion.config.API_KEY = crossPromotionKey;
        crossPromotion.config.API_SECRET = "demo-secret";
        crossPromotion.config.BUILD = 1;
        crossPromotion.serverUrl = crossPromotionUrl;
        game.eventSystem = Obj("EventSystem", world, false).AddComponent<EventSystem>();
        // idleAxesParent sits directly under the root, and Host.Look reports only axes parented
        // there.
        game.idleAxesParent = Obj("idleAxesParent", root.transform, false).transform;
        game.inGameSceneObjects = Obj("inGameObjects", root.transform, false);

        GameObject prefabs = Obj("Prefabs", root.transform, false);
        // The prefab holder stays inactive, so the pool templates never run their own scripts;
        // only their copies do.
        prefabs.SetActive(false);
        // Each pool pairs a name with a cap on instances and an inactive template: 40 fighters,
        // 300 pieces and 400 axes.
        pools.pools.Add(Pool("Ninja", 40, MakeNinja("Ninja", prefabs.transform, false).gameObject));
        pools.pools.Add(Pool("Piece", 300, MakePiece(prefabs.transform)));
        pools.pools.Add(Pool("Axe", 400, MakeAxe(prefabs.transform)));

        game.max_x_position = 50f;
        game.min_x_position = -50f;
        game.max_y_position = 50f;
        game.min_y_position = -50f;
        game.mapRange = 100f;
        game.initialMoveSpeed = 8f;
        game.initialRageCooldown = 5f;
        game.maxLevel = 6;
        // Six targets, one for each of the six levels that maxLevel allows.
        game.levelTargetProgresses = new[] { 3, 5, 8, 12, 16, 20 };
        // Shadow lists use the same hues at 0.6 brightness, index for index with the main lists.
        game.colorList = Colors(5, 1f);
        game.ColorListShadow = Colors(5, 0.6f);
        game.skinColorList = Colors(16, 1f);
        game.skinColorListShadow = Colors(16, 0.6f);

        GameObject playerObject = Obj("Player", root.transform, false);
        // The player root starts inactive, and Host.Look reads activeSelf on it to tell whether a
        // game is running.
        playerObject.SetActive(false);
        player = MakeNinja("Player", null, true, playerObject);
        playerController = playerObject.GetComponent<PlayerController>();
        game.player = player;
        game.playerController = playerController;

        // The canvas comes after the player because its shoot and dash buttons bind the player's
        // methods and set PlayerController fields.
        BuildCanvas();

        Transform holder = Obj("unused", root.transform, true).transform;
        // Runs last so that only fields still null after all wiring get placeholder objects; the
        // skins loop needs skinsParent, which BuildCanvas sets.
        FillEmpty(game, holder);
        FillEmpty(playerController, holder);
        for (int i = 0; i < game.skinsParent.childCount; i++) FillEmpty(game.skinsParent.GetChild(i).GetComponent<SkinController>(), holder);
    }

    void BuildCanvas()
    {
        GameObject canvasObject = Obj("Canvas", root.transform, true);
        canvas = canvasObject.transform;
        game.canvas = (RectTransform)canvas;
        // Gives the canvas a 1920x1080 size.
        game.canvas.sizeDelta = new Vector2(1920f, 1080f);
        game.canvasScaler = canvasObject.AddComponent<CanvasScaler>();

        // Panel stores the new object in GameManager's field through the ref; only the main panel
        // starts visible.
        Transform main = Panel("mainScene", ref game.mainScene, true);
        game.mainSceneInputField = Input("mainName", main);
        // The play and replay buttons call the same method and pass a string that names the panel.
        Btn("play", main, () => game.ClickedPlayButton("main"));
        GameObject character = Obj("character", main, true);
        colorSelector = character.AddComponent<ColorSelector>();
        colorSelector.bodyAnimation = character.AddComponent<SkeletonAnimation>();
        GameObject body = Obj("throwingBody", character.transform, true);
        body.AddComponent<SkeletonGraphic>();
        body.AddComponent<ColorSelectBody>();
        Btn("nextColor", main, colorSelector.getNextColor);
        Btn("prevColor", main, colorSelector.getPrevColor);

        Transform dead = Panel("deadScene", ref game.deadScene, false);
        game.deadSceneInputField = Input("deadName", dead);
        Btn("replay", dead, () => game.ClickedPlayButton("dead"));
        game.lastPlayerScoreText = Txt("lastScore", dead);
        game.lastKillText = Txt("lastKills", dead);
        game.lastSurviveTimeText = Txt("lastSurviveTime", dead);
        game.bestPlayerScoreText = Txt("bestScore", dead);
        game.bestKillText = Txt("bestKills", dead);
        game.bestSurviveTimeText = Txt("bestSurviveTime", dead);
        game.skinBodyAnim = Obj("skinBody", dead, true).AddComponent<SkeletonGraphic>();
        Btn("skins", dead, game.getSkinsScene);
        game.skinsButtonNewIcon = Obj("newSkinsIcon", dead, true);
        Btn("help", dead, () => game.getTutorialScene(false));
        game.socialLeaderboardButton = Btn("leaderboard", dead, game.getLeaderboard).gameObject;
        game.rateButton = Btn("rate", dead, game.rateGame).gameObject;
        // The rate and share buttons start hidden, so Click cannot reach them and Screen does not
        // list them until game code shows them.
        game.rateButton.SetActive(false);
        game.shareGameButton = Btn("share", dead, game.shareGame).gameObject;
        game.shareGameButton.SetActive(false);
        game.facebookLikeButton = Btn("facebook", dead, game.likeFacebook).gameObject;
        game.twitterLikeButton = Btn("twitter", dead, game.followTwitter).gameObject;
        game.youtubeButton = Btn("youtube", dead, game.SubscribeToYoutube).gameObject;
        game.instagramButton = Btn("instagram", dead, game.FollowInstagram).gameObject;
        game.crossPromotionPanel = Obj("crossPromotionPanel", dead, true);
        crossPromotionButton = game.crossPromotionPanel.AddComponent<CrossPromotionButton>();
        // A null action adds no listener; Set hands the button to CrossPromotionButton, which is
        // left to handle it.
        Button promotion = Btn("crossPromotion", game.crossPromotionPanel.transform, null);
        ((RectTransform)promotion.transform).anchoredPosition = new Vector2(-110f, -300f);
        Image icon = Obj("icon", promotion.transform, true).AddComponent<Image>();
        // Set writes by reflection, so it can reach fields that are not public.
        Set(crossPromotionButton, "button", promotion);
        Set(crossPromotionButton, "appIcon", icon);

        Transform inGame = Panel("inGameScene", ref game.inGameScene, false);
        game.leaderBoard = Obj("leaderBoard", inGame, true).transform;
        // Five rank texts, each with a child text named score.
        for (int i = 0; i < 5; i++) Txt("score", Txt("rank" + (i + 1), game.leaderBoard).transform);
        game.leaderboardPlayerArea = Obj("yourRank", game.leaderBoard, true);
        game.leaderBoardPlayerNameText = Txt("yourName", game.leaderboardPlayerArea.transform);
        game.leaderBoardPlayerScoreText = Txt("yourScore", game.leaderboardPlayerArea.transform);
        game.playerScoreText = Txt("score", inGame);
        game.playerSurviveTimeText = Txt("time", inGame);
        game.playerKillText = Txt("kills", inGame);
        // Host.Wait writes this joystick's axes only while it is active, which means while the
        // in-game panel is showing.
        joystick = Obj("joystick", inGame, true).AddComponent<SimpleJoystick>();
        game.joyStick = joystick;
        Obj("base", joystick.transform, true);
        Obj("stick", joystick.transform, true);
        // Btn adds an Image before the Button, so GetComponent on the next line finds it.
        playerController.shootButton = Btn("shoot", inGame, player.throwAxe);
        playerController.shootButtonImage = playerController.shootButton.GetComponent<Image>();
        playerController.shootButton.gameObject.AddComponent<UIButtonInputer>();
        game.shootButton = playerController.shootButton.gameObject;
        playerController.dashButton = Btn("dash", inGame, player.dash);
        playerController.dashButtonImage = playerController.dashButton.GetComponent<Image>();
        playerController.dashButton.gameObject.AddComponent<UIButtonInputer>();
        game.dashButton = playerController.dashButton.gameObject;
        // Bars are registered, so Host.Screen prints their fill as a percentage.
        playerController.dashCooldownImage = Bar("dashCooldown", inGame);
        game.dashBar = Obj("dashBar", inGame, true);
        playerController.dashBarCooldownImage = Bar("dashBarCooldown", game.dashBar.transform);
        playerController.levelText = Txt("level", inGame);
        playerController.levelProgressBar = Bar("levelBar", inGame);
        game.rageBar = Obj("rageBar", inGame, true);
        Button screenshot = Btn("screenshot", inGame, game.takeScreenshot);
        game.takeScreenshotButtonComponent = screenshot;
        game.takeScreenshotButton = (RectTransform)screenshot.transform;
        // The nonzero x marks this button in the screen listing.
        game.takeScreenshotButton.anchoredPosition = new Vector2(236f, 0f);
        game.tempScreenshotParent = (RectTransform)Obj("thumbnail", inGame, true).transform;
        // The thumbnail and the flash start hidden, so they stay out of the screen listing until
        // game code shows them.
        game.tempScreenshotParent.gameObject.SetActive(false);
        game.screenshotTempImage = Obj("thumbnailImage", game.tempScreenshotParent, true).AddComponent<RawImage>();
        game.screenshotFlash = Obj("flash", inGame, true);
        game.screenshotFlashImage = game.screenshotFlash.AddComponent<Image>();
        game.screenshotFlashImage.sprite = blank;
        game.screenshotFlash.SetActive(false);

        Transform tutorial = Panel("tutorialScene", ref game.tutorialScene, false);
        game.tutorialShoot = Obj("tutorialShoot", tutorial, true);
        game.tutorialShoot.AddComponent<SkeletonGraphic>();
        game.tutorialDash = Obj("tutorialDash", tutorial, true);
        game.tutorialDash.AddComponent<SkeletonGraphic>();
        game.tutorialScreenText = Txt("tutorialText", tutorial);
        Btn("closeTutorial", tutorial, game.CloseTutorial);

        Transform skins = Panel("skinsScene", ref game.skinsScene, false);
        game.skinsSlider = (RectTransform)Obj("skinsSlider", skins, true).transform;
        game.skinsParent = Obj("skinsParent", game.skinsSlider, true).transform;
        // Each skin sets one unlock criterion through its action; the default skin has none.
        Skin("DefaultSkin", "Stick", s => s.isDefaultSkin = true);
        Skin("HunterSkin", "Hunter: 3 kills in all", s => s.killProgressCount = 3);
        Skin("DuelSkin", "Duelist: 2 kills in a game", s => s.oneGameKillCount = 2);
        Skin("StarSkin", "Star: over 300 points", s => s.scoreCount = 300);
        Skin("SurvivorSkin", "Survivor: over 20 s", s => s.surviveTime = 20);
        Skin("GathererSkin", "Gatherer: over 5 pieces in a game", s => s.oneGameCollectPieceCount = 5);
        Skin("CollectorSkin", "Collector: 20 pieces in all", s => s.totalCollectPieceCount = 20);
        Skin("ChampionSkin", "Champion: over 2000 points", s => s.scoreCount = 2000);
        ColorSelectorSkinsScene skinColors = Obj("colorSelector", skins, true).AddComponent<ColorSelectorSkinsScene>();
        skinColors.bodyColor = Obj("body", skinColors.transform, true).AddComponent<Image>();
        skinColors.bodyShadowColor = Obj("bodyShadow", skinColors.transform, true).AddComponent<Image>();
        skinColors.skinBodyColor = Obj("skinBody", skinColors.transform, true).AddComponent<Image>();
        skinColors.skinBodyShadowColor = Obj("skinBodyShadow", skinColors.transform, true).AddComponent<Image>();
        skinColors.skinBodyHandColor = Obj("skinHand", skinColors.transform, true).AddComponent<Image>();
        skinColors.skinBodyHandShadowColor = Obj("skinHandShadow", skinColors.transform, true).AddComponent<Image>();
        Btn("skinNextColor", skins, skinColors.getNextColor);
        Btn("skinPrevColor", skins, skinColors.getPrevColor);
        Btn("closeSkins", skins, game.closeSkinsScene);

        Transform unlocked = Panel("skinUnlockedScreen", ref game.skinUnlockedScreen, false);
        game.unlockedSkinName = Txt("unlockedSkin", unlocked);
        game.unlockedSkinImage = Obj("unlockedSkinImage", unlocked, true).AddComponent<Image>();
        Btn("closeUnlocked", unlocked, game.closeSkinUnlockedScreen);

        Transform rate = Panel("ratePopUp", ref game.ratePopUp, false);
        // This second "rate" button shares its name with the one on the dead panel; Click takes
        // whichever visible one comes first in creation order.
        Btn("rate", rate, game.rateGame);
        Btn("closeRate", rate, game.closeRatePopup);

        Transform shot = Panel("screenShotPopUp", ref game.screenShotPopUp, false);
        game.screenshotImage = Obj("screenshotImage", shot, true).AddComponent<RawImage>();
        Btn("closeScreenshot", shot, game.closeScreenShotScreen);

        Transform revive = Panel("getPreviousLevelPopup", ref game.getPreviousLevelPopup, false);
        game.reviveLevelText = Txt("reviveLevel", revive);
        game.reviveScoreText = Txt("reviveScore", revive);
        game.reviveKillText = Txt("reviveKills", revive);
        // The revive button calls the ad method, and the other button closes the popup.
        Btn("revive", revive, game.ShowIncentivizedAd);
        Btn("noRevive", revive, game.CloseGetPreviousLevelPopup);
    }

    // A fighter: the player (with PlayerController first) or the AI prefab (with Brain).
    Ninja MakeNinja(string name, Transform parent, bool isPlayer, GameObject rootObject = null)
    {
        // The player passes in its prepared inactive root, and the AI template gets a new object
        // under the given parent.
        GameObject ninjaObject = rootObject ?? Obj(name, parent, false);
        ninjaObject.tag = "Ninja";
        PlayerController controller = isPlayer ? ninjaObject.AddComponent<PlayerController>() : null;
        Ninja ninja = ninjaObject.AddComponent<Ninja>();
        // Only AI fighters get a Brain; its decision rate is set to 1.
        if (!isPlayer) ninjaObject.AddComponent<Brain>().movementDecisionRate = 1f;
        ninjaObject.AddComponent<Rigidbody2D>();
        Transform t = ninjaObject.transform;

        GameObject body = Obj("body", t, false);
        // The body is tagged as well, so tag searches return it beside the root.
        body.tag = "Ninja";
        ninja.body = body.transform;
        ninja.bodyCollider = body.AddComponent<BoxCollider2D>();
        // The body's box collider is set to 2 by 2.
        ninja.bodyCollider.size = new Vector2(2f, 2f);
        ninja.bodyAnimation = body.AddComponent<SkeletonAnimation>();
        ninja.axesParent = Obj("axes", body.transform, false).transform;
        ninja.rageAnimObject = Obj("rage", t, false);
        ninja.rageAnimation = ninja.rageAnimObject.AddComponent<SkeletonAnimation>();
        ninja.playerName = Mesh("name", t);
        ninja.playerName.transform.localPosition = new Vector3(0f, 2f, 0f);
        ninja.dashTrail = Obj("dashTrail", t, false).AddComponent<TrailRenderer>();
        ninja.glowSprite = Obj("glow", t, false).AddComponent<SpriteRenderer>();
        ninja.throwPosition = new Vector2(-1.5f, 0f);
        // Each lineup holds one slot position per axe count, from one to six.
        ninja.oneAxedLineUp = Line(1);
        ninja.twoAxedLineup = Line(2);
        ninja.threeAxedLineup = Line(3);
        ninja.fourAxedLineup = Line(4);
        ninja.fiveAxedLineup = Line(5);
        ninja.sixAxedLineup = Line(6);
        ninja.oneAxedLineUpRotations = Turns(1);
        ninja.twoAxedLineupRotations = Turns(2);
        ninja.threeAxedLineupRotations = Turns(3);
        ninja.fourAxedLineupRotations = Turns(4);
        ninja.fiveAxedLineupRotations = Turns(5);
        ninja.sixAxedLineupRotations = Turns(6);
        // The AI template stops here; everything below is player-only.
        if (!isPlayer) return ninja;

        controller.playerNinja = ninja;
        // The camera is a child of the player at z = -10, so it follows the player and looks at
        // the z = 0 plane.
        controller.gameCamera = Obj("camera", t, false).AddComponent<Camera>();
        controller.gameCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        controller.initialZoomFactor = 15f;
        controller.minZoomValue = 10f;
        // The camera starts at the initial zoom, and Host.Look uses this size as the half-height
        // of the view.
        controller.gameCamera.orthographicSize = controller.initialZoomFactor;
        controller.lowAlphaWhite = new Color(1f, 1f, 1f, 0.3f);
        controller.deadText = Mesh("deadText", t);
        controller.infoTexts = new[] { Mesh("info1", t), Mesh("info2", t), Mesh("info3", t) };
        controller.axeSlotsParent = Obj("axeSlots", t, false).transform;
        // Six slots, each with a child named axe.
        for (int i = 0; i < 6; i++) Obj("axe", Obj("slot" + (i + 1), controller.axeSlotsParent, false).transform, false);
        Transform rageBar = Obj("rageBar", t, false).transform;
        // The filler's x scale is what Host.Screen reports as the rage bar.
        controller.rageBarFiller = Obj("filler", rageBar, false).transform;
        controller.rageBarFillerSprite = controller.rageBarFiller.gameObject.AddComponent<SpriteRenderer>();
        controller.rageBarDudeStrokeObject = Obj("dudeStroke", rageBar, false);
        controller.rageBarDudeShadowObject = Obj("dudeShadowObject", rageBar, false);
        controller.rageBarDudeHead = Obj("dudeHead", rageBar, false).AddComponent<SpriteRenderer>();
        controller.rageBarDudeShadow = Obj("dudeShadow", rageBar, false).AddComponent<SpriteRenderer>();
        controller.rageBarFlameAnimation = Obj("flame", rageBar, false).AddComponent<SkeletonAnimation>();
        return ninja;
    }

    GameObject MakeAxe(Transform parent)
    {
        GameObject axeObject = Obj("Axe", parent, false);
        axeObject.tag = "Axe";
        axeObject.AddComponent<SpriteRenderer>().sprite = blank;
        axeObject.AddComponent<BoxCollider2D>();
        axeObject.AddComponent<Rigidbody2D>();
        Axe axe = axeObject.AddComponent<Axe>();
        // The throw sprite comes from its own white texture, while the idle sprites use the shared
        // blank.
        axe.throwModeSprite = Sprite.Create(Blank(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        axe.idleSprites = new[] { blank };
        axe.throwModeColliderOffset = Vector2.zero;
        axe.throwModeColliderSize = new Vector2(1f, 1f);
        axe.idleModeColliderOffset = Vector2.zero;
        // The idle collider, at 1.2, is larger than the throw collider, at 1.
        axe.idleModeColliderSize = new Vector2(1.2f, 1.2f);
        return axeObject;
    }

    GameObject MakePiece(Transform parent)
    {
        GameObject piece = Obj("Piece", parent, false);
        piece.tag = "Piece";
        piece.AddComponent<SpriteRenderer>().sprite = blank;
        piece.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        // Drag 3 slows a piece's movement.
        piece.AddComponent<Rigidbody2D>().drag = 3f;
        piece.AddComponent<Piece>();
        return piece;
    }

    void Skin(string name, string title, Action<SkinController> condition)
    {
        // n is the count before this skin is added, so equip buttons are numbered from 1 in
        // creation order: DefaultSkin gets equip1 and ChampionSkin equip8.
        int n = game.skinsParent.childCount;
        SkinController skin = Obj(name, game.skinsParent, true).AddComponent<SkinController>();
        skin.skinName = Txt("name", skin.transform, title);
        skin.bodySprite = blank;
        skin.lockedPanel = Obj("locked", skin.transform, true);
        skin.progressObject = Obj("progress", skin.lockedPanel.transform, true);
        skin.progressText = Txt("progressText", skin.progressObject.transform);
        skin.equipButton = Btn("equip" + (n + 1), skin.transform, skin.equipSkin).gameObject;
        skin.equippedPanel = Obj("equipped", skin.transform, true);
        Txt("equippedText", skin.equippedPanel.transform, "equipped");
        // The criterion is applied after the skin's children exist.
        condition(skin);
    }

    static PoolManager.ObjectPool Pool(string name, int count, GameObject prefab)
    {
        return new PoolManager.ObjectPool { poolName = name, maximumInstances = count, prefab = prefab };
    }

    static List<Vector2> Line(int count)
    {
        List<Vector2> line = new List<Vector2>();
        // Centres the slots on y = 0 at a spacing of 0.6: a count of 3 gives y values of -0.6, 0
        // and 0.6, all at x = 0.9.
        for (int i = 0; i < count; i++) line.Add(new Vector2(0.9f, (i - (count - 1) / 2f) * 0.6f));
        return line;
    }

    static List<Vector3> Turns(int count)
    {
        // Every entry is the same 90° turn about z; Vector3 is a value type, so the entries do not
        // share state.
        return Enumerable.Repeat(new Vector3(0f, 0f, 90f), count).ToList();
    }

    static List<Color> Colors(int count, float light)
    {
        List<Color> colors = new List<Color>();
        // Red steps through 0, 0.5 and 1 with i % 3, green with i / 3 % 3, and blue falls with i:
        // for i = 4, a count of 5 and light 1 this gives (0.5, 0.5, 0.2).
        for (int i = 0; i < count; i++) colors.Add(new Color(light * (i % 3) / 2f, light * (i / 3 % 3) / 2f, light * (1f - i / (float)count)));
        return colors;
    }

    static Texture2D Blank(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        // Sets every pixel to white.
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++) texture.SetPixel(x, y, Color.white);
        return texture;
    }

    static void Set(object target, string field, object value)
    {
        // Looks for an instance field, public or not; a wrong name makes GetField return null, and
        // the call then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // The fields a scene fills with objects that no job looks at.
    static void FillEmpty(Component c, Transform holder)
    {
        // Only public instance fields are considered.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Fields already set are kept, and so are fields whose type is declared in the game's
            // own assembly.
            if (f.GetValue(c) != null || f.FieldType.Assembly == typeof(GameManager).Assembly) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, Obj(f.Name, holder, true));
            else if (typeof(Transform).IsAssignableFrom(f.FieldType)) f.SetValue(c, Obj(f.Name, holder, true).transform);
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, Obj(f.Name, holder, true).AddComponent(f.FieldType));
        }
    }

    static GameObject Obj(string name, Transform parent, bool ui)
    {
        // UI objects get a RectTransform when they are made, which Host relies on when it casts
        // button transforms.
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // With false, the new object keeps zero local values under its parent instead of keeping
        // its world position.
        go.transform.SetParent(parent, false);
        return go;
    }

    Transform Panel(string name, ref GameObject field, bool active)
    {
        // Each panel is a direct child of the canvas, which is the level where Host.Screen looks
        // for panels.
        field = Obj(name, canvas, true);
        field.SetActive(active);
        return field.transform;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent, true).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static TextMesh Mesh(string name, Transform parent)
    {
        GameObject go = Obj(name, parent, false);
        // The MeshRenderer is added before the TextMesh.
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<TextMesh>();
    }

    Button Btn(string name, Transform parent, UnityAction action)
    {
        GameObject go = Obj(name, parent, true);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        // Listeners run when onClick is invoked, either by Host.Click or by the UI.
        if (action != null) b.onClick.AddListener(action);
        buttons.Add(b);
        return b;
    }

    InputField Input(string name, Transform parent)
    {
        InputField field = Obj(name, parent, true).AddComponent<InputField>();
        // Registered so that Host's type command can find the field by name.
        inputs.Add(field);
        return field;
    }

    Image Bar(string name, Transform parent)
    {
        Image bar = Obj(name, parent, true).AddComponent<Image>();
        bars.Add(bar);
        return bar;
    }
}
