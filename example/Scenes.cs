// The game's two scenes, built in code: what Unity's scene files would hold, with the inspector
// values the scripts read.
using System;
using System.Collections.Generic;
using Obdevel;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds both scenes in code. Register maps each scene name to its builder, and each builder
/// creates the objects and fills the component fields the scripts read. Small helpers (Make, Ui,
/// Label, Press and the popup builders) return the object they made, so calls can be nested and a
/// child can be parented straight onto a new button.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Both builders assign this same value to their CryptoSystem, so the two scenes share one
    /// local key.
    /// </summary>
    public const string CryptoKey = "f3Kq9Lx2Vb7Nc4Zm8Rt1Wy6Hd0Ps5GaE";

    public static void Register()
    {
        // These names must match the names passed to Host.LoadScene and set in
        // LoadScene.m_sceneName; every Continue button loads "SceneGame".
        Host.RegisterScene("SceneGame", BuildGame);
        Host.RegisterScene("SceneMinigame", BuildMinigame);
    }

    /// <summary>
    /// The GameObject constructor adds one component for each type given. SetParent with false
    /// keeps the local position, so a child at the default local position sits exactly on its
    /// parent. With a null parent the object stays at the scene root.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// RectTransform is appended after the caller's types, so every object built here is a UI
    /// element whatever the caller passes.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        var all = new List<Type>(types) { typeof(RectTransform) };
        return Make(name, parent, all.ToArray());
    }

    /// <summary>
    /// The text defaults to empty, and the printed screen skips empty texts. A label filled only by
    /// a script therefore shows once that script sets it.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The key, such as "popup.continue", is stored as the label's text, and m_Localized is set to
    /// true on the component.
    /// </summary>
    static LocalizedText Localized(string name, Transform parent, string key)
    {
        LocalizedText label = Ui(name, parent, typeof(LocalizedText)).GetComponent<LocalizedText>();
        label.m_Localized = true;
        label.text = key;
        return label;
    }

    /// <summary>
    /// Deactivates the object and returns it, so it can wrap a creation call. A hidden object's
    /// texts are not printed, and its buttons cannot be clicked until something activates it.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Resources.Load returns null when no sprite of that name exists, and that null is stored in
    /// the field.
    /// </summary>
    static Sprite Art(string name) { return Resources.Load<Sprite>(name); }

    /// <summary>Makes the object a button, as a scene holds it: a press sounds and calls the method on its target.</summary>
    static GameObject Press(GameObject go, Action call)
    {
        // AudioClick is added only when missing, so calling Press on an object that already has
        // one does not add a second.
        if (go.GetComponent<AudioClick>() == null) go.AddComponent(typeof(AudioClick));
        go.AddComponent(typeof(Button));
        // The call is registered on onClick, which Program.Click invokes after the pointer-down.
        go.GetComponent<Button>().onClick.AddPersistentListener(call);
        return go;
    }

    /// <summary>
    /// The label object itself becomes the button, so a click targets the name given here and its
    /// Text is the visible caption.
    /// </summary>
    static GameObject Pressed(string name, Transform parent, string text, Action call)
    {
        return Press(Label(name, parent, text).gameObject, call);
    }

    /// <summary>
    /// Builds a button with an Image background bound to ButtonDisplay, an Animator, and a child
    /// label named name plus "Label". Clicks use the outer name, for example "MinigameButton", not
    /// the label's name.
    /// </summary>
    static GameObject Button(string name, Transform parent, string text, Action call)
    {
        GameObject button = Ui(name, parent, typeof(Image), typeof(ButtonDisplay), typeof(Animator));
        button.GetComponent<ButtonDisplay>().m_background = button.GetComponent<Image>();
        Label(name + "Label", button.transform, text);
        return Press(button, call);
    }

    /// <summary>
    /// Presses call LoadScene.Load with "SceneGame", so every Continue button, in either scene,
    /// returns to the main game. The caption is the localized key "popup.continue".
    /// </summary>
    static GameObject Continue(string name, Transform parent)
    {
        GameObject button = Ui(name, parent, typeof(LoadScene));
        button.GetComponent<LoadScene>().m_sceneName = "SceneGame";
        Localized(name + "Label", button.transform, "popup.continue");
        return Press(button, button.GetComponent<LoadScene>().Load);
    }

    /// <summary>
    /// Places the main camera at z -10 with the given orthographic size: 16 in the game and 20 in
    /// the minigame. Both blur components start disabled, and BlurScreen gets the main camera's
    /// BlurOptimized. The UI camera is told apart by the "CameraUI" tag and gets its own disabled
    /// BlurBrightness.
    /// </summary>
    static void Cameras(float size)
    {
        GameObject main = Make("Main Camera", null, typeof(Camera), typeof(BlurBrightness), typeof(BlurOptimized), typeof(BlurScreen));
        main.tag = "MainCamera";
        main.transform.localPosition = new Vector3(0f, 0f, -10f);
        main.GetComponent<Camera>().orthographicSize = size;
        main.GetComponent<BlurBrightness>().m_blurShader = Resources.Load<Shader>("BlurShader");
        main.GetComponent<BlurBrightness>().enabled = false;
        main.GetComponent<BlurOptimized>().enabled = false;
        main.GetComponent<BlurScreen>().m_blur = main.GetComponent<BlurOptimized>();
        GameObject ui = Make("UI Camera", null, typeof(Camera), typeof(BlurBrightness));
        ui.tag = "CameraUI";
        ui.GetComponent<BlurBrightness>().m_blurShader = Resources.Load<Shader>("BlurShader");
        ui.GetComponent<BlurBrightness>().enabled = false;
    }

    static Transform Canvas()
    {
        GameObject canvas = Ui("Canvas", null, typeof(Canvas), typeof(CanvasScaler));
        // The reference resolution of 1080 by 1920 is a portrait layout.
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
        // Callers receive the SafeArea child rather than the canvas, so every UI object in a scene
        // is built under SafeArea.
        return Ui("SafeArea", canvas.transform, typeof(SafeArea)).transform;
    }

    static GameObject Coins()
    {
        // Returns a coin prefab with a sprite and a DestroyAfterDelay whose m_delay is 1.
        GameObject coin = Host.Prefab("CoinFX", typeof(RectTransform), typeof(Image), typeof(DestroyAfterDelay));
        coin.GetComponent<Image>().sprite = Art("Coin");
        coin.GetComponent<DestroyAfterDelay>().m_delay = 1f;
        return coin;
    }

    static GenerateItem RewardFX(Transform popup)
    {
        GenerateItem fx = Ui("RewardFX", popup, typeof(GenerateItem)).GetComponent<GenerateItem>();
        // Each call makes a fresh coin prefab through Coins, so every popup's effect has its own.
        fx.m_item = Coins();
        fx.m_parent = popup;
        fx.m_transform = fx.GetComponent<RectTransform>();
        // The generator is given radius 100 and count 20, and its parent is the popup itself.
        fx.m_radius = 100f;
        fx.m_number = 20;
        return fx;
    }

    /// <summary>
    /// The popup must already carry CurrencyDisplay and Animator; otherwise GetComponent returns
    /// null and the field assignment throws. The gift, mission and ad-reward popups all include
    /// both. m_disableInit is set to true.
    /// </summary>
    static CurrencyDisplay PopupCurrency(GameObject popup)
    {
        CurrencyDisplay currency = popup.GetComponent<CurrencyDisplay>();
        currency.m_text = Label("PopupCurrency", popup.transform);
        currency.m_animator = popup.GetComponent<Animator>();
        currency.m_disableInit = true;
        return currency;
    }

    /// <summary>
    /// The object must already carry MissionDataDisplay. Child names take its name as a prefix, so
    /// "MissionCurrent" gets "MissionCurrentText", "MissionCurrentReward" and so on. The fill
    /// object sits under the slider.
    /// </summary>
    static MissionDataDisplay MissionEntry(GameObject go)
    {
        MissionDataDisplay display = go.GetComponent<MissionDataDisplay>();
        display.m_text = Label(go.name + "Text", go.transform);
        display.m_currency = Label(go.name + "Reward", go.transform);
        display.m_check = Ui(go.name + "Check", go.transform);
        display.m_progressText = Label(go.name + "Progress", go.transform);
        display.m_progressBar = Ui(go.name + "Bar", go.transform, typeof(Slider)).GetComponent<Slider>();
        display.m_progressFill = Ui(go.name + "Fill", display.m_progressBar.transform);
        return display;
    }

    /// <summary>
    /// The name parameter lets one layout serve as "SkinUnlockPopup" in the game and "NewSkinPopup"
    /// in the minigame. Select and Close call the SkinSelection on the popup itself.
    /// </summary>
    static GameObject SkinPopup(string name)
    {
        GameObject popup = Host.Prefab(name, typeof(RectTransform), typeof(Canvas), typeof(SkinSettingDisplay), typeof(SkinSelection));
        SkinSettingDisplay display = popup.GetComponent<SkinSettingDisplay>();
        display.m_name = Label("NewSkinName", popup.transform);
        display.m_image = Ui("NewSkinImage", popup.transform, typeof(Image)).GetComponent<Image>();
        SkinSelection selection = popup.GetComponent<SkinSelection>();
        // Press returns the Select object, so the localized label is parented under the button it
        // captions.
        Localized("SelectLabel", Press(Ui("Select", popup.transform), selection.Select).transform, "popup.select");
        Pressed("Close", popup.transform, "Close", selection.Close);
        return popup;
    }

    static GameObject BackgroundPopup()
    {
        // Same layout as the skin popup, with a BackgroundSelection behind Select and Close and an
        // image bound to BackgroundSettingDisplay.
        GameObject popup = Host.Prefab("BackgroundUnlockPopup", typeof(RectTransform), typeof(Canvas), typeof(BackgroundSettingDisplay), typeof(BackgroundSelection));
        popup.GetComponent<BackgroundSettingDisplay>().m_image = Ui("NewBackgroundImage", popup.transform, typeof(Image)).GetComponent<Image>();
        Label("NewBackgroundLabel", popup.transform, "New background!");
        BackgroundSelection selection = popup.GetComponent<BackgroundSelection>();
        Localized("SelectLabel", Press(Ui("Select", popup.transform), selection.Select).transform, "popup.select");
        Pressed("Close", popup.transform, "Close", selection.Close);
        return popup;
    }

    static GameObject GiftPopup()
    {
        // This popup has its own GiftController, separate from the one built under InfoStack, and
        // the popup's controller gets the animation, effect and buttons wired below.
        GameObject popup = Host.Prefab("GiftPopup", typeof(RectTransform), typeof(Canvas), typeof(GiftController), typeof(CurrencyDisplay), typeof(RewardDisplay), typeof(Animation), typeof(Animator));
        GiftController gift = popup.GetComponent<GiftController>();
        PopupCurrency(popup);
        popup.GetComponent<RewardDisplay>().m_reward = Label("PopupReward", popup.transform);
        gift.m_animation = popup.GetComponent<Animation>();
        gift.m_rewardFX = RewardFX(popup.transform);
        gift.m_buttonContinue = Continue("GiftContinue", popup.transform);
        gift.m_buttonRoot = Ui("GiftButtons", popup.transform);
        // The double-reward button has no Text of its own; its caption is the DoubleRewardLabel
        // child, and its type is Stage.
        gift.m_buttonDoubleReward = Ui("DoubleReward", gift.m_buttonRoot.transform, typeof(DoubleReward));
        Press(gift.m_buttonDoubleReward, gift.m_buttonDoubleReward.GetComponent<DoubleReward>().Watch);
        gift.m_buttonDoubleReward.GetComponent<DoubleReward>().m_type = DoubleRewardType.Stage;
        gift.m_buttonDoubleReward.GetComponent<DoubleReward>().m_label = Label("DoubleRewardLabel", gift.m_buttonDoubleReward.transform);
        // The minigame hint and the next-gift timer both sit under GiftButtons, so they share that
        // root with the double-reward button.
        gift.m_nextMinigame = Label("GiftNextMinigame", gift.m_buttonRoot.transform, "Almost enough for the hook game!").gameObject;
        gift.m_nextTimer = Ui("GiftNextTimer", gift.m_buttonRoot.transform, typeof(Text), typeof(NextGiftTimer));
        gift.m_nextTimer.GetComponent<NextGiftTimer>().m_text = gift.m_nextTimer.GetComponent<Text>();
        return popup;
    }

    static GameObject MissionPopup()
    {
        // MissionEntry binds the popup's own MissionDataDisplay, so its children are named
        // "MissionPopupText", "MissionPopupReward" and so on. The double-reward type here is
        // Mission.
        GameObject popup = Host.Prefab("MissionPopup", typeof(RectTransform), typeof(Canvas), typeof(MissionController), typeof(CurrencyDisplay), typeof(MissionDataDisplay), typeof(Animation), typeof(Animator));
        MissionController mission = popup.GetComponent<MissionController>();
        PopupCurrency(popup);
        MissionEntry(popup);
        mission.m_animation = popup.GetComponent<Animation>();
        mission.m_rewardFX = RewardFX(popup.transform);
        mission.m_buttonContinue = Continue("MissionContinue", popup.transform);
        mission.m_buttonRoot = Ui("MissionButtons", popup.transform);
        mission.m_buttonDoubleReward = Ui("DoubleReward", mission.m_buttonRoot.transform, typeof(DoubleReward));
        Press(mission.m_buttonDoubleReward, mission.m_buttonDoubleReward.GetComponent<DoubleReward>().Watch);
        mission.m_buttonDoubleReward.GetComponent<DoubleReward>().m_type = DoubleRewardType.Mission;
        mission.m_buttonDoubleReward.GetComponent<DoubleReward>().m_label = Label("DoubleRewardLabel", mission.m_buttonDoubleReward.transform);
        mission.m_next = Label("MissionNextWait", mission.m_buttonRoot.transform, "Next mission soon").gameObject;
        mission.m_nextMinigame = Label("MissionNextMinigame", mission.m_buttonRoot.transform, "Almost enough for the hook game!").gameObject;
        mission.m_nextTimer = Ui("MissionNextTimer", mission.m_buttonRoot.transform, typeof(Text), typeof(NextMissionTimer));
        mission.m_nextTimer.GetComponent<NextMissionTimer>().m_text = mission.m_nextTimer.GetComponent<Text>();
        return popup;
    }

    static GameObject AdRewardPopup()
    {
        // The ad-reward popup has no button root or double-reward button; it gets only the reward
        // label, the coin effect and a Continue button.
        GameObject popup = Host.Prefab("AdRewardPopup", typeof(RectTransform), typeof(Canvas), typeof(AdRewardController), typeof(CurrencyDisplay), typeof(RewardDisplay), typeof(Animation), typeof(Animator));
        AdRewardController reward = popup.GetComponent<AdRewardController>();
        PopupCurrency(popup);
        popup.GetComponent<RewardDisplay>().m_reward = Label("PopupReward", popup.transform);
        reward.m_animation = popup.GetComponent<Animation>();
        reward.m_rewardFX = RewardFX(popup.transform);
        reward.m_buttonContinue = Continue("AdRewardContinue", popup.transform);
        return popup;
    }

    /// <summary>
    /// Builds a title, a bottom strip with a leaderboard button, a menu with Continue, and two
    /// hidden sections for a new best score and for no ads. The hidden sections' buttons cannot be
    /// clicked until GameOver activates them.
    /// </summary>
    static GameObject GameOverScreen()
    {
        GameObject screen = Host.Prefab("GameOver", typeof(RectTransform), typeof(Canvas), typeof(GameOver));
        GameOver gameOver = screen.GetComponent<GameOver>();
        Localized("GameOverTitle", screen.transform, "gameover.title");
        gameOver.m_bottom = Ui("GameOverBottom", screen.transform);
        Leaderboard leaderboard = Ui("Leaderboard", gameOver.m_bottom.transform, typeof(Leaderboard)).GetComponent<Leaderboard>();
        Press(leaderboard.gameObject, leaderboard.Open);
        gameOver.m_menu = Ui("GameOverMenu", screen.transform);
        Continue("GameOverContinue", gameOver.m_menu.transform);
        // Hidden wraps the Ui call, so m_bestScore holds the deactivated object, and the children
        // added next sit under it.
        gameOver.m_bestScore = Hidden(Ui("NewBestScore", screen.transform));
        Label("NewBestLabel", gameOver.m_bestScore.transform, "New best score!");
        ScreenshotController share = Ui("BestScoreShare", gameOver.m_bestScore.transform, typeof(ScreenshotController)).GetComponent<ScreenshotController>();
        Press(share.gameObject, share.Share);
        Continue("BestScoreContinue", gameOver.m_bestScore.transform);
        gameOver.m_noAds = Hidden(Ui("NoAds", screen.transform));
        Label("NoAdsLabel", gameOver.m_noAds.transform, "No more ads, and 5000 coins");
        // The price label is a child of the purchase button, which calls GameOver.PurchaseNoAds.
        // Its text stays empty, and unprinted, until something sets it.
        gameOver.m_noAdsPrice = Label("NoAdsPrice", Press(Ui("NoAdsPurchase", gameOver.m_noAds.transform), gameOver.PurchaseNoAds).transform);
        Continue("NoAdsContinue", gameOver.m_noAds.transform);
        return screen;
    }

    /// <summary>
    /// The PauseMenu is passed in so the Resume button calls that menu's Resume.
    /// </summary>
    static GameObject PauseOverlay(PauseMenu menu)
    {
        GameObject overlay = Host.Prefab("PauseOverlay", typeof(RectTransform), typeof(Canvas), typeof(PauseDisplay), typeof(MissionStackDisplay));
        Localized("PauseTitle", overlay.transform, "pause.title");
        Pressed("ResumeButton", overlay.transform, "Resume", menu.Resume);
        PauseDisplay pause = overlay.GetComponent<PauseDisplay>();
        pause.m_missionCurrent = Label("PauseMissionCurrent", overlay.transform, "Current mission").gameObject;
        pause.m_missionNext = Label("PauseMissionNext", overlay.transform, "Next mission soon").gameObject;
        MissionStackDisplay stack = overlay.GetComponent<MissionStackDisplay>();
        stack.m_root = Ui("MissionStack", overlay.transform).transform;
        stack.m_title = Label("MissionStackTitle", overlay.transform);
        stack.m_prefabMission = Host.Prefab("StackMission", typeof(RectTransform), typeof(MissionDataDisplay));
        // MissionEntry is applied to the prefab itself, so every copy carries the full set of
        // mission children.
        MissionEntry(stack.m_prefabMission);
        // The next-mission timer prefab binds its own Text to NextMissionTimer.
        stack.m_prefabNextMissionTimer = Host.Prefab("StackNextMission", typeof(RectTransform), typeof(Text), typeof(NextMissionTimer));
        stack.m_prefabNextMissionTimer.GetComponent<NextMissionTimer>().m_text = stack.m_prefabNextMissionTimer.GetComponent<Text>();
        return overlay;
    }

    static GameObject Item(string name, string sprite)
    {
        // Every falling item and the bomb share this setup: a sprite, a Rigidbody2D, and a
        // RandomForce with force (3, 1) that starts disabled.
        GameObject item = Host.Prefab(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(RandomForce));
        item.GetComponent<SpriteRenderer>().sprite = Art(sprite);
        item.GetComponent<RandomForce>().m_force = new Vector2(3f, 1f);
        item.GetComponent<RandomForce>().enabled = false;
        return item;
    }

    /// <summary>
    /// Creates the game root and its systems first, then the cameras, scenery and canvas. The
    /// canvas must exist before the GameController, because the tutorial image and the game-over
    /// screen hang under it. The menu, pause and info-stack objects follow.
    /// </summary>
    static void BuildGame()
    {
        Game game = Make("Game", null, typeof(Game)).GetComponent<Game>();
        // If no GameData asset is found, m_data is null, and reading m_link for the MoreGames
        // button below throws.
        game.m_data = Resources.Load<GameData>("GameData");
        game.m_prefabAnalytics = Host.Prefab("Analytics", typeof(DontDestroyOnLoad));
        Make("CryptoSystem", null, typeof(CryptoSystem)).GetComponent<CryptoSystem>().m_keyLocal = CryptoKey;

        AudioSystem audio = Make("AudioSystem", null, typeof(AudioSystem)).GetComponent<AudioSystem>();
        audio.m_music = Make("Music", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        audio.m_music.loop = true;
        audio.m_sfx = Make("SFX", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        audio.m_ambiance = Make("Ambiance", audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        // The music source loops; the mixer group is created here with only a name.
        audio.m_mixer = new AudioMixerGroup { name = "MenuMixer" };

        // All these systems share one object named "Systems".
        Make("Systems", null, typeof(MissionSystem), typeof(GiftSystem), typeof(AdRewardSystem), typeof(AdSystem), typeof(IAPSystem), typeof(LocalNotificationSystem), typeof(BlurSystem));
        Cameras(16f);
        Make("FPSDisplay", null, typeof(FPSDisplay));

        Background background = Make("Background", null, typeof(SpriteRenderer), typeof(Background)).GetComponent<Background>();
        background.m_renderer = background.GetComponent<SpriteRenderer>();
        // The sun is given an AutoRotate speed of 20.
        Make("Sun", null, typeof(SpriteRenderer), typeof(AutoRotate)).GetComponent<AutoRotate>().m_speed = 20f;
        Animation weed = Make("Seaweed", null, typeof(SpriteRenderer), typeof(Animation), typeof(OffsetStartAnimation)).GetComponent<Animation>();
        weed.clip = new AnimationClip { name = "Sway" };

        Transform ui = Canvas();

        GameController gc = Make("GameController", null, typeof(GameController)).GetComponent<GameController>();
        // The speed curve keys run from value 1 at time 0 to value 2 at time 1, alongside a max
        // speed time of 120.
        gc.m_curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 2f));
        gc.m_maxSpeedTime = 120f;
        // The player starts at (0, -12, 0). Program.Contact finds it by the name "Player", so its
        // position is the point of the split, chain and kill events sent from input.
        gc.m_player = Make("Player", null, typeof(SpriteRenderer), typeof(SkinDisplay));
        gc.m_player.transform.localPosition = new Vector3(0f, -12f, 0f);
        gc.m_playerSkin = gc.m_player.GetComponent<SkinDisplay>();
        gc.m_playerSkin.m_renderer = gc.m_player.GetComponent<SpriteRenderer>();
        gc.m_armLeft = Make("ArmLeft", gc.m_player.transform, typeof(SpriteRenderer));
        // The shadow stays at the scene root instead of becoming a child, and FollowTarget is
        // pointed at the player.
        Make("PlayerShadow", null, typeof(SpriteRenderer), typeof(FollowTarget)).GetComponent<FollowTarget>().SetTarget(gc.m_player.transform);
        // Four fruit items go in the list, and the bomb is kept in a separate field though it is
        // built the same way.
        gc.m_items = new List<GameObject> { Item("Item1", "Coconut"), Item("Item2", "Melon"), Item("Item3", "Pineapple"), Item("Item4", "Banana") };
        gc.m_bomb = Item("Bomb", "Bomb");
        gc.m_goldCoin = Host.Prefab("GoldCoin", typeof(SpriteRenderer), typeof(DestroyAfterDelay));
        gc.m_goldCoin.GetComponent<DestroyAfterDelay>().m_delay = 3f;
        gc.m_feedbackDeath = Host.Prefab("FeedbackDeath", typeof(ParticleSystem), typeof(AudioSource), typeof(AudioEmitter), typeof(DestroyAfterDelay), typeof(Animation));
        // The death clip carries one animation event at time 0 calling "Trigger". The AudioEmitter
        // on the same prefab uses key "Split" with m_random 3.
        gc.m_feedbackDeath.GetComponent<Animation>().clip = new AnimationClip { name = "Death", events = new[] { new AnimationEvent { functionName = "Trigger", time = 0f } } };
        gc.m_feedbackDeath.GetComponent<AudioEmitter>().m_audioSource = gc.m_feedbackDeath.GetComponent<AudioSource>();
        gc.m_feedbackDeath.GetComponent<AudioEmitter>().m_key = "Split";
        gc.m_feedbackDeath.GetComponent<AudioEmitter>().m_random = 3;
        gc.m_feedbackDeath.GetComponent<DestroyAfterDelay>().m_delay = 2f;
        gc.m_flashDeath = Hidden(Make("FlashDeath", null, typeof(SpriteRenderer)));
        gc.m_itemCooldown = 2f;
        // The item cooldown is set to 2 and m_nbItem to 2.
        gc.m_nbItem = 2f;
        gc.m_wallLeft = Make("WallLeft", null).transform;
        gc.m_wallRight = Make("WallRight", null).transform;
        gc.m_timeline = Make("Timeline", null, typeof(Animation)).GetComponent<Animation>();
        gc.m_timeline.clip = new AnimationClip { name = "Level" };
        gc.m_timeline.playAutomatically = false;
        gc.m_tuto = Ui("Tutorial", ui, typeof(Image)).GetComponent<Image>();
        gc.m_gameOver = GameOverScreen();

        Ui("TouchArea", ui, typeof(RaycastClaim));
        MenuController menu = Ui("MenuController", ui, typeof(MenuController)).GetComponent<MenuController>();
        // The mission reminder is a plain label with a fixed caption.
        menu.m_missionReminder = Label("MissionReminder", ui, "A mission is waiting").gameObject;
        menu.m_bestScore = Ui("BestScore", ui, typeof(Text), typeof(BestScoreDisplay));
        menu.m_bestScore.GetComponent<BestScoreDisplay>().m_text = menu.m_bestScore.GetComponent<Text>();
        // This label uses Localize with its Text field and key "menu.best", not the LocalizedText
        // helper used elsewhere.
        Localize bestLabel = Ui("BestScoreLabel", menu.m_bestScore.transform, typeof(Text), typeof(Localize)).GetComponent<Localize>();
        bestLabel.m_text = bestLabel.GetComponent<Text>();
        bestLabel.m_key = "menu.best";
        menu.m_currency = Ui("Currency", ui, typeof(Text), typeof(CurrencyDisplay), typeof(Animator));
        menu.m_currency.GetComponent<CurrencyDisplay>().m_text = menu.m_currency.GetComponent<Text>();
        menu.m_currency.GetComponent<CurrencyDisplay>().m_animator = menu.m_currency.GetComponent<Animator>();
        Ui("DoubleCurrency", menu.m_currency.transform, typeof(Image), typeof(DoubleCurrencyDisplay));
        menu.m_score = Ui("Score", ui);
        menu.m_menu = Ui("Menu", ui);
        Localized("TapToPlay", menu.m_menu.transform, "menu.play");
        menu.m_bottomBar = Ui("BottomBar", ui);
        // Enum names are concatenated, so this creates "MuteMusic" and "MuteSFX" with sprites such
        // as "SoundMusicOn" and "SoundSFXOff".
        foreach (MuteType type in new[] { MuteType.Music, MuteType.SFX })
        {
            Mute mute = Ui("Mute" + type, menu.m_bottomBar.transform, typeof(Image), typeof(Mute)).GetComponent<Mute>();
            Press(mute.gameObject, mute.SwitchMute);
            mute.m_type = type;
            mute.m_image = mute.GetComponent<Image>();
            mute.m_on = Art("Sound" + type + "On");
            mute.m_off = Art("Sound" + type + "Off");
        }
        // The game-over prefab also holds an object named Leaderboard; Program.Click takes the
        // first active, enabled match.
        Leaderboard leaderboard = Ui("Leaderboard", menu.m_bottomBar.transform, typeof(Leaderboard)).GetComponent<Leaderboard>();
        Press(leaderboard.gameObject, leaderboard.Open);
        OpenUrl more = Ui("MoreGames", menu.m_bottomBar.transform, typeof(OpenUrl)).GetComponent<OpenUrl>();
        Press(more.gameObject, more.Open);
        // The link comes from GameData. m_disableEmptyUrl is set to true.
        more.m_url = game.m_data.m_link;
        more.m_disableEmptyUrl = true;
        // The badge has one sprite for Android and one for iOS, both set on ImageOS.
        ImageOS store = Ui("StoreBadge", menu.m_bottomBar.transform, typeof(Image), typeof(ImageOS)).GetComponent<ImageOS>();
        store.m_image = store.GetComponent<Image>();
        store.m_android = Art("BadgeGooglePlay");
        store.m_iOS = Art("BadgeAppStore");
        // Both unlock popups are prefabs kept on the menu, not objects placed in the scene.
        menu.m_prefabSkinSpecialUnlocked = SkinPopup("SkinUnlockPopup");
        menu.m_prefabBackgroundUnlocked = BackgroundPopup();

        PauseMenu pause = Ui("PauseMenu", ui, typeof(PauseMenu)).GetComponent<PauseMenu>();
        // The pause button is an Image pressed to call PauseMenu.Pause. The overlay built next
        // gets the same menu for Resume.
        pause.m_pauseButton = Press(Ui("PauseButton", pause.transform, typeof(Image)), pause.Pause);
        pause.m_resume = Label("ResumeCountdown", pause.transform);
        pause.m_pauseMenu = PauseOverlay(pause);

        MissionProgressionDisplay progression = Ui("MissionProgression", ui, typeof(MissionProgressionDisplay)).GetComponent<MissionProgressionDisplay>();
        // The progress text sits under a root with an Animator, and the timer text sits under its
        // own root.
        progression.m_root = Ui("MissionProgressRoot", progression.transform, typeof(Animator));
        progression.m_animator = progression.m_root.GetComponent<Animator>();
        progression.m_text = Label("MissionProgress", progression.m_root.transform);
        progression.m_rootTimer = Ui("MissionTimerRoot", progression.transform);
        progression.m_textTimer = Label("MissionTimer", progression.m_rootTimer.transform);

        InfoBar bar = Ui("InfoBar", ui, typeof(InfoBar), typeof(CanvasGroup), typeof(Animator)).GetComponent<InfoBar>();
        bar.m_canvasGroup = bar.GetComponent<CanvasGroup>();
        bar.m_animator = bar.GetComponent<Animator>();
        bar.m_rootMessage = Ui("InfoMessage", bar.transform);
        bar.m_text = Label("InfoText", bar.m_rootMessage.transform);
        bar.m_success = Ui("InfoSuccess", bar.m_rootMessage.transform);
        bar.m_fail = Ui("InfoFail", bar.m_rootMessage.transform);
        // The info bar has a message root (text, success and fail objects) and a mission root
        // whose MissionDataDisplay is bound by MissionEntry.
        bar.m_rootMission = Ui("InfoMission", bar.transform, typeof(MissionDataDisplay));
        bar.m_missionDisplay = MissionEntry(bar.m_rootMission);

        // The info stack sits under Menu, so each controller created below it is also a child of
        // Menu. Each controller is stored in the matching InfoStack field right after it is built.
        InfoStack info = Ui("InfoStack", menu.m_menu.transform, typeof(InfoStack)).GetComponent<InfoStack>();
        MinigameController minigame = Ui("MinigameController", info.transform, typeof(MinigameController)).GetComponent<MinigameController>();
        minigame.m_text = Label("MinigameNext", minigame.transform);
        minigame.m_textMinigame = Label("MinigameAvailable", minigame.transform);
        minigame.m_priceMinigame = Label("MinigamePrice", minigame.transform);
        // Because Button is used here, the minigame button has a ButtonDisplay, and it is stored
        // alongside the button.
        minigame.m_button = Button("MinigameButton", minigame.transform, "Play", minigame.OpenMinigame);
        minigame.m_buttonDisplay = minigame.m_button.GetComponent<ButtonDisplay>();
        info.m_minigameController = minigame;

        GiftController gift = Ui("GiftController", info.transform, typeof(GiftController)).GetComponent<GiftController>();
        gift.m_text = Label("GiftNext", gift.transform);
        // The claim and reminder buttons are pressed labels that call GiftController.Claim and
        // GiftController.RegisterPush.
        gift.m_claim = Pressed("GiftClaim", gift.transform, "Claim your gift", gift.Claim);
        gift.m_next = Pressed("GiftRemindMe", gift.transform, "Get a reminder", gift.RegisterPush);
        gift.m_reminder = Ui("GiftReminder", gift.transform);
        gift.m_popup = GiftPopup();
        info.m_giftController = gift;

        MissionController mission = Ui("MissionController", info.transform, typeof(MissionController)).GetComponent<MissionController>();
        mission.m_rootCurrent = Ui("MissionCurrent", mission.transform, typeof(MissionDataDisplay));
        // The current mission's display children are named with the "MissionCurrent" prefix, and
        // its Claim and Replace buttons sit under the same root.
        mission.m_missionDisplay = MissionEntry(mission.m_rootCurrent);
        mission.m_buttonClaim = Pressed("MissionClaim", mission.m_rootCurrent.transform, "Claim", mission.Claim);
        mission.m_buttonReplace = Pressed("MissionReplace", mission.m_rootCurrent.transform, "Replace (ad)", mission.Replace);
        mission.m_rootNew = Ui("MissionNew", mission.transform);
        NextMissionTimer timer = Ui("NextMissionTimer", mission.m_rootNew.transform, typeof(Text), typeof(NextMissionTimer)).GetComponent<NextMissionTimer>();
        timer.m_text = timer.GetComponent<Text>();
        // This button calls WatchAd on the NextMissionTimer under MissionNew, not on the
        // MissionController.
        mission.m_buttonNew = Pressed("MissionWatchAd", mission.m_rootNew.transform, "Skip the wait (ad)", timer.WatchAd);
        mission.m_popup = MissionPopup();
        info.m_missionController = mission;

        AdRewardController adReward = Ui("AdRewardController", info.transform, typeof(AdRewardController)).GetComponent<AdRewardController>();
        adReward.m_label = Label("AdRewardLabel", adReward.transform);
        Pressed("AdRewardWatch", adReward.transform, "Watch", adReward.Watch);
        // The controller's popup is the separately built AdRewardPopup prefab.
        adReward.m_popup = AdRewardPopup();
        info.m_adRewardController = adReward;

        Promote promote = Ui("Promote", info.transform, typeof(Promote)).GetComponent<Promote>();
        promote.m_display = Ui("PromoteSkin", promote.transform, typeof(SkinSettingDisplay)).GetComponent<SkinSettingDisplay>();
        promote.m_display.m_name = Label("PromoteSkinName", promote.m_display.transform);
        promote.m_display.m_image = Ui("PromoteSkinImage", promote.m_display.transform, typeof(Image)).GetComponent<Image>();
        // Both locked-state buttons call Promote.Unlock.
        promote.m_lockedFacebook = Pressed("PromoteFacebook", promote.transform, "Follow us to unlock", promote.Unlock);
        promote.m_lockedGame = Pressed("PromoteGame", promote.transform, "Unlock for free", promote.Unlock);
        promote.m_lockedPay = Ui("PromotePay", promote.transform);
        // The price label is a child of the buy button, which calls Promote.Pay.
        promote.m_lockedPrice = Label("PromotePrice", Press(Ui("PromoteBuy", promote.m_lockedPay.transform), promote.Pay).transform);
        promote.m_lockedPayCurrency = Ui("PromoteCoins", promote.transform);
        promote.m_lockedCurrencyPrice = Label("PromoteCoinPrice", promote.m_lockedPayCurrency.transform);
        // The coin-purchase button is built with Button, and only its ButtonDisplay is stored.
        promote.m_buttonPayCurrency = Button("PromotePayCurrency", promote.m_lockedPayCurrency.transform, "Buy with coins", promote.PayCurrency).GetComponent<ButtonDisplay>();
        promote.m_infoDownloadGame = Label("PromoteDownload", promote.transform, "Download our other game").gameObject;
        promote.m_infoRateGame = Label("PromoteRate", promote.transform, "Rate the game").gameObject;
        promote.m_infoFacebook = Label("PromoteFacebookInfo", promote.transform, "Like our page").gameObject;
        promote.m_doubleMinigame = Label("PromoteDoubleHook", promote.transform, "Free hook retries").gameObject;
        promote.m_doubleCurrency = Label("PromoteDoubleCoins", promote.transform, "x2 coins").gameObject;
        promote.m_iconGame = Ui("PromoteIcon", promote.transform, typeof(Image)).GetComponent<Image>();
        info.m_promote = promote;

        info.m_shareScreenshot = Ui("ScreenshotController", info.transform, typeof(ScreenshotController)).GetComponent<ScreenshotController>();
        Label("ShareLabel", info.m_shareScreenshot.transform, "Share your score");
        // Press returns the share object, and GetComponent then picks out its ButtonBlink for
        // InfoStack. The press calls Share on the ScreenshotController.
        info.m_shareButton = Press(Ui("ShareButton", info.m_shareScreenshot.transform, typeof(ButtonBlink), typeof(Animator)), info.m_shareScreenshot.Share).GetComponent<ButtonBlink>();
    }

    /// <summary>
    /// Builds a smaller scene: no Game, AudioSystem, GameController or menu, fewer systems, and a
    /// camera size of 20. It reuses the same key, canvas and popup helpers.
    /// </summary>
    static void BuildMinigame()
    {
        Make("CryptoSystem", null, typeof(CryptoSystem)).GetComponent<CryptoSystem>().m_keyLocal = CryptoKey;
        Make("Systems", null, typeof(AdSystem), typeof(BlurSystem), typeof(LocalNotificationSystem));
        Cameras(20f);
        Transform ui = Canvas();

        MinigameSystem ms = Make("MinigameSystem", null, typeof(MinigameSystem)).GetComponent<MinigameSystem>();
        // The hook is given horizontal speed 8 and vertical speed 20.
        ms.m_hookSpeedX = 8f;
        ms.m_hookSpeedY = 20f;
        GameObject hook = Make("Hook", null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource));
        // The hook starts at (0, 10, 0), and its root child sits 2 lower at a local -2, so at (0,
        // 8) in world space. That root is the only snap point.
        hook.transform.localPosition = new Vector3(0f, 10f, 0f);
        ms.m_hook = hook.transform;
        ms.m_animatorHook = hook.GetComponent<Animator>();
        ms.m_hookSpriteRenderer = hook.GetComponent<SpriteRenderer>();
        ms.m_hookSound = hook.GetComponent<AudioSource>();
        ms.m_hookRoot = Make("HookRoot", hook.transform).transform;
        ms.m_hookRoot.localPosition = new Vector3(0f, -2f, 0f);
        ms.m_hookSnap = new List<Transform> { ms.m_hookRoot };
        ms.m_hookNet = Make("HookNet", hook.transform, typeof(SpriteRenderer));
        // The second net starts hidden, so only HookNet shows at first.
        ms.m_hookNet2 = Hidden(Make("HookNetDouble", hook.transform, typeof(SpriteRenderer)));

        ms.m_menu = Ui("MinigameMenu", ui);
        // The Dive button is built with Button, so its ButtonDisplay and Animator exist and are
        // stored on the system.
        GameObject dive = Button("HookButton", ms.m_menu.transform, "Dive", ms.TriggerDive);
        ms.m_hookButtonDisplay = dive.GetComponent<ButtonDisplay>();
        ms.m_animatorButton = dive.GetComponent<Animator>();
        ms.m_hookIcon = Ui("HookIcon", dive.transform, typeof(Image)).GetComponent<Image>();
        // The back button returns to SceneGame, like every Continue.
        Continue("MinigameBack", ui);

        // The whole retry panel starts hidden, so none of its buttons can be clicked until
        // MinigameSystem activates it.
        ms.m_retry = Hidden(Ui("Retry", ui));
        Label("RetryLabel", ms.m_retry.transform, "Already yours! Try again?");
        ms.m_retryCounter = Label("RetryCounter", ms.m_retry.transform);
        ms.m_retryButtons = Ui("RetryButtons", ms.m_retry.transform);
        ms.m_retryButtonDisplay = Button("RetryPayButton", ms.m_retryButtons.transform, "Retry for coins", ms.RetryPay).GetComponent<ButtonDisplay>();
        ms.m_retryPrice = Label("RetryPrice", ms.m_retryButtons.transform);
        ms.m_retryAdButtonDisplay = Button("RetryAdButton", ms.m_retryButtons.transform, "Retry with an ad", ms.RetryAd).GetComponent<ButtonDisplay>();
        ms.m_retryFree = Pressed("RetryFree", ms.m_retry.transform, "Retry for free", ms.RetryFree);
        Pressed("RetryClose", ms.m_retry.transform, "No thanks", ms.CloseRetry);

        ms.m_popupNewSkin = SkinPopup("NewSkinPopup");
        // The new-skin popup gets a Continue button in addition to the Select and Close that every
        // skin popup has.
        Continue("NewSkinContinue", ms.m_popupNewSkin.transform);

        // One badge prefab is shared by all five skins.
        GameObject badge = Host.Prefab("NewBadge", typeof(SpriteRenderer), typeof(FollowTarget));
        ms.m_skins = new List<MinigameSkin>();
        // Five skins, MinigameSkin1 to MinigameSkin5, are all placed at (0, -20, 0). Each gets a
        // Root with its own SkinDisplay, a shadow and one bubble particle system, and is added to
        // the list in that order.
        for (int i = 1; i <= 5; i++)
        {
            MinigameSkin skin = Make("MinigameSkin" + i, null, typeof(MinigameSkin), typeof(Animator), typeof(AudioSource)).GetComponent<MinigameSkin>();
            skin.transform.localPosition = new Vector3(0f, -20f, 0f);
            skin.m_transform = skin.transform;
            skin.m_new = badge;
            skin.m_animator = skin.GetComponent<Animator>();
            skin.m_audioSource = skin.GetComponent<AudioSource>();
            skin.m_root = Make("Root", skin.transform, typeof(SpriteRenderer), typeof(SkinDisplay)).transform;
            skin.m_skinDisplay = skin.m_root.GetComponent<SkinDisplay>();
            skin.m_skinDisplay.m_renderer = skin.m_root.GetComponent<SpriteRenderer>();
            skin.m_shadow = Make("Shadow", skin.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            skin.m_particles = new List<ParticleSystem> { Make("Bubbles", skin.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
            ms.m_skins.Add(skin);
        }
    }
}
