/*
 * Exercises the game's scene-level behaviour through the test host: the photo capture scene, the
 * body-system level start, the description panel, both level-up celebrations, the newbie guide
 * finger, animation-end events, the screen lock and dressing the character for sex and skin. Each
 * test builds the objects a scene would hold with the Scene helpers and registered prefab
 * factories, advances time with Host.Step or Host.StepSeconds, then asserts on the hierarchy, the
 * playing sounds, the active scene name and the plugin and ad call records. Every test ends with
 * Scene.NoErrors so an exception thrown inside game code fails it even when every assert passed.
 */
using System.Linq;
using Bones2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneFlowTests : System.IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test; seeding
    /// Random with 1 keeps the random choices the same from run to run.
    /// </summary>
    public SceneFlowTests() { Scene.Reset(); }

    // LevelBase.debug and its ad counter are statics the host never resets: put them back.
    public void Dispose() { LevelBase.debug = true; AdCounter(0); }

    static void AdCounter(int n)
    {
        // GetField returns null if the field is renamed or not a private static, and SetValue on
        // that null then throws, so a rename surfaces here rather than as a wrong ad count.
        typeof(LevelBase).GetField("adCounter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, n);
    }

    static bool Played(string path)
    {
        // Only a source that is still playing at the moment of the call counts, so a sound that
        // has already stopped reads as not played; tests check right after the step that should
        // start it.
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip == Resources.Load<AudioClip>(path) && s.isPlaying);
    }

    /// <summary>
    /// Tests that expect a scene change register its name first; where nothing is loaded, the
    /// active scene name stays empty, which the denied-capture test relies on.
    /// </summary>
    static void Track(params string[] scenes) { foreach (var s in scenes) Host.RegisterScene(s, null); }

    // ---- CaptureScene ----

    static CaptureScene BuildCapture()
    {
        // The camera has to come first: Scene.Tap and the WorldToScreenPoint checks go through
        // Camera.main.
        Scene.Camera();
        Scene.UI("UI", Scene.Canvas("PopupCanvas"));
        // These two markers at (-2,-2) and (2,3) bound the crop; the capture test expects the
        // photo's pixel size to equal their distance on screen.
        Scene.Go("LeftBottom", null, new Vector3(-2, -2, 0));
        Scene.Go("RightTop", null, new Vector3(2, 3, 0));
        var root = Scene.Go("CaptureScene");
        // While the root is inactive, adding components does not wake them, so CaptureScene only
        // starts up at SetActive(true) below, once every field it reads has been assigned.
        root.SetActive(false);
        var cs = root.AddComponent<CaptureScene>();
        cs.head = Scene.Add<SpriteRenderer>("head", root.transform).transform;
        var mask = Scene.Add<SpriteRenderer>("headMask", root.transform);
        // A 200x300 texture at Sprite.Create's default 100 pixels per unit gives a 2x3 unit sprite
        // with a centred pivot, which the capture test expects back as the mask rect
        // (-1,-1.5,2,3).
        mask.sprite = Sprite.Create(new Texture2D(200, 300), new Rect(0, 0, 200, 300), new Vector2(0.5f, 0.5f));
        mask.gameObject.AddComponent<SpriteMask>();
        cs.headMask = mask.transform;
        cs.captureBg = Scene.Add<SpriteRenderer>("captureBg", root.transform).transform;
        cs.cameraBody = Scene.Add<SpriteRenderer>("cameraBody", root.transform);
        cs.quadCameraObj = Scene.Add<Camera>("QuadCamera", root.transform).transform;
        var capture = Scene.Add<BoxCollider2D>("capture", root.transform, new Vector3(5, -2, 0));
        var st = capture.gameObject.AddComponent<SpriteTouch>();
        // The capture collider's click is routed to the scene by hand, passing the SpriteTouch
        // itself as the sender.
        st.onClick.AddListener(() => cs.OnSpriteTouchClick(st));
        cs.btnCapture = capture.transform;
        // The shot image sits on a second canvas and starts fully transparent.
        cs.captureShot = Scene.Add<Image>("shot", Scene.Canvas());
        cs.captureShot.color = new Color(1, 1, 1, 0);
        var normal = Scene.Go("normal", root.transform);
        // The animated figure under "normal" and the disabled flat "boy" sprite are the pair the
        // X-ray drag swaps between.
        Scene.Character("human", normal.transform, Vector3.zero, "common_boy");
        Scene.Add<SpriteRenderer>("boy", normal.transform).enabled = false;
        root.AddComponent<SexAndSkinSelect>();
        var mag = Scene.Add<SpriteRenderer>("magnifier", root.transform, new Vector3(-4, 0, 0));
        mag.gameObject.AddComponent<BoxCollider2D>();
        Scene.Add<SpriteRenderer>("display", mag.transform).enabled = false;
        // rayShow starts hidden under xRay; the drag is expected to turn it on.
        Scene.Go("rayShow", Scene.Go("xRay", mag.transform).transform).SetActive(false);
        cs.magnifier = mag.gameObject.AddComponent<SpriteDrag>();
        // With auto-back and a position tween, the magnifier slides home after release; the X-ray
        // test sees rayShow hidden again only after that tween has had time to finish.
        cs.magnifier.releaseAutoBack = true;
        cs.magnifier.backEffect = SpriteDrag.DragBackEffect.TweenPosition;
        root.SetActive(true);
        return cs;
    }

    [Fact]
    public void CaptureTakesCroppedPhotoAndSavesItOncePermitted()
    {
        Track("GameSelectPuzzle");
        GameData.instance.sex = Sex.eBoy;
        GameData.instance.skin = SkinColour.eYello;
        GameData.instance.bodyPart = BodyPart.eSkeleton;
        var cs = BuildCapture();
        // One frame runs the scene's startup; for a boy and the skeleton part it picks the
        // skeleton body sprite, moves the head to a fixed spot and pushes the popup UI down 100 at
        // the top.
        Host.Step(1);
        Assert.Same(Resources.Load<Sprite>("CaptureScene/Image/fluoroscopy_skeleton"), cs.cameraBody.sprite);
        Assert.Equal(new Vector3(-0.031f, 3.403f, 0), cs.head.localPosition);
        Assert.Equal(new Rect(-1, -1.5f, 2, 3), cs.headMask.GetComponent<SpriteMask>().maskSize);
        Assert.Equal(new Vector2(0, -100), GameObject.Find("PopupCanvas/UI").GetComponent<RectTransform>().offsetMax);
        // The capture button grows in from scale zero and is at full size by 2.6 seconds.
        Assert.Equal(Vector3.zero, cs.btnCapture.localScale);
        Host.StepSeconds(2.6f);
        Assert.Equal(Vector3.one, cs.btnCapture.localScale);

        // The tap presses for one frame and releases on the next; the shutter sound plays and the
        // button hides.
        Scene.Tap(cs.btnCapture);
        Assert.True(Played("Sound/Effect/photo"));
        Assert.False(cs.btnCapture.gameObject.activeSelf);
        Host.StepSeconds(0.3f);
        // After 0.3 seconds the photo exists; its width and height are the markers' screen
        // distances truncated to int, so a crop of 412.7 pixels must come out as 412.
        var tex = GameData.instance.captedTexture;
        Assert.NotNull(tex);
        Vector3 lb = Camera.main.WorldToScreenPoint(new Vector3(-2, -2, 0)), rt = Camera.main.WorldToScreenPoint(new Vector3(2, 3, 0));
        Assert.Equal((int)(rt.x - lb.x), tex.width);
        Assert.Equal((int)(rt.y - lb.y), tex.height);
        // The quad camera rendered exactly once, permission was asked once, and nothing is saved
        // until the answer comes.
        Assert.Equal(1, cs.quadCameraObj.GetComponent<Camera>().renderCount);
        Assert.Equal(1, PluginManager.Instance.PermissionRequests);
        Assert.Empty(PluginManager.Instance.sharePlugin.SavedImages);

        // Granting saves one image named HumanBody at once; a frame later the scene switches to
        // GameSelectPuzzle.
        PluginManager.Instance.RaisePermission(true);
        Assert.Equal("HumanBody", PluginManager.Instance.sharePlugin.SavedImages[0].name);
        Host.Step(1);
        Assert.Equal("GameSelectPuzzle", SceneManager.GetActiveScene().name);
        Scene.NoErrors();
    }

    [Fact]
    public void CaptureDeniedStaysAndGirlHeadIsLeftAsSet()
    {
        // A girl with the body-department part gets no body sprite and keeps the head where the
        // scene placed it.
        GameData.instance.sex = Sex.eGirl;
        GameData.instance.bodyPart = BodyPart.eBodyDepartment;
        var cs = BuildCapture();
        var scenePos = cs.head.localPosition;
        Host.StepSeconds(2.6f);
        Assert.Null(cs.cameraBody.sprite);
        Assert.Equal(scenePos, cs.head.localPosition);
        Scene.Tap(cs.btnCapture);
        Host.StepSeconds(0.3f);
        // Denying saves nothing, detaches the quad camera's target and leaves no RenderTexture
        // alive, and no scene is loaded, so the active name stays empty.
        PluginManager.Instance.RaisePermission(false);
        Host.Step(1);
        Assert.Empty(PluginManager.Instance.sharePlugin.SavedImages);
        Assert.True(cs.quadCameraObj.GetComponent<Camera>().targetTexture is null && Host.LiveTextures<RenderTexture>() == 0);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Scene.NoErrors();
    }

    [Fact]
    public void HeadIconsSwapHeadMaskAndOneMaterialCopy()
    {
        var cs = BuildCapture();
        Host.Step(1);
        // The button sits under an object named Item2; the asserts expect the bro head and mask
        // sprites for it.
        var item = Scene.UI("Item2", Scene.Canvas("Heads"));
        var btn = Scene.UI("btn", item).gameObject.AddComponent<Button>();
        btn.onClick.AddListener(() => cs.OnBtnHeadIconClick(btn));
        Host.Click(btn.gameObject);
        Assert.Same(Resources.Load<Sprite>("CaptureScene/Image/bro"), cs.head.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(Resources.Load<Sprite>("CaptureScene/Image/bro-mask"), cs.headMask.GetComponent<SpriteRenderer>().sprite);
        // The mask's first material is a copy, not the Resources asset itself, and that one copy
        // is shared by the background and the camera body.
        var mat = cs.headMask.GetComponent<SpriteMask>().maskMaterials[0];
        Assert.NotSame(Resources.Load<Material>("Mat/CameraHeadMaskByTextureMat_bro"), mat);
        Assert.Same(mat, cs.captureBg.GetComponent<SpriteRenderer>().material);
        Assert.Same(mat, cs.cameraBody.material);
        Scene.NoErrors();
    }

    [Fact]
    public void CaptureBackAndHomeFollowTheProject()
    {
        Track("GameSelectPuzzle", "HomePuzzle", "BodyPartSelect");
        // Each tuple is project, whether Home or Back is pressed, and the scene expected: girl
        // puzzle back goes to GameSelectPuzzle, mini game back to BodyPartSelect, boy puzzle home
        // to HomePuzzle.
        foreach (var (project, home, scene) in new[] { (Project.eProjectGirlPuzzle, false, "GameSelectPuzzle"),
            (Project.eProjectMiniGame, false, "BodyPartSelect"), (Project.eProjectBoyPuzzle, true, "HomePuzzle") })
        {
            // No reset happens between passes, so each build adds to the objects from earlier
            // passes; only the active scene name is checked.
            var cs = BuildCapture();
            UIManager.instance.project = project;
            // The handlers are called directly with a null sender.
            if (home) cs.OnHomeBtnClick(null); else cs.OnBackBtnClick(null);
            // Two frames give the requested load time to take effect.
            Host.Step(2);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }
        Scene.NoErrors();
    }

    [Fact]
    public void XRayDragShowsRayAndFlatBoyThenRestores()
    {
        GameData.instance.sex = Sex.eBoy;
        var cs = BuildCapture();
        var mag = cs.magnifier.GetComponent<SpriteRenderer>();
        Host.Step(1);
        var arm = cs.transform.Find("normal/human/Armature");
        var boy = cs.transform.Find("normal/boy").GetComponent<SpriteRenderer>();
        Vector3 p = Camera.main.WorldToScreenPoint(mag.transform.position);
        // The mouse is held on the magnifier and moved 40 then 80 pixels right over three frames,
        // which counts as a drag.
        Host.SetMouse(p, true); Host.Step(1);
        Host.SetMouse(p + new Vector3(40, 0, 0), true); Host.Step(1);
        Host.SetMouse(p + new Vector3(80, 0, 0), true); Host.Step(1);
        // While dragging, the magnifier sprite hides, its display and ray show, the figure's
        // armature goes inactive and the flat boy sprite appears.
        Assert.False(mag.enabled);
        Assert.True(mag.transform.Find("display").GetComponent<SpriteRenderer>().enabled);
        Assert.True(mag.transform.Find("xRay/rayShow").gameObject.activeSelf);
        Assert.False(arm.gameObject.activeSelf);
        Assert.True(boy.enabled);

        // Releasing restores the figure at once, but rayShow stays on until 0.6 seconds later,
        // after the return tween.
        Host.SetMouse(p + new Vector3(80, 0, 0), false); Host.Step(1);
        Assert.True(mag.enabled);
        Assert.True(arm.gameObject.activeSelf);
        Assert.False(boy.enabled);
        Assert.True(mag.transform.Find("xRay/rayShow").gameObject.activeSelf);
        Host.StepSeconds(0.6f);
        Assert.False(mag.transform.Find("xRay/rayShow").gameObject.activeSelf);
        Scene.NoErrors();
    }

    // ---- system scenes (LevelBase.InitGame) ----

    static readonly string[] Panels = { "Splicing", "MiniGame", "Food", "FindSame", "FoodFlipCard" };

    /// <summary>
    /// The level's camera, the Canvas with Buttons and UI, and a popup canvas with the newbie mask
    /// are built before the game.
    /// </summary>
    static GameObject BuildLevel(System.Type game)
    {
        Scene.Camera();
        var canvas = Scene.Canvas();
        Scene.UI("Buttons", canvas);
        var ui = Scene.UI("UI", canvas);
        Scene.UI("NewbieGuideMask", Scene.Canvas("PopupCanvas"));
        var root = Scene.Go("Game");
        // Each panel name exists twice, as a UI node under Canvas/UI and as a world child of Game,
        // and the level start toggles both.
        foreach (var n in Panels) { Scene.UI(n, ui); Scene.Go(n, root.transform); }
        Scene.Add<SpriteRenderer>("bg", root.transform, new Vector3(3, 3, 0));
        // The game component is added last, on an active object, so anything it looks up when
        // added already exists.
        root.AddComponent(game);
        return root;
    }

    static void DescriptionPrefab()
    {
        // The Description prefab is a close button, a Panel/Text label and an Image, which is all
        // the description tests read.
        Host.Prefab("Prefabs/Description", () =>
        {
            var d = Scene.UI("Description");
            Scene.UI("close", d).gameObject.AddComponent<Button>();
            Scene.UI("Text", Scene.UI("Panel", d)).gameObject.AddComponent<Text>();
            Scene.UI("Image", d).gameObject.AddComponent<Image>();
            return d.gameObject;
        });
    }

    /// <summary>
    /// The order matters: the ad assert in the start test keys off each game's index.
    /// </summary>
    static readonly System.Type[] Games = {
        typeof(BodyDepartmentGame), typeof(MuscleGame), typeof(SkeletonGame), typeof(DigestionGame),
        typeof(RespiratorySystemGame), typeof(BloodCirculationGame), typeof(NervousSystemGame),
        typeof(UrinarySystemGame), typeof(EndocrineSystemGame), typeof(ImmuneSystemGame) };

    [Fact]
    public void EverySystemGameStartSetsUpItsScene()
    {
        // Debug off lets the level start run; the ad counter starts at zero for the count below.
        LevelBase.debug = false;
        AdCounter(0);
        for (int i = 0; i < Games.Length; i++)
        {
            // Scene.Reset clears the host and GameData each pass, but the ad counter carries over
            // between passes.
            Scene.Reset();
            GameData.instance.gameType = GameType.ePuzzle;
            var root = BuildLevel(Games[i]);
            Host.Step(1);
            Assert.True(GameObject.Find("Canvas/UI/Splicing").activeSelf);
            Assert.True(root.transform.Find("Splicing").gameObject.activeSelf);
            Assert.False(GameObject.Find("Canvas/UI/Food").activeSelf);
            Assert.False(root.transform.Find("MiniGame").gameObject.activeSelf);
            Assert.True(Played("Sound/BgMusic/bgm_game"));
            Assert.Equal(new[] { "GamePlay" }, AnalyAdapter.getInstance().Levels);
            // An interstitial is expected only on the third, sixth and ninth start (i = 2, 5, 8),
            // so it tracks the surviving counter, not the pass.
            Assert.Equal(i % 3 == 2 ? 1 : 0, ADManager.instance.InterstitialRequests.Count);
            Assert.Equal(new Vector2(0, -100), GameObject.Find("Canvas/Buttons").GetComponent<RectTransform>().offsetMax);
            Assert.Equal(new Vector2(0, -100), GameObject.Find("Canvas/UI").GetComponent<RectTransform>().offsetMax);
            // Only the nervous-system game is also expected to pad the newbie guide mask.
            if (Games[i] == typeof(NervousSystemGame))
                Assert.Equal(new Vector2(0, -100), GameObject.Find("PopupCanvas/NewbieGuideMask").GetComponent<RectTransform>().offsetMax);
            Scene.NoErrors();
        }
    }

    [Fact]
    public void TheGameTypeChoosesThePanelAndTheTopBar()
    {
        LevelBase.debug = false;
        // These game types line up by index with Panels, so type i must show Panels[i] and hide
        // every other panel.
        var types = new[] { GameType.ePuzzle, GameType.eMiniGame, GameType.eEat, GameType.eFindSame, GameType.eEatFlipCard };
        for (int i = 0; i < types.Length; i++)
        {
            Scene.Reset();
            GameData.instance.gameType = types[i];
            var root = BuildLevel(typeof(MuscleGame));
            Host.Step(1);
            foreach (var n in Panels)
            {
                Assert.Equal(n == Panels[i], GameObject.Find("Canvas/UI/" + n).activeSelf);
                Assert.Equal(n == Panels[i], root.transform.Find(n).gameObject.activeSelf);
            }
            // The find-same type leaves the button bar at the top edge; every other type pushes it
            // down 100.
            float top = types[i] == GameType.eFindSame ? 0 : -100;
            Assert.Equal(new Vector2(0, top), GameObject.Find("Canvas/Buttons").GetComponent<RectTransform>().offsetMax);
            Scene.NoErrors();
        }
    }

    [Fact]
    public void WhileDebugIsOnTheSceneIsLeftAsBuilt()
    {
        // With debug on, the start does nothing visible: every panel stays as built, no music
        // plays and no analytics level is sent.
        LevelBase.debug = true;
        GameData.instance.gameType = GameType.eEat;
        BuildLevel(typeof(DigestionGame));
        Host.Step(1);
        foreach (var n in Panels) Assert.True(GameObject.Find("Canvas/UI/" + n).activeSelf);
        Assert.False(Played("Sound/BgMusic/bgm_game"));
        Assert.Empty(AnalyAdapter.getInstance().Levels);
        Scene.NoErrors();
    }

    // ---- Description ----

    [Fact]
    public void DescriptionShowsTheLevelAndClosesToGameSelect()
    {
        Track("GameSelect");
        LevelBase.debug = false;
        DescriptionPrefab();
        // The illustrate type shows the description instead of the puzzle panel.
        GameData.instance.gameType = GameType.eIllustrate;
        BuildLevel(typeof(SkeletonGame));
        Host.Step(1);
        var d = GameObject.Find("Canvas/UI/Description");
        Assert.True(d.activeInHierarchy);
        Assert.False(GameObject.Find("Canvas/UI/Splicing").activeSelf);
        // The skeleton game is expected to show caption 3 with English text and font when no
        // language is chosen.
        Assert.Same(Resources.Load<Sprite>("Description/caption_3"), d.transform.Find("Image").GetComponent<Image>().sprite);
        var text = d.transform.Find("Panel/Text").GetComponent<Text>();
        Assert.StartsWith("Our skeleton is made of", text.text);
        Assert.Same(Resources.Load<Font>("Font/DescriptionFont/English"), text.font);
        var bg = GameObject.Find("bg");
        // The bg sprite is swapped for the UI background and moved from (3,3) to the origin.
        Assert.Same(Resources.Load<Sprite>("UI/bg"), bg.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Vector3.zero, bg.transform.position);

        // Closing goes to GameSelect after two frames.
        Host.Click(d.transform.Find("close").gameObject);
        Host.Step(2);
        Assert.Equal("GameSelect", SceneManager.GetActiveScene().name);
        Scene.NoErrors();
    }

    [Fact]
    public void DescriptionFollowsTheChosenLanguage()
    {
        // The saved language choice switches both the text and its font.
        PlayerPrefs.SetString("CustomLanguage", "ChineseSimplified");
        DescriptionPrefab();
        // A bare bg sprite is put in the scene first, as the level scene holds one.
        Scene.Add<SpriteRenderer>("bg");
        var d = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Description")).AddComponent<DescriptionUIBase>();
        // The component is added to a freshly instantiated prefab and shown directly for entry 7,
        // without a level around it.
        d.ShowDescription(7);
        var text = d.transform.Find("Panel/Text").GetComponent<Text>();
        Assert.StartsWith("大脑是身体的指挥官", text.text);
        Assert.Same(Resources.Load<Font>("Font/DescriptionFont/SimplifiedChinese"), text.font);
        Scene.NoErrors();
    }

    // ---- Level up ----

    [Fact]
    public void LevelUpMessageCelebratesWithBalloonsAndReturns()
    {
        Track("GameSelect");
        Scene.LevelUpAssets();
        var root = BuildLevel(typeof(UrinarySystemGame));
        Host.Step(1);
        // The level-up is triggered by the message, as the game object would receive it.
        root.SendMessage("LevelUp");
        Assert.True(Played("Sound/Effect/gamesuccess"));
        // The particle prefab is cloned under the Game root and starts playing.
        Assert.True(root.transform.Find("InLevel(Clone)").GetComponent<Particle2DSystem>().isPlaying);
        var lu = root.GetComponentInChildren<LevelUp2>();
        // The template balloon stays a child of balloons, so it is left out; between 20 and 25
        // clones are expected.
        var balloons = lu.transform.Find("balloons").Cast<Transform>().Where(t => t.gameObject.activeSelf && t != lu.bubblePrefab).ToList();
        Assert.InRange(balloons.Count, 20, 25);
        // Balloon clicks are routed to the celebration by hand.
        foreach (var t in balloons) { var st = t.GetComponent<SpriteTouch>(); st.onClick.AddListener(() => lu.OnSingleTouch(st)); }
        float y = balloons[0].position.y;
        // Three frames later the template is hidden, the balloons have risen, UI input is switched
        // off and the koala shows its first frame.
        Host.Step(3);
        Assert.False(lu.bubblePrefab.gameObject.activeSelf);
        Assert.True(balloons[0].position.y > y);
        Assert.False(Object.FindObjectOfType<EventSystem>().enabled);
        Assert.Same(Resources.Load<Sprite>("Prefabs/LevelUp2/koalaFrame/Armature_newAnimation_01"), lu.koala.sprite);

        var pop = balloons[0];
        // Popping swaps the sprite to the balloon's "-2" frame named after it, removes the body
        // and disables the collider so it can't be hit twice.
        Scene.Tap(pop);
        Assert.True(Played("Sound/Effect/bubble"));
        Assert.Same(Resources.Load<Sprite>("Prefabs/LevelUp2/LevelUp/balloon" + pop.name + "-2"), pop.GetComponent<SpriteRenderer>().sprite);
        Assert.Null(pop.GetComponent<Rigidbody2D>());
        Assert.False(pop.GetComponent<BoxCollider2D>().enabled);
        Host.StepSeconds(0.6f);
        // Unity's == reports a destroyed object as null, so this checks the balloon was destroyed
        // within 0.6 seconds.
        Assert.True(pop == null);
        // The return to GameSelect comes about 5 seconds after the level-up.
        Host.StepSeconds(4.5f);
        Assert.Equal("GameSelect", SceneManager.GetActiveScene().name);
        Scene.NoErrors();
    }

    static Transform LevelUpArmature(string name, Transform parent, params string[] clips)
    {
        var arm = Scene.Go(name, parent);
        arm.AddComponent<Armature>();
        var anim = arm.AddComponent<Animator>();
        // Every clip is 2 seconds long; the return timing in the level-up test depends on it.
        anim.runtimeAnimatorController = new RuntimeAnimatorController(clips.Select(c => Scene.Clip(c, 2f)).ToArray());
        anim.runtimeAnimatorController.defaultState = null;
        var intestines = Scene.Go("intestines", Scene.Go("slots", arm.transform).transform).AddComponent<Slot>();
        // Five image children under the intestines slot give display indexes 0 to 4.
        for (int i = 0; i < 5; i++) Scene.Go("img" + i, intestines.transform);
        arm.AddComponent<AnimationEventUtil>();
        return arm.transform;
    }

    static void LevelUpPrefab()
    {
        Host.Prefab("Prefabs/LevelUp", () =>
        {
            var root = Scene.UI("LevelUp");
            // Two armatures side by side: the muscle one with a single clip and the normal one
            // with four organ clips.
            LevelUpArmature("ArmatureLevelUpMuscle", root, "newAnimation");
            LevelUpArmature("ArmatureLevelUpNormal", root, "skeleton", "other", "heart", "kidney");
            return root.gameObject;
        });
    }

    [Fact]
    public void LevelUpAnimationPlaysTheLevelsClipAndReturnsAtItsEnd()
    {
        Track("GameSelectPuzzle");
        LevelUpPrefab();
        UIManager.instance.project = Project.eProjectGirlPuzzle;
        var canvas = Scene.Canvas();
        // Level 6 hides the muscle armature and plays the heart clip on the normal one.
        UIManager.instance.ShowLevelUpAnimation(canvas, 6);
        var lu = canvas.GetComponentInChildren<LevelUp>();
        Assert.False(lu.transform.Find("ArmatureLevelUpMuscle").gameObject.activeSelf);
        var normal = lu.transform.Find("ArmatureLevelUpNormal");
        Assert.True(Plays(normal, "heart"));
        // With a 2 second clip, nothing has loaded at 1.5 seconds, and by 2.2 seconds the scene
        // has moved to GameSelectPuzzle.
        Host.StepSeconds(1.5f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Host.StepSeconds(0.7f);
        Assert.Equal("GameSelectPuzzle", SceneManager.GetActiveScene().name);
        Scene.NoErrors();
    }

    [Fact]
    public void LevelUpLevelsPickArmatureClipAndIntestinesImage()
    {
        LevelUpPrefab();
        var canvas = Scene.Canvas();
        // Both arrays are indexed by level, with index 0 unused; level 5, for example, plays
        // "other" and shows image 4, and a null clip skips the clip check.
        string[] clip = { null, "newAnimation", "newAnimation", "skeleton", "other", "other", "heart", "other", "kidney", "other", null };
        int[] image = { 0, 0, 0, -1, -1, 4, -1, 2, -1, 1, 3 };   // -1: the hidden first frame is held
        for (int level = 1; level <= 10; level++)
        {
            UIManager.instance.ShowLevelUpAnimation(canvas, level);
            // The newest celebration is the canvas's last child; each one is destroyed at the end
            // of its pass so the next lookup can't hit an old one.
            var lu = canvas.GetChild(canvas.childCount - 1).GetComponent<LevelUp>();
            var arm = lu.transform.Find(level <= 2 ? "ArmatureLevelUpMuscle" : "ArmatureLevelUpNormal");
            Assert.True(arm.gameObject.activeSelf);
            if (clip[level] != null) Assert.True(Plays(arm, clip[level]));
            Host.Step(1);
            var slot = lu.transform.Find("ArmatureLevelUpNormal/slots/intestines").GetComponent<Slot>();
            // Levels 1 and 2 use the muscle armature, so the intestines image is only checked from
            // level 3.
            if (level > 2) Assert.Equal(image[level], slot.displayIndex);
            Object.DestroyImmediate(lu.gameObject);
        }
        Scene.NoErrors();
    }

    // ---- Newbie guide ----

    static void GuidePrefab()
    {
        Host.Prefab("Prefabs/NewbieGuide/NewbieGuide", () =>
        {
            var g = Scene.Go("NewbieGuide");
            // A 200x100 texture makes a 2x1 unit finger at the default 100 pixels per unit.
            Scene.Add<SpriteRenderer>("finger", g.transform).sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
            Scene.Go("click", g.transform);
            return g;
        });
    }

    [Fact]
    public void GuideTouchAndDragMoveOneFingerOnTheGivenParent()
    {
        GuidePrefab();
        var a = Scene.Go("A", null, new Vector3(1, 1, 0)).transform;
        var b = Scene.Go("B", null, new Vector3(-2, 0, 0)).transform;
        // The guide is parented under A and placed at A plus the offset, (1.5,1,0).
        NewbieGuide.instance.Touch(a, new Vector3(0.5f, 0, 0));
        var guide = a.GetChild(0);
        var finger = guide.Find("finger");
        Assert.Equal(new Vector3(1.5f, 1, 0), guide.position);
        Assert.False(guide.Find("click").gameObject.activeSelf);
        // The finger bounces: 0.9 high at half a second, back to 1 at one second.
        Host.StepSeconds(0.5f);
        Assert.Equal(0.9f, finger.position.y, 3);
        Host.StepSeconds(0.5f);
        Assert.Equal(1f, finger.position.y, 3);
        Host.StepSeconds(0.25f);   // mid-bounce: the next step starts from the finger's rest, with one tween

        // Dragging re-parents the same guide to B rather than making a second one, leaving A with
        // no children.
        NewbieGuide.instance.Drag(b, Vector3.zero, new Vector3(1, 2, 0));
        Assert.Same(b, guide.parent);
        Assert.Empty(a.Cast<Transform>());
        Assert.Equal(new Vector3(-1f, -0.5f, 0), guide.position);
        Host.StepSeconds(1f);
        // After one second the finger has reached the drag's end point.
        Assert.True(Vector3.Distance(new Vector3(2f, 1.5f, 0), finger.position) < 1e-3f);
        NewbieGuide.instance.HideFinger();
        Assert.False(finger.gameObject.activeSelf);
        // Touching again shows the hidden finger and restarts the bounce on A.
        NewbieGuide.instance.Touch(a, Vector3.zero);
        Assert.True(finger.gameObject.activeSelf);
        Host.StepSeconds(0.5f);
        Assert.True(Vector3.Distance(new Vector3(1f, 0.9f, 0), finger.position) < 1e-3f);
        // DOKill returns how many tweens it stopped, so exactly one tween remained on the finger.
        Assert.Equal(1, finger.DOKill());   // the earlier tweens were killed
        Assert.False(NewbieGuide.instance.IsNewbieGuided());
        // The guided flag is false until the guide is closed.
        NewbieGuide.instance.CloseNewbieGuided();
        Assert.True(NewbieGuide.instance.IsNewbieGuided());
        Scene.NoErrors();
    }

    [Fact]
    public void AnimationEndFiresOncePerEndOnSharedClipsAndReachesLaterArmatures()
    {
        // Both figures use this one clip asset, yet each is expected to hear its own end once.
        var jump = Scene.Clip("jump");   // one clip asset under both figures
        int ends = 0;
        for (int i = 0; i < 2; i++)
        {
            var arm = Scene.Go("Figure" + i);
            arm.AddComponent<Armature>();
            Scene.Go("slots", arm.transform);
            arm.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(jump);
            // Each figure's handler adds to the same counter, so 2 means one end per figure.
            arm.AddComponent<AnimationEventUtil>().onAnimationEnd += ae => ends++;
        }
        var wave = Scene.Clip("wave");
        var root = Scene.Go("Props");
        // An armature with no animator sits beside the animated one and must not cause an error.
        Scene.Go("slots", Scene.Go("Still", root.transform).AddComponent<Armature>().transform);   // no animator
        var hand = Scene.Go("Hand", root.transform);
        hand.AddComponent<Armature>();
        hand.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(wave);
        // The event util is on the parent, not the animated armature, so it must reach armatures
        // below it.
        root.AddComponent<AnimationEventUtil>();
        // The clips default to one second without looping, so 1.5 seconds covers exactly one end.
        Host.StepSeconds(1.5f);
        Assert.Equal(2, ends);
        // The wave clip ends up with exactly one end event, named OnAnimationEnd.
        Assert.Equal("OnAnimationEnd", Assert.Single(wave.events).functionName);
        Scene.NoErrors();
    }

    // ---- Screen lock ----

    [Fact]
    public void LockScreenBlocksUIUntilUnlocked()
    {
        var canvas = Scene.Canvas();
        int clicks = 0;
        var btn = Scene.UI("btn", canvas).gameObject.AddComponent<Button>();
        btn.onClick.AddListener(() => clicks++);
        var es = Object.FindObjectOfType<EventSystem>();
        // The lock takes effect on the next frame, not at the call.
        UIManager.instance.LockScreen();
        Assert.True(es.enabled);
        Host.Step(1);
        Assert.False(es.enabled);
        Host.Click(btn.gameObject);
        // Without a duration the lock holds indefinitely and clicks are dropped.
        Host.StepSeconds(3f);
        Assert.False(es.enabled);
        Assert.Equal(0, clicks);
        UIManager.instance.UnlockScreen();
        // Unlocking also takes a frame to re-enable input.
        Host.Step(1);
        Assert.True(es.enabled);
        Host.Click(btn.gameObject);
        Assert.Equal(1, clicks);

        // With a duration, input comes back by itself after 0.5 seconds.
        UIManager.instance.LockScreen(0.5f);
        Host.Step(1);
        Assert.False(es.enabled);
        Host.StepSeconds(0.5f);
        Assert.True(es.enabled);
        Scene.NoErrors();
    }

    // ---- SexAndSkinSelect ----

    static Transform Dressable()
    {
        // Only the yellow and white hand sprites are registered; the black one is the renderer's
        // starting name.
        foreach (var n in new[] { "hand_yel_1", "hand_wh_1" })
        {
            var sp = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            sp.name = n;
            Host.RegisterAsset("Animation/boy_girl_ske/boy_girl_ske_tex/" + n, sp);
        }
        // The five clips are the boy's and one per girl skin; the first, the boy's, is the idle
        // one.
        var ch = Scene.Character("kid", null, Vector3.zero, "common_boy", "common_yel_girl", "common_bro_girl", "common_wh_girl", "common_bla_girl");
        var arm = ch.Find("Armature");
        var slot = arm.Find("slots/forearm_l_close");
        Scene.Add<SpriteRenderer>("hand_bla_1", slot);
        // The arm frames are black, white and brown, starting on black.
        var frames = new TextureFrames(new TextureFrame("arm_bla"), new TextureFrame("arm_wh"), new TextureFrame("arm_bro"));
        var sf = Scene.Add<SpriteFrame>("arm", slot);
        sf.textureFrames = frames;
        sf.frame = frames.frames[0];
        return arm;
    }

    /// <summary>
    /// True only when layer 0's current state has that name.
    /// </summary>
    static bool Plays(Transform arm, string clip) { return arm.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(clip); }
    static Transform Slot(Transform arm, string n) { return arm.Find("slots/" + n); }

    [Fact]
    public void ArmatureIsDressedForSexAndSkin()
    {
        GameData.instance.sex = Sex.eGirl;
        GameData.instance.skin = SkinColour.eBrown;
        // A brown girl plays the brown girl clip, shows brown girl hair, hides the boy's hair and
        // girl hair 2, and sets hair display 2 and body display 0.
        var arm = Dressable();
        Host.Step(1);
        Assert.True(Plays(arm, "common_bro_girl"));
        Assert.False(Slot(arm, "hair_boy").gameObject.activeSelf);
        Assert.True(Slot(arm, "bro_hairs_g_3").gameObject.activeSelf);
        Assert.False(Slot(arm, "hair_girl_2").gameObject.activeSelf);
        Assert.Equal(2, Slot(arm, "hair_girl_1").GetComponent<Slot>().displayIndex);
        Assert.Equal(0, Slot(arm, "body_close").GetComponent<Slot>().displayIndex);

        GameData.instance.sex = Sex.eBoy;
        GameData.instance.skin = SkinColour.eWhite;
        // Changing GameData is followed by an explicit ChangeSkin call before the next frame.
        arm.GetComponent<SexAndSkinSelect>().ChangeSkin();
        Host.Step(1);
        Assert.True(Plays(arm, "common_boy"));
        Assert.True(Slot(arm, "hair_boy").gameObject.activeSelf);
        Assert.False(Slot(arm, "bro_hairs_g_3").gameObject.activeSelf);
        // A white boy uses display 1 on the right forearm, the white hand sprite by name and the
        // white arm frame.
        Assert.Equal(1, Slot(arm, "forearm_r_close").GetComponent<Slot>().displayIndex);
        var hand = Slot(arm, "forearm_l_close").Find("hand_bla_1").GetComponent<SpriteRenderer>();
        Assert.Equal("hand_wh_1", hand.sprite.name);
        Assert.Equal("arm_wh", Slot(arm, "forearm_l_close").Find("arm").GetComponent<SpriteFrame>().frame.name);
        Scene.NoErrors();
    }
}
