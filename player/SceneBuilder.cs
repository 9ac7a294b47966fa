/*
 * Creates the game's whole object tree in code, under two roots, Scene and Prefabs, both made
 * inactive first. Build fills Scene with the camera, audio, resource and controller objects and a
 * 1080 by 1920 canvas whose children are the game's screens, and sets each controller's fields and
 * button callbacks. It then gives ResController its sprite atlases, prefab templates and audio
 * clips. Node makes every object with its parent, local position, size and own active flag, and
 * AddButton, AddImage and AddLabel add components to it. Scene is switched on as the very last
 * step, and nothing here switches Prefabs on.
 */
using System.Linq;
using Sunflower;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Builds the main scene and the prefabs in code, as the scene asset would hold them; the art is blank
/// placeholders. Everything is built inactive and wired before the scene is activated, so Awake and Start
/// run as in Unity. The prefabs stay below an inactive root, as assets outside the scene.
/// </summary>
public static class SceneBuilder {
    /// <summary>
    /// Forty-five sprite names: planet0 to planet9, two icons, three boxes, then five parts for
    /// each of six monsters, so i = 2 gives monster2_form0 through monster2_right_shell.
    /// </summary>
    static readonly string[] MainSprites = Enumerable.Range(0, 10).Select(i => "planet" + i)
        .Concat(new[] { "ic_snow", "ic_fire", "box_01", "box_02", "box_03" })
        .Concat(Enumerable.Range(0, 6).SelectMany(i => new[] { "_form0", "_form1", "_form2", "_left_shell", "_right_shell" }
                                                        .Select(part => "monster" + i + part)))
        .ToArray();
    static readonly string[] MenuSprites = { "bg_tab01", "bg_tab02", "bg_mo01", "bg_mo02", "bg_mo03", "switch_on01", "switch_off01" };

    public static void Build() {
        // Prefabs is created inactive and this class never activates it, so every template built
        // under it stays inactive in the hierarchy.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var scene = new GameObject("Scene");
        // Scene stays inactive while its children are added and wired, and only the last step of
        // Build turns it on.
        scene.SetActive(false);

        var camera = Node("Main Camera", scene.transform).AddComponent<Camera>();
        var audio = Node("Audio", scene.transform);
        // The Audio object carries two AudioSource components: the first starts with the music
        // clip, the second with none.
        audio.AddComponent<AudioSource>().clip = new AudioClip("music");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioController>();
        var res = Node("Res", scene.transform).AddComponent<ResController>();
        var g = Node("G", scene.transform).AddComponent<G>();

        // The canvas is 1080 by 1920, and positions below are local offsets from a parent's
        // centre, so y = 900 on the canvas sits near its top edge and y = -750 near its bottom.
        var canvasObject = Node("Canvas", scene.transform, 1080, 1920);
        var canvas = canvasObject.AddComponent<Canvas>();
        canvasObject.AddComponent<CanvasScaler>();
        var main = canvasObject.AddComponent<MainSceneController>();
        canvasObject.AddComponent<ViewController>().canvas = canvas;
        g.mainCamera = camera;
        g.mainCanvas = canvas;

        BuildSolarSystem(canvas.transform);
        BuildInfo(canvas.transform);
        var time = Node("Time", canvas.transform, 200, 60, 0, 900);
        main.timeController = time.AddComponent<TimeController>();
        main.timeController.txtTime = AddLabel(time, "00:00");
        BuildBand(canvas.transform);
        // The settings button sits at the top right, and its Image comes from AddButton.
        AddButton(Node("Setting", canvas.transform, 80, 80, 480, 900), main.OnBtnCbSetting);
        // Intro is added last, so it is the canvas's final child and, being full-screen, is drawn
        // over the screens built before it.
        BuildIntro(canvas.transform);

        // Both atlases are filled with blank 200 by 200 sprites that carry only the listed names.
        res.mainAtlas = new SpriteAtlas(MainSprites.Select(name => new Sprite(name, new Vector2(200, 200))));
        res.menuAndViewAtlas = new SpriteAtlas(MenuSprites.Select(name => new Sprite(name, new Vector2(200, 200))));
        // Each template is built under the inactive Prefabs root, and each field holds that
        // template's root object.
        res.pfbPauseMenuView = PauseMenu(prefabs.transform);
        res.pfbGameClearResultView = GameClearResult(prefabs.transform);
        res.pfbGameOverView = GameOver(prefabs.transform);
        res.pfbStaffView = Staff(prefabs.transform);
        res.pfbHelpView = Help(prefabs.transform);
        res.pfbGalleryView = Gallery(prefabs.transform);
        res.pfbLeaderboardView = Leaderboard(prefabs.transform);
        res.pfbGalleryViewItem = GalleryItem(prefabs.transform);
        res.pfbHistoryItem = HistoryItem(prefabs.transform);
        res.pfbMonster = Monster(prefabs.transform);
        res.pfbBandBox = BandBox(prefabs.transform);
        // The clips are empty apart from their names, which are what the audio listing prints.
        res.adClick = new AudioClip("click");
        res.adFailure = new AudioClip("failure");
        res.adMonsterInvade = new AudioClip("invade");
        res.adMonsterJump = new AudioClip("jump");
        res.adMonsterRecall = new AudioClip("recall");
        res.adMonsterRipe = new AudioClip("ripe");
        res.adVictory = new AudioClip("victory");

        scene.SetActive(true);
    }

    static void BuildSolarSystem(Transform parent) {
        // The solar system panel is 1080 by 1200 and raised 200 above the canvas centre.
        var solarObject = Node("SolarSystem", parent, 1080, 1200, 0, 200);
        var solar = solarObject.AddComponent<SolarSystemController>();
        solar.tfPlanets = Node("Planets", solarObject.transform).transform;
        for (int i = 0; i < 10; i++) {
            // Planets sit in five rows of two: even i goes left at x = -250, odd i right at 250,
            // and integer division gives y = 480 - (i / 2) * 240, so Planet0 and Planet1 share y =
            // 480 and Planet8 and Planet9 share y = -480.
            var planetObject = Node("Planet" + i, solar.tfPlanets, 200, 200, i % 2 == 0 ? -250 : 250, 480 - i / 2 * 240);
            var planet = planetObject.AddComponent<PlanetController>();
            // The planet object is its own button; AddButton gives it an Image since it has none
            // yet.
            AddButton(planetObject, planet.OnBtnCbRecall);
            // Appearance, OccupiedBg, Price and WaitToUnlock are created inactive, while
            // Temperature and Lock start active.
            planet.imgPlanetAppearance = AddImage(Node("Appearance", planetObject.transform, 200, 200, 0, 0, false));
            planet.imgTemp = AddImage(Node("Temperature", planetObject.transform, 64, 64, 80, 80));
            planet.imgOccupiedByBg = AddImage(Node("OccupiedBg", planetObject.transform, 200, 200, 0, 0, false));
            planet.txtCurrentPrice = AddLabel(Node("Price", planetObject.transform, 200, 40, 0, -120, false), "");
            planet.tfWaitToUnlockRoot = RectOf(Node("WaitToUnlock", planetObject.transform, 200, 200, 0, 0, false));
            // Threshold, TotalPower and PowerBar are children of WaitToUnlock, so they show and
            // hide with it.
            planet.txtUnlockThreshold = AddLabel(Node("Threshold", planet.tfWaitToUnlockRoot, 200, 40, 0, 40), "");
            planet.txtTotalPower = AddLabel(Node("TotalPower", planet.tfWaitToUnlockRoot, 200, 40), "0");
            planet.slTotalPower = Node("PowerBar", planet.tfWaitToUnlockRoot, 180, 20, 0, -40).AddComponent<Slider>();
            planet.tfLockRoot = RectOf(AddImage(Node("Lock", planetObject.transform, 200, 200)).gameObject);
            // The placeholder has zero size and only marks a point 60 below the planet's centre.
            planet.tfmPlaceIndicatorPlaceHolder = Node("PlaceHolder", planetObject.transform, 0, 0, 0, -60).transform;
        }
        // The indicator belongs to SolarSystem, not to Planets, and as a later sibling it is drawn
        // above all ten planets.
        var indicator = AddImage(Node("PlaceIndicator", solarObject.transform, 80, 80));
        // Its animator gets a single Reveal state of 0.3 seconds that may start from any state.
        indicator.gameObject.AddComponent<Animator>().states["Reveal"] = new AnimatorState { length = 0.3f, fromAnyState = true };
        solar.tfPlaceIndicator = indicator.rectTransform;
    }

    static void BuildInfo(Transform parent) {
        // The info bar sits at the top left, with the wallet label 40 right of its centre and the
        // icon 100 left of it.
        var info = Node("Info", parent, 400, 80, -300, 900).AddComponent<InfoController>();
        info.txtWalletValue = AddLabel(Node("Wallet", info.transform, 200, 60, 40), "0");
        info.imgWalletIcon = AddImage(Node("WalletIcon", info.transform, 60, 60, -100));
        info.ptcWalletGain = Node("WalletGain", info.transform).AddComponent<ParticleSystem>();
    }

    static void BuildBand(Transform parent) {
        // The band runs along the bottom; the Image on the band object itself becomes imgBand, and
        // Boxes is a same-size container laid over it.
        var bandObject = Node("Band", parent, 1080, 200, 0, -750);
        var band = bandObject.AddComponent<BandController>();
        band.imgBand = AddImage(bandObject);
        band.rtBandBoxs = RectOf(Node("Boxes", bandObject.transform, 1080, 200));
    }

    static void BuildIntro(Transform parent) {
        var introObject = Node("Intro", parent, 1080, 1920);
        var intro = introObject.AddComponent<IntroController>();
        // The three storyboards are all active and full-screen, so Storyboard3, added last, is
        // drawn on top.
        intro.storyboards = Enumerable.Range(1, 3).Select(i => AddImage(Node("Storyboard" + i, introObject.transform, 1080, 1920))).ToArray();
        // Next covers the whole screen above the storyboards, and Skip and Start, added after it,
        // are drawn above Next.
        intro.btnNext = AddButton(Node("Next", introObject.transform, 1080, 1920), intro.OnBtnNext);
        // Skip and Start are kept as GameObjects rather than Buttons, and Start begins inactive.
        intro.btnSkip = AddButton(Node("Skip", introObject.transform, 200, 80, 400, -880), intro.OnBtnCbSkip).gameObject;
        intro.btnStart = AddButton(Node("Start", introObject.transform, 300, 100, 0, -700, false), intro.OnBtnCbStart).gameObject;
    }

    static GameObject PauseMenu(Transform prefabs) {
        var menuObject = Node("PauseMenu", prefabs, 800, 1200);
        var menu = menuObject.AddComponent<PauseMenuController>();
        // y is lowered by 120 before each use, so Help lands at 330, then 210, 90, -30, -150,
        // -270, and Close at -390, leaving 450 for the music switch.
        var y = 450;
        foreach (var (name, call) in new (string, UnityAction)[] {
                     ("Help", menu.OnBtnCbHelp), ("Staff", menu.OnBtnCbStaff), ("Gallery", menu.OnBtnCbGallery), ("Rank", menu.OnBtnCbRank),
                     ("Privacy", menu.OnBtnCbPrivacy), ("Restart", menu.OnBtnCbRestart), ("Close", menu.OnBtnCbClose)
                 })
            AddButton(Node(name, menuObject.transform, 400, 100, 0, y -= 120), call);
        menu.imgMusicSwitchBg = AddImage(Node("Music", menuObject.transform, 120, 60, 0, 450));
        // The switch background already has an Image, so AddButton only adds the Button and its
        // toggle listener.
        AddButton(menu.imgMusicSwitchBg.gameObject, menu.OnBtnCbToggleMusic);
        // The handle is a child of the switch background, so it moves with it.
        menu.rtfMusicSwitchHandle = RectOf(AddImage(Node("Handle", menu.imgMusicSwitchBg.transform, 50, 50)).gameObject);
        return menuObject;
    }

    static GameObject GameClearResult(Transform prefabs) {
        var viewObject = Node("GameClearResult", prefabs, 800, 800);
        var view = viewObject.AddComponent<GameClearResultController>();
        view.txtTimeResult = AddLabel(Node("TimeResult", viewObject.transform, 400, 80, 0, 100), "");
        view.txtRate = AddLabel(Node("Rate", viewObject.transform, 600, 60), "");
        AddButton(Node("Ok", viewObject.transform, 300, 100, 0, -200), view.OnBtnCbOk);
        return viewObject;
    }

    static GameObject GameOver(Transform prefabs) {
        var viewObject = Node("GameOver", prefabs, 800, 800);
        // The controller is created inline and only its Restart handler is wired.
        AddButton(Node("Restart", viewObject.transform, 300, 100, 0, -200), viewObject.AddComponent<GameOverViewController>().OnBtnCbRestart);
        return viewObject;
    }

    static GameObject Staff(Transform prefabs) {
        var viewObject = Node("StaffView", prefabs, 1080, 1920);
        AddButton(Node("Back", viewObject.transform, 200, 80, -400, 880), viewObject.AddComponent<StaffView>().OnBtnCbBack);
        return viewObject;
    }

    /// <summary>The three pages are the first children, the first one showing.</summary>
    static GameObject Help(Transform prefabs) {
        var viewObject = Node("Help", prefabs, 1080, 1920);
        var help = viewObject.AddComponent<HelpViewController>();
        // Only Page1 gets active = true; Page2 and Page3 start inactive.
        for (int i = 1; i <= 3; i++) AddImage(Node("Page" + i, viewObject.transform, 1080, 1920, 0, 0, i == 1));
        // Next is added after the pages, so they keep child indices 0 to 2.
        AddButton(Node("Next", viewObject.transform, 200, 80, 400, -880), help.OnBtnCbNext);
        return viewObject;
    }

    static GameObject Gallery(Transform prefabs) {
        var viewObject = Node("GalleryView", prefabs, 1080, 1920);
        var gallery = viewObject.AddComponent<GalleryView>();
        gallery.imgTab0 = AddImage(Node("MonsterTab", viewObject.transform, 300, 100, -200, 800));
        gallery.imgTab1 = AddImage(Node("PlanetTab", viewObject.transform, 300, 100, 200, 800));
        // The tab images double as buttons: AddButton finds their Image and wires no handler, and
        // each tab then registers the switch handler with its index, 0 or 1.
        AddButton(gallery.imgTab0.gameObject).onClick.AddListener(gallery.OnBtnCbSwitchTab, 0);
        AddButton(gallery.imgTab1.gameObject).onClick.AddListener(gallery.OnBtnCbSwitchTab, 1);
        // Both lists are built active, the same size and at the same place, one over the other.
        gallery.scrlMonsters = ScrollView("MonsterList", viewObject.transform);
        gallery.scrlPlanets = ScrollView("PlanetList", viewObject.transform);
        AddButton(Node("Back", viewObject.transform, 200, 80, -400, 880), gallery.OnBtnCbBack);
        return viewObject;
    }

    static GameObject Leaderboard(Transform prefabs) {
        var viewObject = Node("Leaderboard", prefabs, 1080, 1920);
        var history = viewObject.AddComponent<HistoryViewController>();
        history.historyContent = RectOf(Node("Content", viewObject.transform, 1000, 1600));
        AddButton(Node("Back", viewObject.transform, 200, 80, -400, 880), history.OnBtnCbBack);
        return viewObject;
    }

    static GameObject GalleryItem(Transform prefabs) {
        var itemObject = Node("GalleryItem", prefabs, 1000, 240);
        var item = itemObject.AddComponent<GalleryViewItemController>();
        item.imgPortraitBg = AddImage(Node("PortraitBg", itemObject.transform, 220, 220, -380));
        // The two outlines sit 2 units either side of the portrait's x = -380 and, like the
        // portrait, start with zero size.
        item.outlines = new[] { AddImage(Node("Outline", itemObject.transform, 0, 0, -378)), AddImage(Node("Outline", itemObject.transform, 0, 0, -382)) };
        item.imgPortrait = AddImage(Node("Portrait", itemObject.transform, 0, 0, -380));
        item.descTitle = AddLabel(Node("Title", itemObject.transform, 600, 60, 150, 60), "");
        item.desc = AddLabel(Node("Desc", itemObject.transform, 600, 140, 150, -30), "");
        return itemObject;
    }

    static GameObject HistoryItem(Transform prefabs) {
        var itemObject = Node("HistoryItem", prefabs, 1000, 100);
        // The three labels are kept in no field: Date at x = -300, Duration at 100 and Rate at 400
        // are reached only as the item's children.
        AddLabel(Node("Date", itemObject.transform, 400, 100, -300), "");
        AddLabel(Node("Duration", itemObject.transform, 300, 100, 100), "");
        AddLabel(Node("Rate", itemObject.transform, 200, 100, 400), "");
        return itemObject;
    }

    /// <summary>The monster's animation asset: Jump and Pip play from idle; Recall cuts in and ends its life.</summary>
    static GameObject Monster(Transform prefabs) {
        var monsterObject = Node("Monster", prefabs, 100, 100);
        var monster = monsterObject.AddComponent<MonsterController>();
        monster.animator = monsterObject.AddComponent<Animator>();
        // Jump and Pip each last 0.5 seconds.
        monster.animator.states["Jump"] = new AnimatorState { length = 0.5f };
        monster.animator.states["Pip"] = new AnimatorState { length = 0.5f };
        // Recall also lasts 0.5 seconds and names OnAnimationCbRecallEnd as its end message.
        monster.animator.states["Recall"] = new AnimatorState { length = 0.5f, endMessage = "OnAnimationCbRecallEnd", fromAnyState = true };
        // Egg and Body fill the same 100 by 100 square; the two shells are 50 by 50 pieces at its
        // lower left and lower right.
        monster.imgEggPhaseAppearance = AddImage(Node("Egg", monsterObject.transform, 100, 100));
        monster.imgLeftEggShellAppearance = AddImage(Node("LeftShell", monsterObject.transform, 50, 50, -25, -25));
        monster.imgRightEggShellAppearance = AddImage(Node("RightShell", monsterObject.transform, 50, 50, 25, -25));
        monster.imgGrowingPhaseAppearance = AddImage(Node("Body", monsterObject.transform, 100, 100));
        return monsterObject;
    }

    static GameObject BandBox(Transform prefabs) {
        var boxObject = Node("BandBox", prefabs, 150, 150);
        var box = boxObject.AddComponent<BandBoxController>();
        // The box object is its own button, so AddButton gives it an Image before the Shadow and
        // Base children exist.
        AddButton(boxObject, box.OnBtnCbClick);
        box.imgShadow = AddImage(Node("Shadow", boxObject.transform, 150, 30, 0, -80));
        box.imgBase = AddImage(Node("Base", boxObject.transform, 150, 150));
        box.monsterPlaceHolder = RectOf(Node("MonsterPlaceHolder", boxObject.transform, 100, 100, 0, 40));
        // The price label lives inside PriceRoot, so hiding that root hides the price too.
        box.priceRoot = RectOf(Node("PriceRoot", boxObject.transform, 150, 40, 0, -100));
        box.txtPrice = AddLabel(Node("Price", box.priceRoot, 150, 40), "");
        return boxObject;
    }

    static ScrollRect ScrollView(string name, Transform parent) {
        var scroll = Node(name, parent, 1000, 1600).AddComponent<ScrollRect>();
        // Content is the same size as its scroll view, 1000 by 1600.
        scroll.content = RectOf(Node("Content", scroll.transform, 1000, 1600));
        return scroll;
    }

    static GameObject Node(string name, Transform parent, float width = 0, float height = 0, float x = 0, float y = 0, bool active = true) {
        var node = new GameObject(name);
        // Passing false for worldPositionStays keeps the local values set next instead of
        // converting them from world space.
        node.transform.SetParent(parent, false);
        node.transform.localPosition = new Vector3(x, y);
        // RectOf casts the transform, so this throws InvalidCastException if the new object's
        // transform is not a RectTransform.
        RectOf(node).sizeDelta = new Vector2(width, height);
        // The active flag is set last and is the node's own: a node under an inactive root stays
        // inactive in the hierarchy until that root is switched on.
        node.SetActive(active);
        return node;
    }

    static RectTransform RectOf(GameObject node) => (RectTransform)node.transform;
    static Image AddImage(GameObject node) => node.AddComponent<Image>();

    static Text AddLabel(GameObject node, string text) {
        var label = node.AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button with an image, as Unity makes them.</summary>
    static Button AddButton(GameObject node, UnityAction call = null) {
        // An existing Image is reused, so calling this on an image node adds no second Image.
        if (node.GetComponent<Image>() == null) node.AddComponent<Image>();
        var button = node.AddComponent<Button>();
        // With no call the button gets no listener, leaving callers such as the gallery tabs to
        // add their own.
        if (call != null) button.onClick.AddListener(call);
        return button;
    }
}
