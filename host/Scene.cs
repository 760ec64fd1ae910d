/*
 * Builds the game's whole object hierarchy in code and hands it to the engine loop. Build makes a
 * root object that carries the manager components. It then adds the world, HUD, menu, intro,
 * credits, cores and quests beneath the root and wires their fields and button listeners. It also
 * makes parentless prefabs for notes, ships, trails, bolts, rocks and loot. Make is the single
 * creation path: a null parent turns the object into a prefab instead of placing it in the scene.
 * Ui, Label and Btn are built on Make, so every button gets an Image and a child Text named Text,
 * which Host.Show and many fields below rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Stand-in for the scene the engine would load: builds in code the objects, prefabs and
/// inspector values that the scripts look up. Art and sound are blank placeholders with a name
/// (and a clip length).
/// </summary>
public static class Scene
{
    /// <summary>
    /// Layer for loot entries; the loot loop gives the first six table entries MineralLayer and the
    /// rest this one.
    /// </summary>
    public const int LootLayer = 14;
    public const int MineralLayer = 15;

    /// <summary>
    /// Creates an object, places it under parent or registers it as a prefab when parent is null,
    /// then adds the remaining components in the order given.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // RectTransform goes to the GameObject constructor so the object has it before parenting;
        // every other type is added afterwards.
        var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
        if (parent == null)
        {
            EngineLoop.MakePrefab(go);
        }
        else
        {
            // worldPositionStays false keeps the new object's local values as they are, instead of
            // recomputing them from the parent.
            go.transform.SetParent(parent, false);
        }
        // Added after parenting, so these components are created on an object that already has its
        // place in the hierarchy.
        foreach (Type t in components.Where(t => t != typeof(RectTransform)))
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>
    /// A UI object at local offset (x, y) in its parent, or a prefab when parent is null.
    /// </summary>
    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = Make(name, parent, typeof(RectTransform));
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A UI child carrying a Text with the given contents, empty by default.
    /// </summary>
    static Text Label(Transform parent, string name, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A button is a UI object with an Image and a Button, plus a child Text named "Text" that
    /// holds the caption; callers reach the caption later through transform.Find("Text").
    /// </summary>
    static Button Btn(Transform parent, string name, string label, UnityAction action)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        Label(go.transform, "Text", label);
        b.onClick.AddListener(action);
        return b;
    }

    /// <summary>
    /// A named clip with a length in seconds, one second by default.
    /// </summary>
    static AudioClip Clip(string name, float length = 1)
    {
        return new AudioClip(name, length);
    }

    /// <summary>
    /// Adds a circle collider; trigger colliders are used for docks, zones, quests, magnets, loot
    /// and bolts, while solid ones are used for ships and rocks.
    /// </summary>
    static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// A settings display: an optional Track label, a Slider whose changes go to onSlide, and a
    /// Value label. It is built twice for Volume and twice for Music, once in the in-game settings
    /// and once in the intro settings.
    /// </summary>
    static GameObject Display(Transform parent, string name, bool track, UnityAction<float> onSlide)
    {
        GameObject d = Ui(name, parent);
        if (track)
        {
            Label(d.transform, "Track");
        }
        Ui("Slider", d.transform).AddComponent<Slider>().onValueChanged.AddListener(onSlide);
        Label(d.transform, "Value");
        return d;
    }

    static GameObject Explosion(string name)
    {
        GameObject ex = Make(name, null, typeof(ExplosionMan), typeof(AudioSource));
        ex.GetComponent<ExplosionMan>().lifeTime = 2;
        Make("Effect", ex.transform, typeof(ParticleSystem));
        return ex;
    }

    /// <summary>
    /// Indexed by core number and parallel to CorePositions; both need five entries because the
    /// core loop runs i from 0 to 4.
    /// </summary>
    public static readonly Color[] CoreColours =
    {
        new Color(0.2f, 0.6f, 1f), new Color(0.3f, 1f, 0.4f), new Color(1f, 0.8f, 0.2f), new Color(1f, 0.3f, 0.9f), new Color(1f, 0.3f, 0.2f)
    };

    /// <summary>
    /// Also used by the quest builder, which places each quest object at CorePositions[core].
    /// </summary>
    public static readonly Vector2[] CorePositions =
    {
        new Vector2(0, 0), new Vector2(300, 400), new Vector2(-700, 900), new Vector2(1100, -800), new Vector2(-1500, -1400)
    };

    /// <summary>Builds the scene and loads it (Awake, OnEnable), with LvMan, MusicPlayer and
    /// ObjectFactory before SaveMan, as the engine's script order has it.</summary>
    public static GameObject Build()
    {
        // Every manager sits on the one root object, so the fetches below and any GetComponent on
        // the root find them in one place.
        GameObject root = Make("LvMan", null, typeof(LvMan), typeof(SaveMan), typeof(ShopMan), typeof(InvMan), typeof(WeaponMan), typeof(PlaySound), typeof(ShowUnityAds), typeof(ObjectFactory), typeof(Purchaser));
        Transform top = root.transform;
        LvMan lv = root.GetComponent<LvMan>();
        SaveMan save = root.GetComponent<SaveMan>();
        ShopMan shop = root.GetComponent<ShopMan>();
        InvMan inv = root.GetComponent<InvMan>();
        WeaponMan wep = root.GetComponent<WeaponMan>();

        // The world around the bases.
        lv.fxHolder = Make("fxHolder", top);
        // The camera sits at z -10, and the Background below it moves with it as its child.
        GameObject cam = Make("Camera", top, typeof(Camera), typeof(CamMan));
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.GetComponent<CamMan>().speed = 2;
        cam.GetComponent<CamMan>().smooth = true;
        Make("Background", cam.transform, typeof(MeshRenderer), typeof(BgMan)).GetComponent<BgMan>().speed = 5;
        // A trigger circle of radius 3000 around the root marks the edge of play.
        Circle(Make("Boundary", top, typeof(Boundary)), 3000, true);
        GameObject asteroids = Make("Asteroids", top, typeof(AstSpawn));
        // Asteroid spawning starts switched off.
        asteroids.GetComponent<AstSpawn>().active = false;
        GameObject music = Make("Music", top, typeof(MusicPlayer));
        MusicPlayer mp = music.GetComponent<MusicPlayer>();
        mp.tracks = new List<AudioClip> { Clip("Drifting", 180), Clip("Deep Field", 200), Clip("Core Glitch", 160) };

        // The HUD.
        Transform hud = Ui("HUD", top).transform;
        // Hull and Energy bars share one shape: Mask holding a 40 by 200 Fill, and an Image named
        // Holder.
        foreach (string bar in new[] { "Hull", "Energy" })
        {
            GameObject holder = Ui(bar, hud);
            Ui("Mask", holder.transform);
            Ui("Fill", holder.transform.Find("Mask")).GetComponent<RectTransform>().rect = new Rect(0, 0, 40, 200);
            Ui("Holder", holder.transform).AddComponent<Image>();
        }
        // Only the Energy bar gets a text and a CanvasGroup, and that group is handed to
        // hudMan.energyLevel further down.
        Label(Ui("TextHolder", hud.Find("Energy")).transform, "Text");
        hud.Find("Energy").gameObject.AddComponent<CanvasGroup>();
        GameObject gps = Ui("GPS", hud, 0, 300);
        gps.AddComponent<GPSMan>();
        Ui("Ring", gps.transform).AddComponent<Image>().gameObject.AddComponent<FlickerImage>();
        Label(gps.transform, "Text");
        GPSClosest closest = Ui("GPSClosest", hud, -100, 300).AddComponent<GPSClosest>();
        GPSTargeted targeted = Ui("GPSTargeted", hud, 100, 300).AddComponent<GPSTargeted>();
        // Both pointers get a Ring with a Point image inside it; only GPSTargeted also gets a
        // Text.
        foreach (GameObject pointer in new[] { closest.gameObject, targeted.gameObject })
        {
            Ui("Point", Ui("Ring", pointer.transform).transform).AddComponent<Image>();
        }
        Label(targeted.transform, "Text");
        lv.gpsT = targeted;
        Transform cargo = Ui("Cargo", hud).transform;
        inv.cargoCurrent = Label(cargo, "Current", "0");
        // cagroMaxText keeps its field name as spelled; its counterpart in the inventory tab is
        // cagroMaxTextConst.
        shop.cagroMaxText = Label(cargo, "Max");
        inv.lowestLootImg = Ui("LowestLoot", cargo).AddComponent<Image>();
        save.creditText = Label(hud, "Credits");
        save.scoreText = Label(hud, "Score");
        // The eject button's CanvasGroup becomes hudMan.QuickEjectBtn, so Host.Interactable will
        // refuse a click while that group is not interactable.
        Button eject = Btn(hud, "BtnQuickEject", "EJECT", () => inv.QuickEject());
        eject.gameObject.AddComponent<CanvasGroup>();

        // The in-game menu: the constant bar and the window with its tabs.
        GameObject menu = Ui("Menu", top);
        menu.AddComponent<PlaySound>();
        HudMan hudMan = menu.AddComponent<HudMan>();
        Animator menuAnim = menu.AddComponent<Animator>();
        // The animator's clips each name the MenuWindow child they show or hide. OpenMenu and
        // CloseMenu last 0.5 s and name SetOpen as their event, with argument 1 or 0 and field
        // "acting". OpenMenuFast and Closed have zero length.
        menuAnim.clips = new List<AnimationClip>
        {
            new AnimationClip { name = "OpenMenu", length = 0.5f, show = "MenuWindow", eventMethod = "SetOpen", eventArg = 1, field = "acting" },
            new AnimationClip { name = "OpenMenuFast", length = 0, show = "MenuWindow" },
            new AnimationClip { name = "CloseMenu", length = 0.5f, hide = "MenuWindow", eventMethod = "SetOpen", eventArg = 0, field = "acting" },
            new AnimationClip { name = "Closed", length = 0, hide = "MenuWindow" }
        };
        hudMan.energyLevel = hud.Find("Energy").GetComponent<CanvasGroup>();
        hudMan.QuickEjectBtn = eject.GetComponent<CanvasGroup>();
        Transform bar0 = Ui("MenuConst", menu.transform).transform;
        Button menuBtn = Btn(bar0, "BtnMenu", "OPEN", () => hudMan.MenuSwitch());
        menuBtn.gameObject.AddComponent<ClickSound>().soundFile = Clip("click", 0.1f);
        // hudMan.tabText is the menu button's own caption, the one printed by Show for BtnMenu.
        hudMan.tabText = menuBtn.transform.Find("Text").GetComponent<Text>();
        GameObject fire = Ui("BtnFire", bar0, 600, 100);
        fire.AddComponent<Image>();
        fire.AddComponent<CanvasGroup>();
        fire.AddComponent<FireButtonMan>();
        GameObject keyboard = Ui("Keyboard", bar0);
        // The keyboard scheme gets the fire button's CanvasGroup.
        keyboard.AddComponent<KeyboardMan>().fireButtonCG = fire.GetComponent<CanvasGroup>();
        GameObject stickHolder = Ui("Touchstick", bar0, 150, 150);
        stickHolder.GetComponent<RectTransform>().rect = new Rect(0, 0, 300, 300);
        JoystickMan joystick = Ui("Stick", stickHolder.transform).AddComponent<JoystickMan>();
        joystick.moveRangeX = 20;
        joystick.moveRangeY = 20;
        GameObject pad = Ui("Touchpad", bar0, 150, 150);
        pad.GetComponent<RectTransform>().rect = new Rect(0, 0, 300, 300);
        TouchstickMan touchstick = Ui("Stick", pad.transform).AddComponent<TouchstickMan>();
        touchstick.moveRange = 20;
        pad.AddComponent<TouchstickPadMan>().touchMan = touchstick;
        // lv.ControlTypes holds the three control objects in this order: keyboard, joystick
        // holder, touchpad.
        lv.ControlTypes = new[] { keyboard, stickHolder, pad };
        lv.hullBtnImage = Btn(bar0, "BtnRepair", "REPAIR", () => hudMan.btnRepair()).GetComponent<Image>();
        lv.energyBtnImage = Btn(bar0, "BtnRecharge", "RECHARGE", () => hudMan.btnRecharge()).GetComponent<Image>();
        Transform items = Ui("Items", bar0).transform;
        // The item buttons start with empty captions; ShopMan gets their Text components through
        // these fields.
        shop.itemRepairText = Btn(items, "BtnUseRepair", "", () => shop.UseRepair()).transform.Find("Text").GetComponent<Text>();
        shop.itemRechargeText = Btn(items, "BtnUseRecharge", "", () => shop.UseRecharge()).transform.Find("Text").GetComponent<Text>();
        shop.itemTeleText = Btn(items, "BtnUseTele", "", () => shop.UseTele()).transform.Find("Text").GetComponent<Text>();
        GameObject endHolder = Ui("EndGameHolder", bar0);

        GameObject window = Ui("MenuWindow", menu.transform);
        window.AddComponent<StartClosed>();
        Transform tabs = Ui("Tabs", window.transform).transform;
        Label(tabs, "Title");
        string[] titles = { "INVENTORY", "SHOP", "SETTINGS", "LOG" };
        string[] tabNames = { "TabInventory", "TabShop", "TabSettings", "TabLog" };
        Transform tabButtons = Ui("TabButtons", window.transform).transform;
        // n copies i so each listener keeps its own tab index; capturing i itself would give every
        // button the value 4 left after the loop.
        for (int i = 0; i < titles.Length; i++)
        {
            int n = i;
            // hudMan.tabs and the tab buttons are built in the same order, so tab index n matches
            // button n.
            hudMan.tabs.Add(new HudMan.Tab { title = titles[i], tab = Ui(tabNames[i], tabs) });
            Btn(tabButtons, "Btn" + titles[i], titles[i], () => hudMan.SwitchTab(n));
        }
        // Host.PrintNotes lists the children of Menu/NoteHolder.
        Ui("NoteHolder", menu.transform);

        // Inventory tab.
        Transform tabInv = tabs.Find("TabInventory");
        Label(Ui("Information", tabInv).transform, "Text", "ITEM INFORMATION");
        inv.cargoCurrentConst = Label(tabInv, "CargoCurrent", "0");
        // TextMatchSize on the tab's cargo count points at the HUD cargo count.
        inv.cargoCurrentConst.gameObject.AddComponent<TextMatchSize>().textToMatch = inv.cargoCurrent;
        shop.cagroMaxTextConst = Label(tabInv, "CargoMax");
        Transform slots = Ui("Slots", tabInv).transform;
        // drop and sell are later handed to every core's dock as lootEject and lootSell.
        GameObject drop = Btn(tabInv, "BtnDrop", "DROP", () => inv.DropLoot()).gameObject;
        GameObject sell = Btn(tabInv, "BtnSell", "SELL", () => inv.SellLoot()).gameObject;

        // Shop tab: the upgrade and item screens.
        Transform tabShop = tabs.Find("TabShop");
        Label(Ui("ShopUnavailable", tabShop).transform, "Text", "Shop unavailable: dock at a core");
        Transform shopMain = Ui("ShopMain", tabShop).transform;
        // The upgrade screen doubles as shop.top and as the first entry of screenList.
        shop.top = Ui("Upgrades", shopMain).transform;
        UnityAction[] upgrades = { () => shop.UpgradeHull(), () => shop.UpgradeEnergy(), () => shop.UpgradeCargo(), () => shop.UpgradeWep() };
        string[] kinds = { "Hull", "Energy", "Cargo", "Weapon" };
        // upgrades and kinds are parallel. Each kind gets four labels and a BtnBuy with a Cost
        // label under the button, which Show prints because only the child named Text is skipped.
        for (int i = 0; i < kinds.Length; i++)
        {
            Transform k = Ui(kinds[i], shop.top).transform;
            foreach (string field in new[] { "CurrentName", "CurrentValue", "NextName", "NextValue" })
            {
                Label(k, field);
            }
            Label(Btn(k, "BtnBuy", "BUY", upgrades[i]).transform, "Cost");
        }
        shop.itemScreen = Ui("Items", shopMain);
        UnityAction[] buys = { () => shop.BuyRepair(), () => shop.BuyRecharge(), () => shop.BuyTele() };
        string[] itemNames = { "Repair", "Recharge", "Tele" };
        // Item buy buttons follow the same pattern, with buys and itemNames parallel.
        for (int i = 0; i < itemNames.Length; i++)
        {
            Label(Btn(Ui(itemNames[i], shop.itemScreen.transform).transform, "BtnBuy", "BUY", buys[i]).transform, "Cost");
        }
        shop.screenList = new List<ShopMan.Screen>
        {
            new ShopMan.Screen { screenTitle = "Upgrades", screenObject = shop.top.gameObject },
            new ShopMan.Screen { screenTitle = "Items", screenObject = shop.itemScreen }
        };
        // The screen switch button's caption Text goes to shop.buttonText.
        shop.buttonText = Btn(shopMain, "BtnScreen", "", () => shop.SwitchScreen()).transform.Find("Text").GetComponent<Text>();

        // Settings tab.
        Transform tabSet = tabs.Find("TabSettings");
        // The in-game settings button is the first entry; the intro settings button is added
        // further down, and both call the same method.
        lv.controlSchemeText = new List<Text> { Btn(tabSet, "BtnControlScheme", "", () => lv.BtnSwitchControlScheme()).transform.Find("Text").GetComponent<Text>() };
        // The list starts with the in-game display; the intro settings add a second Volume and a
        // second Music display to these same lists.
        save.volumeDisplays = new List<GameObject> { Display(tabSet, "Volume", false, v => save.Volume = v) };
        mp.displays = new List<GameObject> { Display(tabSet, "Music", true, v => mp.Volume = v) };
        Btn(tabSet, "BtnNextTrack", ">", () => mp.ChangeTrack(true));
        Btn(tabSet, "BtnPrevTrack", "<", () => mp.ChangeTrack(false));
        Btn(tabSet, "BtnStopStart", "STOP/START", () => mp.StopStartTrack());
        lv.selfDestructImg = Btn(tabSet, "BtnSelfDestruct", "SELF-DESTRUCT", () => lv.BtnSelfDestruct()).GetComponent<Image>();
        Btn(tabSet, "BtnLoad", "LOAD", () => save.BtnLoad());
        Btn(tabSet, "BtnExit", "EXIT", () => lv.ExitGame());

        // Log tab and the quest chain.
        Transform tabLog = tabs.Find("TabLog");
        // QuestMan and LogMan share one object under the root, and every quest object is made as
        // its child.
        GameObject questHolder = Make("QuestMan", top, typeof(QuestMan), typeof(LogMan));
        QuestMan qm = questHolder.GetComponent<QuestMan>();
        LogMan log = questHolder.GetComponent<LogMan>();
        log.textBox = Label(tabLog, "Message");
        log.hudMan = hudMan;
        // The log button's two icon children go to log.icnPlay and log.icnStop.
        Button logBtn = Btn(tabLog, "BtnLog", "", () => log.LogBtn());
        log.icnPlay = Ui("IconPlay", logBtn.transform);
        log.icnStop = Ui("IconStop", logBtn.transform);
        qm.gps = targeted;
        qm.EndGameHolder = endHolder;
        qm.endBtnTxt = Label(endHolder.transform, "Text", "[GLITCH ON BOARD]");
        qm.endBtnImg = Btn(endHolder.transform, "BtnEndGame", "DEPLOY", () => qm.EndGame()).gameObject;
        // The DEPLOY button starts inactive, so Show and GameObject.Find skip it until something
        // activates it.
        qm.endBtnImg.SetActive(false);

        // The intro menu.
        GameObject intro = Ui("IntroMenu", top);
        // IntroMenuMan gets the intro's background, title, motd and screen holder, with Play as
        // its start screen and Support as its support screen.
        IntroMenuMan introMan = intro.AddComponent<IntroMenuMan>();
        lv.introMenu = intro;
        introMan.bg = Ui("Background", intro.transform);
        introMan.title = Label(intro.transform, "Title");
        introMan.motd = Label(intro.transform, "Motd");
        introMan.screenHolder = Ui("ScreenHolder", intro.transform);
        Transform play = Ui("Play", introMan.screenHolder.transform).transform;
        introMan.startScreen = play.gameObject;
        Btn(play, "BtnStart", "START", () => save.BtnStartGame());
        Transform marks = Ui("FileMarks", play).transform;
        ObjectSwitcher switcher = play.gameObject.AddComponent<ObjectSwitcher>();
        switcher.objParent = marks.gameObject;
        // FILE 1 to FILE 3: n keeps each button's own number; the button chooses that save file
        // and then switches FileMarks to the matching mark.
        for (int i = 1; i <= 3; i++)
        {
            int n = i;
            GameObject mark = Ui("Mark" + n, marks);
            Btn(play, "BtnFile" + n, "FILE " + n, () =>
            {
                save.BtnChooseGame(n);
                switcher.SwitchObj(mark);
            });
        }
        Btn(play, "BtnClear", "CLEAR FILE", () => save.BtnClearGame());
        Button testing = Btn(play, "BtnTesting", "", () => save.SwitchTesting());
        // DisableOutsideEditor on the testing button has android set to true.
        testing.gameObject.AddComponent<DisableOutsideEditor>().android = true;
        Label(play, "Version").gameObject.AddComponent<versionText>();
        Transform support = Ui("Support", introMan.screenHolder.transform).transform;
        introMan.supportScreen = support.gameObject;
        Transform settings = Ui("Settings", introMan.screenHolder.transform).transform;
        // Support is reached with SwitchScreen(false), Settings by passing the Settings object,
        // and both BACK buttons call SwitchScreen(true).
        Btn(play, "BtnSupport", "SUPPORT", () => introMan.SwitchScreen(false));
        Btn(play, "BtnSettings", "SETTINGS", () => introMan.SwitchScreen(settings.gameObject));
        Purchaser purchaser = root.GetComponent<Purchaser>();
        // Support buttons go to IntroMenuMan, to Purchaser on the root, and to the ad component on
        // the root.
        Btn(support, "BtnShare", "SHARE", () => introMan.btnShare());
        Btn(support, "BtnOpenPage", "WEBSITE", () => introMan.btnOpenPage("http://studio.example/productions/games/secret-of-the-cores/"));
        Btn(support, "BtnDonate0060", "DONATE 0.60", () => purchaser.BuyConsDon0060());
        Btn(support, "BtnDonate0140", "DONATE 1.40", () => purchaser.BuyConsDon0140());
        Btn(support, "BtnDonate0300", "DONATE 3.00", () => purchaser.BuyConsDon0300());
        Btn(support, "BtnDonate0800", "DONATE 8.00", () => purchaser.BuyConsDon0800());
        Btn(support, "BtnRestore", "RESTORE", () => purchaser.RestorePurchases());
        Btn(support, "BtnWatchAd", "WATCH AD", () => root.GetComponent<ShowUnityAds>().ShowAd(false));
        Btn(support, "BtnBack", "BACK", () => introMan.SwitchScreen(true));
        // Captions of the ads and fast UI buttons start empty and are handed to SaveMan.
        save.adsBtnText = Btn(settings, "BtnAds", "", () => save.BtnSwitchAds()).transform.Find("Text").GetComponent<Text>();
        save.fastMenuBtnTxt = Btn(settings, "BtnFastUI", "", () => save.BtnSwitchFastUI()).transform.Find("Text").GetComponent<Text>();
        Btn(settings, "BtnDefaults", "DEFAULT SETTINGS", () => save.BtnDefaultSettings());
        // Second control scheme caption, so lv.controlSchemeText ends with two entries: in-game
        // first, intro second.
        lv.controlSchemeText.Add(Btn(settings, "BtnControlScheme", "", () => lv.BtnSwitchControlScheme()).transform.Find("Text").GetComponent<Text>());
        save.volumeDisplays.Add(Display(settings, "Volume", false, v => save.Volume = v));
        mp.displays.Add(Display(settings, "Music", true, v => mp.Volume = v));
        Btn(settings, "BtnSignIn", "SIGN IN/OUT", () => lv.GoogPlaySignInOut());
        Btn(settings, "BtnAchievements", "ACHIEVEMENTS", () => lv.GoogPlayAchis());
        Btn(settings, "BtnLeaderboard", "LEADERBOARD", () => lv.GoogPlayLeaderboard());
        Btn(settings, "BtnBack", "BACK", () => introMan.SwitchScreen(true));

        // The credits.
        GameObject credits = Ui("Credits", top);
        // The credits Animator goes to lv.CreditsHolder. Its clips show Roll for 20 s and then
        // hide it for 2 s.
        lv.CreditsHolder = credits.AddComponent<Animator>();
        lv.CreditsHolder.clips = new List<AnimationClip>
        {
            new AnimationClip { name = "Credits", length = 20, show = "Roll" },
            new AnimationClip { name = "CreditsEnd", length = 2, hide = "Roll" }
        };
        GameObject roll = Ui("Roll", credits.transform);
        Label(roll.transform, "Text", "SECRET OF THE CORES - THANK YOU FOR PLAYING");
        Btn(roll.transform, "BtnContinue", "CONTINUE", () => lv.ContinueCredits());
        // Roll starts inactive, so its text and CONTINUE button stay out of Show until the credits
        // run.
        roll.SetActive(false);

        // The five cores, each with its dock, its zone and (core 0) the explosion clip.
        Transform coreList = Make("CoreList", top).transform;
        AudioClip dockSound = Clip("dock", 1);
        // For each core: a BoundaryColour sprite, a Shine/Main/Core sprite chain, and a Station
        // holding a trigger Dock of radius 10 and a Transmitter. A Zone trigger of radius 60 comes
        // last.
        for (int i = 0; i < 5; i++)
        {
            GameObject core = Make("Core" + i, coreList);
            core.transform.localPosition = CorePositions[i];
            Make("BoundaryColour", core.transform, typeof(SpriteRenderer));
            Make("Core", Make("Main", Make("Shine", core.transform).transform).transform, typeof(SpriteRenderer));
            GameObject station = Make("Station", core.transform);
            GameObject dock = Make("Dock", station.transform, typeof(Rigidbody2D), typeof(baseMan));
            Circle(dock, 10, true);
            // Each dock's baseMan gets its core index and colour from the parallel arrays, so
            // Core2 uses CoreColours[2].
            baseMan b = dock.GetComponent<baseMan>();
            b.coreNum = i;
            b.coreColour = CoreColours[i];
            b.soundEnterExit = dockSound;
            // Every dock shares the same shop objects and loot buttons.
            b.shopMain = shopMain.gameObject;
            b.shopUnavailable = tabShop.Find("ShopUnavailable").gameObject;
            b.lootEject = drop;
            b.lootSell = sell;
            transmitterAnim tr = Make("Transmitter", station.transform, typeof(SpriteRenderer), typeof(AudioSource), typeof(transmitterAnim)).GetComponent<transmitterAnim>();
            tr.TransOn = new Sprite("transmitter-on");
            tr.TransOff = new Sprite("transmitter-off");
            tr.GetComponent<AudioSource>().clip = Clip("transmit", 0.5f);
            Circle(Make("Zone", core.transform, typeof(BoundaryBase)), 60, true);
            if (i == 0)
            {
                // Only core 0 gets an Animator, holding one 3 s explodeCore clip.
                core.AddComponent<Animator>().clips = new List<AnimationClip> { new AnimationClip { name = "explodeCore", length = 3 } };
            }
        }

        // Quests: first, repair, reach core 1, credits, the glitch, home, final.
        var quest = new Func<Type, string, int, QuestParent>((type, message, core) =>
        {
            // Each quest is a QuestMan child named after its type, placed at its core's position,
            // with its message and a 20 s log clip named after the type. The two Q0 quests
            // therefore share the name Q0.
            GameObject q = Make(type.Name, questHolder.transform, type);
            q.transform.position = CorePositions[core];
            QuestParent p = (QuestParent)q.GetComponent(type);
            p.mes = message;
            p.aud = Clip(type.Name + "-log", 20);
            // Every quest starts inactive.
            q.SetActive(false);
            return p;
        });
        // The quest builder returns QuestParent, so each quest is cast to its own type before its
        // type's fields are set; glitch and final keep the base type because only base fields are
        // set on them.
        var first = (firstQuest)quest(typeof(firstQuest), "Systems critical. Dock at the core below to make repairs.", 0);
        Circle(first.gameObject, 8, true);
        var repair = (Q1)quest(typeof(Q1), "Repair the hull above 90 percent.", 0);
        repair.helpers = new List<Image> { lv.hullBtnImage };
        // Placed at core 1 with targetCorNum 1; home uses core 0 for both.
        var reach = (Q0)quest(typeof(Q0), "A signal comes from the green core. Follow the pointer.", 1);
        reach.targetCorNum = 1;
        reach.achiCode = GPachi.achievement_epsilon;
        reach.skipAd = true;
        Circle(reach.gameObject, 8, true);
        var earn = (Q2)quest(typeof(Q2), "Mine and sell until you hold 1000 credits.", 0);
        earn.creditGoal = 1000;
        var glitch = quest(typeof(Q3), "Find the glitch in the deep field.", 0);
        var home = (Q0)quest(typeof(Q0), "Bring the glitch home to the blue core.", 0);
        home.targetCorNum = 0;
        home.achiCode = GPachi.achievement_omega;
        home.skipAd = true;
        home.hitSound = Clip("core-hum", 2);
        Circle(home.gameObject, 8, true);
        var final = quest(typeof(finalQuest), "Deploy the glitch into the core.", 0);
        // The list order is the order of the chain, and each entry is the quest's GameObject
        // rather than its script.
        qm.mainQuests = new List<GameObject> { first.gameObject, repair.gameObject, reach.gameObject, earn.gameObject, glitch.gameObject, home.gameObject, final.gameObject };

        // Prefabs.
        GameObject hitExplosion = Explosion("HitExplosion");
        GameObject astExplosion = Explosion("AsteroidExplosion");
        GameObject boltHit = Make("BoltHit", null, typeof(RandomExplosionMan));
        boltHit.GetComponent<RandomExplosionMan>().clips = new List<AudioClip> { Clip("hit1", 0.4f), Clip("hit2", 0.4f) };
        GameObject teleEffect = Make("TeleEffect", null, typeof(ParticleSystem), typeof(ParticleMan), typeof(Destroy));

        // The note prefab carries a Text and NoteMan and goes to ObjectFactory.noteObject;
        // PrintNotes prints the Text of each note found under the holder.
        var note = Ui("Note", null);
        EngineLoop.MakePrefab(note);
        note.AddComponent<Text>();
        note.AddComponent<NoteMan>();
        root.GetComponent<ObjectFactory>().noteObject = note;
        root.GetComponent<ObjectFactory>().achiUnlocked = Clip("achievement", 1);

        // shipNames, hulls and hullCosts are parallel: ship i pairs with hull upgrade i, so Plated
        // Hull is Ship1 with hull 200 at cost 400.
        string[] shipNames = { "Scrap Hull", "Plated Hull", "Armoured Hull" };
        float[] hulls = { 100, 200, 400 };
        int[] hullCosts = { 0, 400, 1500 };
        shop.ships = new List<GameObject>();
        shop.hullUpgrades = new List<ShopMan.Upgrade>();
        for (int i = 0; i < shipNames.Length; i++)
        {
            // Ship prefabs are tagged Player and have a solid circle of radius 1.5.
            GameObject ship = Make("Ship" + i, null, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(PlMan));
            ship.tag = "Player";
            Circle(ship, 1.5f, false);
            ship.GetComponent<Animator>().clips = new List<AnimationClip> { new AnimationClip { name = "explodeShip", length = 1.5f } };
            AudioSource thruster = ship.GetComponent<AudioSource>();
            thruster.clip = Clip("thruster", 2);
            thruster.loop = true;
            // The looping thruster sound is started on the prefab itself.
            thruster.Play();
            PlMan pl = ship.GetComponent<PlMan>();
            // Acceleration grows by 5 per ship: 20, 25 and 30.
            pl.accelSpeed = 20 + 5 * i;
            pl.turnSpeed = 4;
            pl.accelDrag = 0.02f;
            pl.sounds = new List<AudioClip> { Clip("pickup", 0.3f) };
            pl.lowHullSound = Clip("low-hull", 1);
            pl.lowEnergySound = Clip("low-energy", 1);
            pl.regenSFXStart = Clip("regen-start", 1);
            pl.regenSFXEnd = Clip("regen-end", 1);
            pl.hitExplosionPrefab = hitExplosion;
            pl.teleEffect = teleEffect;
            pl.teleSound = Clip("teleport", 3);
            // Two gun points and two thrust points mirror each other across the ship's centre
            // line.
            Transform guns = Make("GunPoints", ship.transform).transform;
            Make("Gun0", guns).transform.localPosition = new Vector3(-0.6f, 1.6f, 0);
            Make("Gun1", guns).transform.localPosition = new Vector3(0.6f, 1.6f, 0);
            Transform thrust = Make("ThrustPoints", ship.transform).transform;
            Make("Thrust0", thrust).transform.localPosition = new Vector3(-0.5f, -1.4f, 0);
            Make("Thrust1", thrust).transform.localPosition = new Vector3(0.5f, -1.4f, 0);
            // Each ship gets a LootMag child with a trigger circle of radius 3.
            GameObject mag = Make("LootMag", ship.transform, typeof(LootMag));
            Circle(mag, 3, true);
            shop.ships.Add(ship);
            shop.hullUpgrades.Add(new ShopMan.Upgrade { name = shipNames[i], value = hulls[i], cost = hullCosts[i] });
        }

        // The five trail scripts are parallel to cellNames, energies and energyCosts, so trail i
        // pairs with energy upgrade i.
        Type[] trailScripts = { typeof(thrust0), typeof(thrust1), typeof(thrust3), typeof(thrust4), typeof(thrust5) };
        string[] cellNames = { "Cell Mk1", "Cell Mk2", "Cell Mk3", "Fusion Cell", "Core Cell" };
        float[] energies = { 1000, 1600, 2500, 4000, 6000 };
        int[] energyCosts = { 0, 500, 1500, 4000, 9000 };
        shop.trails = new List<GameObject>();
        shop.energyUpgrades = new List<ShopMan.Upgrade>();
        for (int i = 0; i < trailScripts.Length; i++)
        {
            GameObject trail = Make("Trail" + i, null, trailScripts[i]);
            foreach (string part in new[] { "Glow", "Shower" })
            {
                // Each trail has a Glow and a Shower particle child.
                Make(part, trail.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(DisableInactiveParticles));
            }
            shop.trails.Add(trail);
            shop.energyUpgrades.Add(new ShopMan.Upgrade { name = cellNames[i], value = energies[i], cost = energyCosts[i] });
        }

        // The first upgrade of each kind costs 0; cargo capacity doubles per step: 10, 20, 40.
        shop.cargoUpgrades = new List<ShopMan.Upgrade>
        {
            new ShopMan.Upgrade { name = "Small Hold", value = 10, cost = 0 },
            new ShopMan.Upgrade { name = "Cargo Pod", value = 20, cost = 300 },
            new ShopMan.Upgrade { name = "Freight Bay", value = 40, cost = 1200 }
        };
        shop.wepUpgrades = new List<ShopMan.Upgrade>
        {
            new ShopMan.Upgrade { name = "Laser", value = 5, cost = 0 },
            new ShopMan.Upgrade { name = "Laser Mk2", value = 9, cost = 600 },
            new ShopMan.Upgrade { name = "Photon Pulse", value = 16, cost = 2000 }
        };
        shop.itemRepairCost = 150;
        shop.itemRechargeCost = 100;
        shop.itemTeleCost = 200;

        GameObject laser = Bolt("Laser", typeof(BulletMan), boltHit);
        GameObject pulse = Bolt("PhotonPulse", typeof(BulletPhotonPulse), boltHit);
        // Laser and Laser Mk2 fire the same laser bolt and differ in fire rate and sounds; Photon
        // Pulse fires the pulse bolt.
        wep.weapons = new List<WeaponMan.Weapon>
        {
            new WeaponMan.Weapon { name = "Laser", fireRate = 0.25f, bullet = laser, fireSounds = new List<AudioClip> { Clip("laser1", 0.3f), Clip("laser2", 0.3f) } },
            new WeaponMan.Weapon { name = "Laser Mk2", fireRate = 0.2f, bullet = laser, fireSounds = new List<AudioClip> { Clip("laser1", 0.3f) } },
            new WeaponMan.Weapon { name = "Photon Pulse", fireRate = 0.4f, bullet = pulse, fireSounds = new List<AudioClip> { Clip("pulse", 0.5f) } }
        };

        AstSpawn spawn = asteroids.GetComponent<AstSpawn>();
        spawn.asteroidModels = new List<GameObject>();
        foreach (string rock in new[] { "RockA", "RockB" })
        {
            // Rocks are tagged enemy, with solid circles of radius 0.5; useAutoMass with density
            // 1.5 sets their mass from collider size.
            GameObject a = Make(rock, null, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AstMan));
            a.tag = "enemy";
            a.GetComponent<Rigidbody2D>().useAutoMass = true;
            a.GetComponent<Rigidbody2D>().density = 1.5f;
            Circle(a, 0.5f, false);
            a.GetComponent<AstMan>().explosion = astExplosion;
            spawn.asteroidModels.Add(a);
        }

        // The loot table (distances on the half-distance scale of LvMan.dist / 2).
        var table = new (string name, int value, float min, float max, string text)[]
        {
            ("Iron Ore", 10, -500, 3000, "Common ore from the inner field."),
            ("Copper Ore", 20, 1000, 5000, "Soft ore that conducts well."),
            ("Silver Ore", 40, 2500, 7000, "Bright ore found past the first cores."),
            ("Gold Ore", 80, 4000, 9000, "Dense ore of the middle field."),
            ("Platinum Ore", 150, 6000, 11000, "Rare ore of the deep field."),
            ("Iridium", 300, 8000, 13000, "The rarest ore, near the edge."),
            ("Scrap Metal", 15, -500, 4000, "Remains of older ships."),
            ("Fuel Cell", 25, 0, 6000, "A spent cell that still sells."),
            ("Data Core", 60, 2000, 8000, "Memory of a lost probe."),
            ("Crystal", 100, 3000, 10000, "A crystal that hums in the dark."),
            ("Alien Relic", 200, 5000, 12000, "Nobody knows who made it."),
            ("Glitch", 0, 9000, 11000, "Something that should not exist.")
        };
        // Each table row gives a loot prefab, a slot in the inventory tab, and an InvMan.Loot at
        // the same index.
        inv.loots = new List<InvMan.Loot>();
        for (int i = 0; i < table.Length; i++)
        {
            GameObject item = Make("Loot" + i, null, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(LootMan));
            // The first six rows, Iron Ore to Iridium, get MineralLayer 15; from Scrap Metal (i =
            // 6) onward they get LootLayer 14.
            item.layer = i < 6 ? MineralLayer : LootLayer;
            // LootMan.index matches the row, so it also matches the item's position in inv.loots.
            item.GetComponent<LootMan>().index = i;
            item.GetComponent<Rigidbody2D>().mass = 0.5f;
            item.GetComponent<Rigidbody2D>().drag = 0.5f;
            Circle(item, 0.8f, true);
            int n = i;
            GameObject display = Ui("Slot" + i, slots);
            // n keeps each slot's own index for ChangeInfo, just as in the tab loop.
            display.AddComponent<Button>().onClick.AddListener(() => inv.ChangeInfo(n));
            Ui("Image", display.transform).AddComponent<Image>().sprite = new Sprite(table[i].name);
            Label(display.transform, "Text");
            // The table's min and max become minSpawnDist and maxSpawnDist; Glitch, with value 0,
            // only has the 9000 to 11000 band.
            inv.loots.Add(new InvMan.Loot { name = table[i].name, item = item, display = display, value = table[i].value, minSpawnDist = table[i].min, maxSpawnDist = table[i].max, description = table[i].text });
        }

        // Sounds and settings of the managers.
        save.gameSettings = new SaveMan.GameSettings();
        // SaveMan starts with default settings and default game variables before loading.
        save.current = new SaveMan.GameVars();
        save.failPay = Clip("fail", 0.5f);
        lv.dangerSound = Clip("danger", 2);
        inv.creditSFX = Clip("credit", 0.2f);
        inv.dropSound = Clip("drop", 0.3f);

        // Load comes last, so every field wired above is in place before any script's Awake or
        // OnEnable reads it.
        EngineLoop.Load(root, typeof(LvMan), typeof(MusicPlayer), typeof(ObjectFactory), typeof(SaveMan));
        return root;
    }

    /// <summary>
    /// Makes a bolt prefab; the cast requires script to be BulletMan or derived from it, as
    /// BulletPhotonPulse is used here.
    /// </summary>
    static GameObject Bolt(string name, Type script, GameObject hit)
    {
        GameObject bolt = Make(name, null, typeof(Rigidbody2D), script);
        Circle(bolt, 0.3f, true);
        ((BulletMan)bolt.GetComponent(script)).speed = 60;
        ((BulletMan)bolt.GetComponent(script)).explosion = hit;
        // A Bolt child carries the sprite and the bulletRotator.
        Make("Bolt", bolt.transform, typeof(SpriteRenderer), typeof(bulletRotator));
        return bolt;
    }
}
