// Issue 3 jobs 1-7: splash, Home, ColorSelect, BodyPartSelect, GameSelect, HomePuzzle, GameSelectPuzzle.
using System;
using System.Linq;
using Bones2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The host's wiring of the splash clips' end events to Default (as the scene does).</summary>
public class MenuSplashRelay : MonoBehaviour
{
    public Default target;
    /// <summary>
    /// Unity sends animation events to scripts on the Animator's own GameObject, so each splash
    /// part carries this relay to pass its end event up to the Default on the root.
    /// </summary>
    void OnAnimationEnd(AnimationEvent ae) { target.OnAnimationEnd(ae); }
}

/// <summary>
/// xUnit makes a new instance for every test, so the constructor wipes the scene and the last
/// loaded name before each test, and Dispose sets LevelBase.debug back to true afterwards.
/// </summary>
public class MenuTests : IDisposable
{
    /// <summary>
    /// Name of the last tracked scene that Host loaded; it stays null while no tracked scene has
    /// loaded in the current test.
    /// </summary>
    static string loaded;
    public MenuTests() { Scene.Reset(); loaded = null; }
    public void Dispose() { LevelBase.debug = true; }   // BodyPartSelect/HomePuzzle turn it off; others start from the default

    // ---- host-side builders ----
    static void Track(params string[] scenes) { foreach (var n in scenes) { var s = n; Host.RegisterScene(s, () => loaded = s); } }
    /// <summary>
    /// Registers the builder as the "Menu" scene and loads it, so the scene under test is rebuilt
    /// through a scene load; r is set only if Host.LoadScene runs the builder before returning,
    /// otherwise default(T) comes back.
    /// </summary>
    static T Reload<T>(Func<T> build) { T r = default(T); Host.RegisterScene("Menu", () => r = build()); Host.LoadScene("Menu"); return r; }
    static void Manager(Project p) { Scene.Add<UIManager>("UIManager").project = p; }
    /// <summary>
    /// Writes a private static field by reflection; a wrong name makes GetField return null, and
    /// SetValue then throws NullReferenceException.
    /// </summary>
    static void SetStatic<T>(string field, object v) { typeof(T).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, v); }
    /// <summary>
    /// True when any AudioSource is playing a clip of that name; stopped sources and sources
    /// without a clip do not count.
    /// </summary>
    static bool Sounding(string clip) { return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == clip && s.isPlaying); }
    /// <summary>
    /// Input counts as locked while the EventSystem component is disabled; FindObjectOfType gives
    /// null when there is none, and then this throws.
    /// </summary>
    static bool Locked() { return !Object.FindObjectOfType<EventSystem>().enabled; }
    static void Click(string path) { Host.Click(GameObject.Find(path)); }
    static Vector3 ScreenOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    /// <summary>
    /// Uses activeSelf, so a child reads as shown even while one of its parents is inactive.
    /// </summary>
    static bool On(Component c) { return c.gameObject.activeSelf; }
    static GameData Data { get { return GameData.instance; } }
    static PluginManager Plugins { get { return PluginManager.Instance; } }

    /// <summary>
    /// A UI node with a Button and an Image; the handler, when given, receives the button itself,
    /// which matches scene handlers that take a Button argument.
    /// </summary>
    static Button Wired(string name, Transform parent, Action<Button> handler = null)
    {
        var b = Scene.UI(name, parent).gameObject.AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (handler != null) b.onClick.AddListener(() => handler(b));
        return b;
    }


    /// <summary>
    /// Registers a factory for a store popup, which builds a fresh tree on each call; every entry
    /// is created down to Price/Text, the node the tests read, and the .parent.parent steps climb
    /// from that Text back up to the entry.
    /// </summary>
    static void Store<T>(string path) where T : StoreUI
    {
        Host.Prefab(path, () =>
        {
            var root = Scene.UI("Store");
            var ui = root.gameObject.AddComponent<T>();
            ui.buyFull = Scene.Node(root, "buyFull/Price/Text").parent.parent;
            ui.buyComplexion = Scene.Node(root, "buyComplexion/Price/Text").parent.parent;
            ui.buySystem = Scene.Node(root, "buySystem/Price/Text").parent.parent;
            // Only the main store gets the txt_info node and the noADs entry.
            if (ui is MainStoreUI m) { Scene.Node(root, "txt_info"); m.noADs = Scene.Node(root, "noADs/Price").parent; }
            return root.gameObject;
        });
    }
    static void StorePrefabs() { Store<MainStoreUI>("Prefabs/MainStore"); Store<MiniStoreUI>("Prefabs/MiniStore"); }

    static void GuidePrefab()
    {
        // The tests look for the finger child as NewbieGuide(Clone)/finger under whichever scene
        // instantiates this prefab.
        Host.Prefab("Prefabs/NewbieGuide/NewbieGuide", () =>
        {
            var g = Scene.Go("NewbieGuide");
            Scene.Add<SpriteRenderer>("finger", g.transform);
            Scene.Go("click", g.transform);
            return g;
        });
    }

    /// <summary>
    /// A tappable sprite: the collider takes the hit, the bg child's sprite shows the pressed look
    /// read by the GameSelect test, and the SpriteTouch's events are wired by the builders.
    /// </summary>
    static SpriteTouch Touch(string name, Transform parent, Vector3 pos)
    {
        var go = Scene.Go(name, parent, pos);
        go.AddComponent<BoxCollider2D>();
        Scene.Add<SpriteRenderer>("bg", go.transform);
        return go.AddComponent<SpriteTouch>();
    }

    /// <summary>
    /// Starts at x = 5 with its xRay/rayShow child off; releaseAutoBack with TweenPosition is what
    /// lets the drag test see it tween back to x = 5 after release.
    /// </summary>
    static SpriteDrag Magnifier(Transform parent)
    {
        var go = Scene.Go("magnifier", parent, new Vector3(5, 0, 0));
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        Scene.Add<SpriteRenderer>("display", go.transform).enabled = false;
        Scene.Go("rayShow", Scene.Go("xRay", go.transform).transform).SetActive(false);
        var sd = go.AddComponent<SpriteDrag>();
        sd.releaseAutoBack = true;
        sd.backEffect = SpriteDrag.DragBackEffect.TweenPosition;
        return sd;
    }

    // ---- 1. Splash ----

    static Default BuildSplash(float len)
    {
        Scene.Camera();
        var root = Scene.Go("Default");
        // The root stays inactive until every field of Default is set, so Default's Awake and
        // OnEnable run only on activation at the end, once the parts are wired.
        root.SetActive(false);
        var d = root.AddComponent<Default>();
        // Each part gets one clip of length len whose event calls OnAnimationEnd at the clip's
        // last moment with the clip's name as the string; the relay forwards the call to Default.
        Animator Part(string name, string clip)
        {
            var go = Scene.Go(name, root.transform);
            go.AddComponent<MenuSplashRelay>().target = d;
            var a = go.AddComponent<Animator>();
            a.runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip(clip, len, false,
                new AnimationEvent { time = len, functionName = "OnAnimationEnd", stringParameter = clip }));
            return a;
        }
        d.armatureKola = Part("koala", "newAnimation").gameObject.AddComponent<Armature>();
        d.starAnimator = Part("star", "Star");
        // The star controller has no default state; the test later expects it in the Star state,
        // which Default therefore has to start.
        d.starAnimator.runtimeAnimatorController.defaultState = null;
        d.star = d.starAnimator.transform;
        d.logo = Scene.Add<SpriteRenderer>("logo", root.transform);
        // The logo starts fully transparent; the tests read its alpha to follow the fade-in.
        d.logo.color = new Color(1, 1, 1, 0);
        root.SetActive(true);
        return d;
    }

    [Fact]
    public void SplashRunsItsIntroAndGoesHomeAfterThreeSeconds()
    {
        Track("Home");
        Manager(Project.eProjectMiniGame);
        var d = BuildSplash(1f);
        // With 1 s clips, 1.2 s is past the koala's end event, so its animator is expected to be
        // paused (speed 0) while the star clip runs and the intro sound plays.
        Host.StepSeconds(1.2f);
        Assert.Equal(0, d.armatureKola.animator.speed);
        Assert.True(d.starAnimator.GetCurrentAnimatorStateInfo(0).IsName("Star"));
        Assert.True(Sounding("startanimation"));
        // At 2.5 s the logo is partway through its fade and no scene has loaded; by 3.1 s Home has
        // loaded and preScene is set to Default.
        Host.StepSeconds(1.3f);
        Assert.InRange(d.logo.color.a, 0.05f, 0.95f);
        Assert.Null(loaded);
        Host.StepSeconds(0.6f);
        Assert.Equal("Home", loaded);
        Assert.Equal("Default", Data.preScene);
        Scene.NoErrors();
    }

    [Fact]
    public void SplashInAPuzzleFlavourGoesToHomePuzzleOnceTheLogoIsIn()
    {
        Track("HomePuzzle");
        Manager(Project.eProjectGirlPuzzle);
        var d = BuildSplash(0.2f);
        // With 0.2 s clips the intro ends early; by 2.6 s the logo is opaque, and the puzzle
        // project goes to HomePuzzle instead of Home.
        Host.StepSeconds(2.6f);
        Assert.Equal(1f, d.logo.color.a, 2);
        Assert.Equal("HomePuzzle", loaded);
        Scene.NoErrors();
    }

    // ---- 2. Home (the avatar tap is in StartFlowTests) ----

    [Fact]
    public void HomeStartsMusicDressesTheBoyAndItsShopOpensTheMainStore()
    {
        Scene.Camera();
        StorePrefabs();
        var home = Scene.Add<Home>("Home");
        home.popupCanvas = Scene.Canvas("PopupCanvas");
        home.boy = Scene.Character("boy", null, new Vector3(-3, 0, 0), "common_boy", "wave_boy");
        home.girl = Scene.Character("girl", null, new Vector3(3, 0, 0), "common_boy", "wave_yel_girl");
        Wired("btn_shop", home.popupCanvas, home.OnClickBtnShop);
        // Two steps let the scene start before the checks: background music, a product info
        // request for the all-content id, and the boy in his common_boy clip.
        Host.Step(2);
        Assert.True(Sounding("bgm_ui"));
        Assert.Contains(IapManager.instance.GetIAPID(IapManager.IAPID_ALL), Plugins.iapPlugin.InfoRequests);
        Assert.True(home.boy.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("common_boy"));

        // The shop button opens the main store under the popup canvas, showing the price the IAP
        // plugin reports.
        Click("PopupCanvas/btn_shop"); Host.Step(2);
        var store = home.popupCanvas.GetComponentInChildren<MainStoreUI>();
        Assert.Equal("$1.99", store.buyFull.Find("Price/Text").GetComponent<Text>().text);
        // Opening the store disables input; it comes back after about two more seconds.
        Assert.True(Locked());
        Host.StepSeconds(2.1f);
        Assert.False(Locked());
        Scene.NoErrors();
    }

    // ---- 3. ColorSelect (free/locked taps without a popup canvas are in StartFlowTests) ----

    [Fact]
    public void ColorSelectMarksTheSkinOpensTheComplexionStoreForALockedOneAndGoesBack()
    {
        Track("Home");
        Scene.Camera();
        Scene.LockPrefab();
        StorePrefabs();
        Data.skin = SkinColour.eYello;
        var popup = Scene.Canvas("PopupCanvas");
        var cs = Scene.Add<ColorSelect>("ColorSelect");
        var colors = Scene.Go("Colors", cs.transform);
        // Four skins 3 units apart, from x = -4.5 to 4.5, each with a collider for taps and a
        // hidden mark child that flags the chosen skin.
        var skins = new[] { "yello", "white", "black", "brown" }.Select((n, i) =>
        {
            var sr = Scene.Add<SpriteRenderer>(n, colors.transform, new Vector3(-4.5f + 3 * i, 0, 0));
            sr.gameObject.AddComponent<BoxCollider2D>();
            Scene.Add<SpriteRenderer>("mark", sr.transform).enabled = false;
            return sr;
        }).ToArray();
        cs.skinColors = skins.Select(s => s.transform).ToArray();
        cs.yelloSkin = skins[0]; cs.whiteSkin = skins[1]; cs.blackSkin = skins[2]; cs.brownSkin = skins[3];
        Wired("btn_back", popup, cs.OnBackBtnClick);
        Host.Step(2);
        // Data.skin is eYello, so only the first skin's mark is turned on.
        Assert.True(skins[0].transform.Find("mark").GetComponent<SpriteRenderer>().enabled);
        Assert.False(skins[1].transform.Find("mark").GetComponent<SpriteRenderer>().enabled);
        // ColorSelect sets the skin sprites itself; the white one reads boy_wh.
        Assert.Equal("boy_wh", cs.whiteSkin.sprite.name);

        // Brown is a locked skin: the tap opens the mini store with only the complexion entry
        // shown and leaves Data.skin unchanged.
        Scene.Tap(cs.skinColors[3]);
        var store = popup.GetComponentInChildren<MiniStoreUI>();
        Assert.True(On(store.buyComplexion));
        Assert.False(On(store.buySystem));
        Assert.Equal(SkinColour.eYello, Data.skin);

        // Waits out the input lock the store set, so the back click goes through.
        Host.StepSeconds(2.1f);
        Click("PopupCanvas/btn_back"); Host.Step(2);
        Assert.Equal("Home", loaded);
        Scene.NoErrors();
    }

    // ---- 4. BodyPartSelect ----

    static readonly string[] Systems = { "bodyparts", "muscularsystem", "skeletalsystem", "digestivesystem", "respiratorysystem",
        "circulatorysystem", "nervoussystem", "urinarysystem", "endocrinesystem", "immunesystem" };

    static BodyPartSelect BuildBodyPartSelect(float panelHeight)
    {
        Scene.Camera();
        Scene.LockPrefab();
        StorePrefabs();
        Scene.Canvas("PopupCanvas");
        var canvas = Scene.Canvas("Canvas");
        // Both grids get the given height; BodyPartSelect derives their vertical spacing from it.
        Scene.UI("Left", Scene.Node(canvas, "Part"), 300, panelHeight).gameObject.AddComponent<GridLayoutGroup>();
        Scene.UI("Right", Scene.Node(canvas, "Part"), 300, panelHeight).gameObject.AddComponent<GridLayoutGroup>();
        var bps = Scene.Add<BodyPartSelect>("BodyPartSelect");
        // Ten systems 1 unit apart, from x = -4.5 to 4.5; the 0.8 by 0.8 colliders leave gaps, so
        // a tap hits only one system.
        bps.departs = Systems.Select((n, i) => Scene.Go(n, bps.transform, new Vector3(-4.5f + i, 0, 0)).transform).ToArray();
        foreach (var d in bps.departs) d.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        // This button shares its name with a system object but sits under Canvas, so the click
        // path Canvas/nervoussystem reaches the button.
        Wired("nervoussystem", canvas, bps.OnPartBtnClick);
        Wired("btn_back", canvas, bps.OnBackBtnClick);
        Wired("btn_home", canvas, bps.OnHomeBtnClick);
        return bps;
    }

    static float Spacing(string side) { return GameObject.Find("Canvas/Part/" + side).GetComponent<GridLayoutGroup>().spacing.y; }

    [Fact]
    public void BodyPartSelectLocksBySlotSpacesTheGridALockedSystemOpensTheStoreAndAFreeOneGoesOn()
    {
        Track("GameSelect");
        var bps = BuildBodyPartSelect(1095); Host.Step(2);
        Assert.False(LevelBase.debug);
        // Odd slots (1, 3, 5, 7, 9) carry a [LOCK] child; the even slots are free.
        Assert.Equal(new[] { "muscularsystem", "digestivesystem", "circulatorysystem", "urinarysystem", "immunesystem" },
            bps.departs.Where(d => d.Find("[LOCK]") != null).Select(d => d.name));
        // By the formula noted in the next test, 50 * (1095 - 750) / 345 = 50 for both grids.
        Assert.Equal(50f, Spacing("Left"), 3);
        Assert.Equal(50f, Spacing("Right"), 3);

        // Digestive (slot 3) is locked: the mini store opens with the system entry only, and
        // bodyPart keeps its eBodyDepartment value.
        Scene.Tap(bps.departs[3]);
        var store = GameObject.Find("PopupCanvas").GetComponentInChildren<MiniStoreUI>();
        Assert.True(On(store.buySystem) && !On(store.buyComplexion));
        Assert.Equal(BodyPart.eBodyDepartment, Data.bodyPart);
        // Skeletal (slot 2) is free, so it sets eSkeleton and loads GameSelect after one step.
        Scene.Tap(bps.departs[2]); Host.Step(1);
        Assert.Equal(BodyPart.eSkeleton, Data.bodyPart);
        Assert.Equal("GameSelect", loaded);
        Scene.NoErrors();
    }

    [Fact]
    public void BodyPartSelectOnAShortPanelPullsRowsTogetherItsButtonSpeaksAndGoesByProject()
    {
        Track("GameSelectPuzzle", "ColorSelect", "HomePuzzle");
        Manager(Project.eProjectBoyPuzzle);
        BuildBodyPartSelect(681); Host.Step(2);
        Assert.Equal(-10f, Spacing("Left"), 3);   // 50 * (681 - 750) / 345
        // The button speaks its system's name at once; the scene change waits a step, and the
        // BoyPuzzle project picks GameSelectPuzzle.
        Click("Canvas/nervoussystem");
        Assert.True(Sounding("nervoussystem"));
        Host.Step(1);
        Assert.Equal(BodyPart.eNervousSystem, Data.bodyPart);
        Assert.Equal("GameSelectPuzzle", loaded);
        // Each pass rebuilds a fresh scene with a 750-high panel and checks where the button
        // leads: home goes to HomePuzzle and back goes to ColorSelect in this project.
        foreach (var (btn, scene) in new[] { ("btn_home", "HomePuzzle"), ("btn_back", "ColorSelect") })
        {
            Reload(() => BuildBodyPartSelect(750));
            Host.Step(2);
            Click("Canvas/" + btn);
            Host.Step(1);
            Assert.Equal(scene, loaded);
        }
        Scene.NoErrors();
    }

    // ---- 5. GameSelect ----

    static void Set(object o, string field, object v) { o.GetType().GetField(field).SetValue(o, v); }

    /// <summary>What both game-select scenes hold: backgrounds, magnifier, figure, X-ray, tool bar, camera buttons.</summary>
    static Transform Figure(MonoBehaviour m, string[] clips, string[] touches, Action<SpriteTouch> onClick)
    {
        // Fills fields by name, so one builder serves both game-select classes; GetField finds
        // only public instance fields, so a missing name yields null and Set throws.
        var t = m.transform;
        Set(m, "normalBg", Scene.Go("normalBg", t).transform);
        var cb = Scene.Go("captureBg", t).transform;
        Set(m, "captureBg", cb);
        Set(m, "cameraBody", Scene.Add<SpriteRenderer>("cameraBody", cb));
        // The capture crop runs between these corners, 4 by 6 units; the photo test expects a 300
        // by 450 pixel PNG from it, which is 75 pixels per unit.
        Scene.Go("LeftBottom", cb, new Vector3(-2, -3, 0));
        Scene.Go("RightTop", cb, new Vector3(2, 3, 0));
        Set(m, "magnifier", Magnifier(t));
        Set(m, "boy", Scene.Add<SpriteRenderer>("boy", t));
        Set(m, "fluoroscopy", Scene.Add<SpriteRenderer>("fluoroscopy", t));
        Set(m, "human", Scene.Character("human", t, Vector3.zero, clips));
        Set(m, "quadCameraObj", Scene.Add<Camera>("QuadCamera", t).transform);
        // Touches stand at x = 7, 3 units apart vertically; st is declared inside the loop, so
        // each listener passes its own touch to onClick.
        for (int i = 0; i < touches.Length; i++)
        {
            var st = Touch(touches[i], t, new Vector3(7, -3 + 3 * i, 0));
            st.onClick.AddListener(() => onClick(st));
        }
        // Both buttons are found by name among the touches just made, so touches must include
        // btn_camer and capture, or these fields get null.
        Set(m, "btnCamera", t.Find("btn_camer"));
        Set(m, "btnCapture", t.Find("capture"));
        // The tool bar is returned so that callers can hang their type buttons on it.
        var tools = Scene.Add<SpriteRenderer>("ToolBar", t, new Vector3(0, -4, 0)).transform;
        Set(m, "toolBar", tools);
        return tools;
    }

    static GameSelect BuildGameSelect()
    {
        Scene.Camera();
        var canvas = Scene.Canvas();
        var root = Scene.Go("Root");
        root.SetActive(false);
        var gs = root.AddComponent<GameSelect>();
        var tools = Figure(gs, new[] { "common_boy", "common_bro_girl" }, new[] { "btn_camer", "capture" }, gs.OnSpriteTouchClick);
        foreach (var n in new[] { "puzzle", "game", "eat", "illustrate" })
        {
            // The x is computed before the touch is added, so with childCount 0 to 3 the four
            // buttons land at x = -6, -4, -2 and 0.
            var st = Touch(n, tools, new Vector3(-6 + 2 * tools.childCount, -4, 0));
            st.onDown.AddListener(() => gs.OnSpriteTouchDown(st));
            st.onUp.AddListener(() => gs.OnSpriteTouchUp(st));
        }
        // The normal view to start from: capture backdrop, capture button and X-ray hidden, and
        // the boy renderer off.
        gs.captureBg.gameObject.SetActive(false);
        gs.btnCapture.gameObject.SetActive(false);
        gs.fluoroscopy.gameObject.SetActive(false);
        gs.boy.enabled = false;
        Wired("illustrate", canvas, gs.OnBtnClick);
        root.AddComponent<SexAndSkinSelect>();
        root.SetActive(true);
        return gs;
    }

    [Fact]
    public void GameSelectXRayFollowsThePartAndTheMagnifierDragSwapsTheFigure()
    {
        Data.bodyPart = BodyPart.eSkeleton; Data.sex = Sex.eGirl; Data.skin = SkinColour.eBrown;
        var gs = BuildGameSelect(); Host.Step(2);
        // The X-ray sprite follows the body part, and the boy sprite follows sex and skin (girl +
        // brown gives girl_bro).
        Assert.Equal("fluoroscopy_skeleton", gs.fluoroscopy.sprite.name);
        Assert.Equal("girl_bro", gs.boy.sprite.name);
        var arm = gs.human.Find("Armature");
        var ray = gs.magnifier.transform.Find("xRay/rayShow");

        // Presses on the magnifier at x = 5, then drags it one unit per frame to x = 0 while the
        // button stays down.
        Host.SetMouse(ScreenOf(new Vector3(5, 0, 0)), true);
        for (int i = 4; i >= 0; i--) { Host.Step(1); Host.SetMouse(ScreenOf(new Vector3(i, 0, 0)), true); }
        Host.Step(1);
        // While it hovers over the figure, the X-ray view is on: fluoroscopy, boy and ray shown;
        // armature and camera button hidden.
        Assert.True(On(gs.fluoroscopy) && gs.boy.enabled && On(ray));
        Assert.False(On(arm) || On(gs.btnCamera));
        Assert.True(gs.magnifier.transform.position.x < 4);

        // Releasing restores the normal view at once; the ray goes off only after the 0.6 s tween
        // has carried the magnifier back to x = 5.
        Host.SetMouse(ScreenOf(Vector3.zero), false);
        Host.Step(1);
        Assert.False(On(gs.fluoroscopy) || gs.boy.enabled);
        Assert.True(On(arm) && On(gs.toolBar) && On(ray));
        Host.StepSeconds(0.6f);
        Assert.False(On(ray));
        Assert.Equal(5f, gs.magnifier.transform.position.x, 3);
        Scene.NoErrors();
    }

    [Fact]
    public void GameSelectPhotoModeCapturesTheCroppedViewSavesItOncePermittedAndComesBack()
    {
        Data.bodyPart = BodyPart.eMuscle;
        var gs = BuildGameSelect(); Host.Step(2);
        // Tapping the camera enters photo mode: the capture backdrop and button are shown and the
        // figure is hidden.
        Scene.Tap(gs.btnCamera);
        Assert.True(On(gs.captureBg) && On(gs.btnCapture));
        Assert.False(On(gs.human));
        // The capture button is still at scale 0 at 1.9 s and has popped in to full size by 2.6 s.
        Host.StepSeconds(1.9f);
        Assert.Equal(0f, gs.btnCapture.localScale.x, 3);
        Host.StepSeconds(0.7f);
        Assert.Equal(1f, gs.btnCapture.localScale.x, 3);

        int made = Host.LiveTextures<Texture2D>();
        // One capture renders the quad camera once, then clears its target texture, leaves no
        // RenderTexture alive and no extra Texture2D.
        Scene.Tap(gs.btnCapture); Host.Step(1);
        Assert.False(On(gs.btnCapture));
        Assert.Equal(1, gs.quadCameraObj.GetComponent<Camera>().renderCount);
        Assert.True(gs.quadCameraObj.GetComponent<Camera>().targetTexture is null && Host.LiveTextures<RenderTexture>() == 0);
        Assert.Equal(made, Host.LiveTextures<Texture2D>());
        Assert.Equal(1, Plugins.PermissionRequests);
        Assert.Empty(Plugins.sharePlugin.SavedImages);
        // Nothing is saved until permission arrives; granting it saves exactly one PNG named
        // HumanBody.
        Plugins.RaisePermission(true);
        var png = Plugins.sharePlugin.SavedImages.Single();
        Assert.Equal("HumanBody", png.name);
        // The PNG width sits big-endian at bytes 16 to 19, after the 8-byte signature and the IHDR
        // chunk's length and type, and the height at 20 to 23; the low two bytes are enough for
        // sizes under 65536.
        Assert.Equal(300, (png.bytes[18] << 8) | png.bytes[19]);   // LeftBottom..RightTop on the 1334x750 screen
        Assert.Equal(450, (png.bytes[22] << 8) | png.bytes[23]);
        // After about two seconds the scene leaves photo mode and shows the figure and the camera
        // button again.
        Host.StepSeconds(2.1f);
        Assert.True(On(gs.human) && On(gs.btnCamera));
        Assert.False(On(gs.captureBg));
        Scene.NoErrors();
    }

    [Fact]
    public void GameSelectForTheBodyDepartmentHidesTheMagnifierItsTypesLoadTheSceneAndEveryThirdVisitAsksAnAd()
    {
        Track("BodyDepartment");
        // Zeroes the visit counter so the interstitial comes on the third load of this test.
        SetStatic<GameSelect>("adCounter", 0);
        Data.bodyPart = BodyPart.eBodyDepartment;
        // Loaded through Reload so each visit goes through a scene load, which the ad counter
        // depends on.
        var gs = Reload(BuildGameSelect); Host.Step(2);
        Assert.False(On(gs.magnifier));
        var eat = gs.toolBar.Find("eat");
        // Pressing eat swaps its bg to the pressed sprite btn_2; releasing picks eEat and loads
        // BodyDepartment.
        Host.SetMouse(ScreenOf(eat.position), true); Host.Step(1);
        Assert.Equal("btn_2", eat.Find("bg").GetComponent<SpriteRenderer>().sprite.name);
        Host.SetMouse(ScreenOf(eat.position), false); Host.Step(1);
        Assert.Equal(GameType.eEat, Data.gameType);
        Assert.Equal("BodyDepartment", loaded);

        // The second visit sets eIllustrate from the canvas button and asks for no interstitial
        // yet.
        Reload(BuildGameSelect); Host.Step(2);
        Click("Canvas/illustrate"); Host.Step(1);
        Assert.Equal(GameType.eIllustrate, Data.gameType);
        Assert.Empty(ADManager.instance.InterstitialRequests);
        // The third visit asks for one interstitial, named categorypage, on its first step.
        Reload(BuildGameSelect); Host.Step(1);
        Assert.Equal("categorypage", ADManager.instance.InterstitialRequests.Single());
        Scene.NoErrors();
    }

    // ---- 6. HomePuzzle ----

    static void Anim(Transform t, Vector3 to)
    {
        // A local move to `to` that does not play by itself, so HomePuzzle has to start it; the
        // intro test sees the logo arrive at local y 3.
        var a = t.gameObject.AddComponent<DOTweenAnimation>();
        a.animationType = DG.Tweening.Core.DOTweenAnimationType.LocalMove;
        a.endValueV3 = to;
        a.autoPlay = false;
    }

    static HomePuzzle BuildHomePuzzle()
    {
        Scene.Camera();
        GuidePrefab();
        Host.Prefab("Prefabs/Lock/UILock", () => Scene.UI("UILock").gameObject);
        var canvas = Scene.Canvas("Canvas");
        var popup = Scene.Canvas("PopupCanvas");
        Scene.UI("NewbieGuideMask", popup);
        var go = Scene.Go("Game");
        go.SetActive(false);
        var hp = go.AddComponent<HomePuzzle>();
        hp.popupCanvas = popup;
        hp.logo = Scene.Add<SpriteRenderer>("logo", go.transform).transform;
        Anim(hp.logo, new Vector3(0, 3, 0));
        hp.depart = Scene.UI("depart", canvas);
        // Each system gets an icon button, so clicks go through Canvas/depart/<system>/icon; these
        // icons' image alpha shows the fade.
        hp.departs = Systems.Select(n => { var d = Scene.UI(n, hp.depart); Wired("icon", d, hp.OnPartBtnClick); return (Transform)d; }).ToArray();
        hp.skinColors = new[] { "girl_whi", "girl_yel", "girl_bro", "girl_bla" }.Select(n => Wired(n, canvas).transform).ToArray();
        // Only the first skin (girl_whi) starts shown.
        for (int i = 1; i < 4; i++) hp.skinColors[i].gameObject.SetActive(false);
        hp.btnPrePage = Wired("btn_pre", canvas, hp.OnPrePageBtnClick).transform;
        hp.btnNextPage = Wired("btn_next", canvas, hp.OnNextPageBtnClick).transform;
        Anim(hp.btnPrePage, Vector3.zero);
        Anim(hp.btnNextPage, Vector3.zero);
        hp.storeBtn = Wired("btn_store", canvas, hp.OnClickBtnShop);
        Wired("btn_more", canvas, hp.OnClickBtnMore);
        go.SetActive(true);
        return hp;
    }

    /// <summary>
    /// Compares the first system icon's alpha within 0.001.
    /// </summary>
    static bool Faded(HomePuzzle hp, float a) { return Math.Abs(hp.departs[0].GetComponentInChildren<Image>().color.a - a) < 1e-3; }

    [Fact]
    public void HomePuzzleIntroFromTheSplashCyclesSkinsSpinsTheSystemsAndPointsTheGuide()
    {
        Data.preScene = "Default";
        // Coming from the splash runs the intro: debug is turned off, preScene becomes Home and
        // the skin is reset to eWhite.
        var hp = BuildHomePuzzle(); Host.Step(2);
        Assert.False(LevelBase.debug);
        Assert.Equal("Home", Data.preScene);
        Assert.Equal(SkinColour.eWhite, Data.skin);
        Assert.Equal("logo_English", hp.logo.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(On(hp.storeBtn) && Sounding("bgm_ui"));
        Assert.Null(hp.skinColors[0].Find("[LOCK]"));
        Assert.NotNull(hp.skinColors[2].Find("[LOCK]"));
        Assert.False(On(hp.btnNextPage));
        // During the intro the icons are transparent, input is locked and the next page button is
        // hidden.
        Assert.True(Faded(hp, 0) && Locked());
        Assert.True(On(hp.skinColors[1]) && !On(hp.skinColors[0]));
        // The intro cycles the shown skin one step per second, from 1 to 2 here.
        Host.StepSeconds(1f);
        Assert.True(On(hp.skinColors[2]) && !On(hp.skinColors[1]));

        // By 7.2 s later the intro is over: skin 0 shown again, icons opaque, logo at local y 3,
        // input back and the newbie guide pointing.
        Host.StepSeconds(6.2f);
        Assert.True(On(hp.skinColors[0]) && On(hp.btnNextPage) && Faded(hp, 1));
        Assert.Equal(3f, hp.logo.localPosition.y, 2);
        Assert.False(Locked());
        Assert.True(On(hp.popupCanvas.Find("NewbieGuideMask")));
        Assert.NotNull(hp.transform.Find("NewbieGuide(Clone)/finger"));
        Scene.NoErrors();
    }

    [Fact]
    public void HomePuzzleSkinPagesLockTheSystemsAndAFreeSkinsSystemGoesToGameSelectPuzzle()
    {
        Track("GameSelectPuzzle");
        Manager(Project.eProjectGirlPuzzle);
        Data.skin = SkinColour.eWhite;
        var hp = BuildHomePuzzle(); Host.Step(2);
        // Without the splash as preScene there is no intro: the logo is already in place and no
        // guide shows.
        Assert.Equal(3.5f, hp.logo.position.y, 3);
        Assert.False(On(hp.popupCanvas.Find("NewbieGuideMask")));
        Host.StepSeconds(1.6f);
        Assert.False(Locked());

        // Slot 6 (nervoussystem) is a locked slot, so its icon is clickable only on a free skin's
        // page.
        Func<bool> open = () => hp.departs[6].GetComponentInChildren<Button>().interactable;
        // Pages wrap: next from 0 shows 1 (locked), pre returns to 0 (free), pre from 0 wraps to 3
        // (locked), and next from 3 wraps to 0.
        foreach (var (btn, shown, free) in new[] { ("next", 1, false), ("pre", 0, true), ("pre", 3, false), ("next", 0, true) })
        {
            Click("Canvas/btn_" + btn);
            Host.StepSeconds(1.6f);
            Assert.True(hp.skinColors.Select((s, i) => On(s) == (i == shown)).All(x => x));
            Assert.Equal(free, open());
        }
        // Paging only changes which skin is shown; Data.skin keeps eWhite.
        Assert.Equal(SkinColour.eWhite, Data.skin);

        // The icon speaks its system's name, shows no native icon ad, and after a step loads
        // GameSelectPuzzle.
        Click("Canvas/depart/nervoussystem/icon");
        Assert.True(Sounding("nervoussystem"));
        Assert.False(PluginManagerAD.Instance.NativeIconAdShown);
        Host.Step(1);
        Assert.Equal(BodyPart.eNervousSystem, Data.bodyPart);
        Assert.Equal("GameSelectPuzzle", loaded);
        Scene.NoErrors();
    }

    [Fact]
    public void HomePuzzleShopHintsWhenBillingIsOffElseAsksTheParentsAndHidesOnceAllIsBought()
    {
        StorePrefabs();
        Host.Prefab("Prefabs/ParentalGate", () =>
        {
            // Single-character entries become number/btn_0 to number/btn_9; the others are used as
            // paths under number/.
            var g = Scene.UI("ParentalGate");
            foreach (var p in "bg_txt/txt_date txt_msg1 txt_msg2 txt_msg3 btn_check btn_delete btn_quit 0 1 2 3 4 5 6 7 8 9".Split(' '))
                Scene.Node(g, "number/" + (p.Length == 1 ? "btn_" + p : p));
            g.gameObject.AddComponent<ParentalGate>();
            return g.gameObject;
        });
        var hp = BuildHomePuzzle();
        Host.StepSeconds(1.6f);
        // With billing off, the shop shows a single hint and no parental gate.
        Click("Canvas/btn_store");
        Assert.Equal("该计费暂不可用", Plugins.Hints.Single());
        Assert.Null(hp.popupCanvas.Find("ParentalGate(Clone)"));

        // With pay_estimate on, the shop opens the gate first.
        Plugins.iapPlugin.SetSwitch("pay_estimate", true);
        Localization.Instance.SetLanguageName("French");
        Click("Canvas/btn_store");
        var gate = hp.popupCanvas.Find("ParentalGate(Clone)");
        Assert.Equal("logo_French", hp.logo.GetComponent<SpriteRenderer>().sprite.name);   // the gate's RefreshText tells Game
        Host.Step(1);
        // Typing 1980 and pressing check passes the gate, which then opens the main store.
        foreach (var c in "1980") Host.Click(gate.Find("number/btn_" + c).gameObject);
        Host.Click(gate.Find("number/btn_check").gameObject); Host.Step(1);
        Assert.NotNull(hp.popupCanvas.GetComponentInChildren<MainStoreUI>());
        // Unity's overloaded == makes a destroyed object equal null, so this checks that the gate
        // was destroyed.
        Assert.True(gate == null);
        Click("Canvas/btn_more"); Host.StepSeconds(2.1f);   // past the store's lock
        Assert.Empty(Plugins.sharePlugin.OpenedUrls);   // the gate first
        gate = hp.popupCanvas.Find("ParentalGate(Clone)");
        var pg = gate.GetComponent<ParentalGate>();
        foreach (var c in "1980") Host.Click(gate.Find("number/btn_" + c).gameObject);
        Host.Click(gate.Find("number/btn_check").gameObject); Host.Step(1);
        // The passed gate drops both callbacks, and the more button opens its link exactly once.
        Assert.True(gate == null && pg.onParentAgree == null && pg.onParentNotAgree == null);
        Assert.Equal("http://studio.example/apps", Plugins.sharePlugin.OpenedUrls.Single());

        // Owning the all-content product hides the store button on the next load.
        PlayerPrefs.SetInt(IapManager.instance.GetIAPID(IapManager.IAPID_ALL), 1);
        hp = Reload(BuildHomePuzzle);
        Host.Step(1);
        Assert.False(On(hp.storeBtn));
        Scene.NoErrors();
    }

    // ---- 7. GameSelectPuzzle ----

    static GameSelectPuzzle BuildGameSelectPuzzle()
    {
        Scene.Camera();
        GuidePrefab();
        // Lock prefabs used by the scene: the full-screen lock, and LockScene, a button that is
        // expected under Canvas once the scene lock shows.
        Host.Prefab("Prefabs/Lock/FullSceenLock", () => Scene.UI("FullSceenLock").gameObject);
        Host.Prefab("Prefabs/Lock/LockScene", () => Wired("LockScene", null).gameObject);
        var canvas = Scene.Canvas("Canvas");
        var popup = Scene.Canvas("PopupCanvas");
        Scene.UI("NewbieGuideMask", popup);
        Scene.UI("UI", popup);
        var root = Scene.Go("Root");
        root.SetActive(false);
        var t = root.transform;
        var g = root.AddComponent<GameSelectPuzzle>();
        root.AddComponent<Native2DLayerScaler>();
        // The touches include btn_illustrate here, and a puzzle node goes under the tool bar.
        Scene.Go("puzzle", Figure(g, new[] { "common_wh_girl", "common_yel_girl" }, new[] { "btn_camer", "capture", "btn_illustrate" }, g.OnSpriteTouchClick));
        // true also searches inactive children, so the armature is found even if its object starts
        // hidden.
        g.armature = g.human.GetComponentInChildren<Armature>(true);
        // The hand under the boy renderer is the sprite the test checks for the dressed figure.
        Scene.Add<SpriteRenderer>("hand", g.boy.transform);
        g.body = Scene.Add<SpriteRenderer>("body", t);
        g.handAnimation = Scene.Add<SpriteRenderer>("hand", Scene.Go("handAnimation", t).transform);
        g.eye = Scene.Add<SpriteRenderer>("eye", t);
        g.frame = Scene.Add<SpriteRenderer>("frame", t);
        g.photo = Scene.Add<SpriteRenderer>("photo", g.frame.transform);
        // The frame starts hidden; it shows only for the preview of a captured photo.
        g.frame.gameObject.SetActive(false);
        g.frameBg = Scene.Add<SpriteRenderer>("frameBg", t);
        g.rateusPanel = Scene.UI("rateus", popup);
        Wired("findTheSame", canvas, g.OnBtnClick);
        Wired("back", canvas, g.OnBackBtnClick);
        root.SetActive(true);
        return g;
    }

    /// <summary>
    /// The guide counts as showing while the NewbieGuideMask under PopupCanvas is active.
    /// </summary>
    static bool Guiding() { return On(GameObject.Find("PopupCanvas").transform.Find("NewbieGuideMask")); }

    [Fact]
    public void GameSelectPuzzleDressesTheFigureAnimatesTheHandGuidesTheNewcomerAndItsButtonsLeave()
    {
        Track("Muscle", "CaptureScene", "HomePuzzle");
        Manager(Project.eProjectBoyPuzzle);
        Data.sex = Sex.eGirl; Data.skin = SkinColour.eYello; Data.bodyPart = BodyPart.eMuscle;
        var g = BuildGameSelectPuzzle(); Host.Step(2);
        // A yellow girl plays the common_yel_girl clip, and each sprite name follows sex, skin and
        // part.
        Assert.True(g.armature.animator.GetCurrentAnimatorStateInfo(0).IsName("common_yel_girl"));
        Assert.Equal("fluoroscopy_muscle", g.fluoroscopy.sprite.name);
        Assert.Equal("Armature_common_yel_gir_00", g.body.sprite.name);
        Assert.Equal("Armature_common_yel_gir_22", g.eye.sprite.name);
        Assert.Equal("Armature_common_yel_girl_00", g.boy.transform.Find("hand").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Guiding());
        Assert.NotNull(g.transform.Find("NewbieGuide(Clone)/finger"));
        // GameSelectPuzzle moves the top edge of the popup UI panel 100 below its anchor.
        Assert.Equal(-100, ((RectTransform)GameObject.Find("PopupCanvas/UI").transform).offsetMax.y);
        Assert.False(On(g.rateusPanel) || On(g.eye));
        Host.StepSeconds(1.7f);
        Assert.True(On(g.eye));   // frames 15-19 of the 20-frame cycle at 10 fps
        Assert.NotEqual("Armature_common_yel_girl_00", g.handAnimation.sprite.name);

        // The type buttons set the game type and load the part's scene (Muscle here); each later
        // check first rebuilds the scene through Reload.
        Click("Canvas/findTheSame"); Host.Step(1);
        Assert.Equal(GameType.eFindSame, Data.gameType);
        Assert.Equal("Muscle", loaded);
        // btn_illustrate sets eIllustrate, the camera loads CaptureScene instead of a photo mode,
        // and back goes to HomePuzzle.
        Scene.Tap(Reload(BuildGameSelectPuzzle).transform.Find("btn_illustrate"));
        Assert.Equal(GameType.eIllustrate, Data.gameType);
        Scene.Tap(Reload(BuildGameSelectPuzzle).btnCamera);
        Assert.Equal("CaptureScene", loaded);
        Reload(BuildGameSelectPuzzle);
        Click("Canvas/back"); Host.Step(1);
        Assert.Equal("HomePuzzle", loaded);
        Scene.NoErrors();
    }

    [Fact]
    public void GameSelectPuzzleForTheBodyDepartmentShowsItsToolBarAndPreviewsACapturedPhotoOnce()
    {
        // Closing the guide first keeps it from showing, so the frame preview is the only thing
        // locking input.
        NewbieGuide.instance.CloseNewbieGuided();
        // A 200 by 100 captured texture sets off the preview when the scene starts.
        Data.bodyPart = BodyPart.eBodyDepartment; Data.captedTexture = new Texture2D(200, 100);
        var g = BuildGameSelectPuzzle(); Host.Step(2);
        Assert.False(On(g.magnifier) || Guiding());
        Assert.Equal("panel2", g.toolBar.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(On(g.frame) && Locked());
        Assert.Equal(200, g.photo.sprite.texture.width);
        Assert.Equal(6f, g.photo.transform.localScale.x, 3);   // max(1334/200, 750/100) * (10*100/750) * 0.6
        // The texture is taken and cleared, so the preview shows once only.
        Assert.Null(Data.captedTexture);
        // After 4.1 s the preview frame is gone and input is back.
        Host.StepSeconds(4.1f);
        Assert.False(On(g.frame) || Locked());

        // Capturing works as in GameSelect: one render, the target texture cleared, and no texture
        // left behind.
        int made = Host.LiveTextures<Texture2D>();
        Scene.Tap(g.btnCapture); Host.Step(1);
        var cam = g.quadCameraObj.GetComponent<Camera>();
        Assert.True(cam.renderCount == 1 && cam.targetTexture is null && Host.LiveTextures<RenderTexture>() == 0);
        Assert.Equal(made, Host.LiveTextures<Texture2D>());
        Plugins.RaisePermission(true);
        Assert.Equal("HumanBody", Plugins.sharePlugin.SavedImages.Single().name);
        Scene.NoErrors();
    }

    [Fact]
    public void GameSelectPuzzleRatePanelAndAdLockShowOnlyWhenTheirSwitchesAndStateAllow()
    {
        Track("BodyPartSelect");
        Data.bodyPart = BodyPart.eSkeleton;
        // The showMarket switch shows the rate panel while the game is unrated.
        Plugins.iapPlugin.SetSwitch("showMarket", true);
        var g = BuildGameSelectPuzzle(); Host.Step(1);
        Assert.True(On(g.rateusPanel));
        g = Reload(BuildGameSelectPuzzle); Host.Step(1);   // left unrated: only the new scene listens
        // The private event field holds a single subscriber after the reload, so the old scene's
        // handler is not left behind.
        Assert.Single(((Delegate)typeof(PluginManager).GetField("OnRateusSuccedEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Plugins)).GetInvocationList());
        // A successful rating hides the panel and stores Evalute = 1, so later loads do not show
        // it.
        Plugins.RaiseRateusSucceed();
        Assert.False(On(g.rateusPanel));
        Assert.Equal(1, PlayerPrefs.GetInt("Evalute"));
        g = Reload(BuildGameSelectPuzzle);
        Host.Step(1);
        Assert.False(On(g.rateusPanel));

        // muscle is locked (slot 1); the scene lock needs ads, the switch, a reward ad and no ad unlock of it yet
        Data.bodyPart = BodyPart.eMuscle;
        Plugins.iapPlugin.SetSwitch("incentive_ad_2", true);
        // Three passes: no reward ad gives no lock; a ready ad with slot 2 already unlocked by ad
        // gives no lock; a ready ad with nothing unlocked shows LockScene.
        foreach (var (reward, unlocked) in new[] { (false, ""), (true, "2"), (true, "") })
        {
            ADManager.instance.RewardAdReady = reward;
            Data.unlockedItemName = unlocked;
            Reload(BuildGameSelectPuzzle);
            Host.Step(1);
            Assert.Equal(reward && unlocked == "", GameObject.Find("Canvas/LockScene") != null);
        }
        // The lock left from the last pass is an ad unlock, and closing it goes back to
        // BodyPartSelect.
        var lk = GameObject.Find("Canvas/LockScene").GetComponent<UILock>();
        Assert.True(lk.unlockByAds);
        lk.OnBtnClose();
        Host.Step(1);
        Assert.Equal("BodyPartSelect", loaded);
        Scene.NoErrors();
    }
}
