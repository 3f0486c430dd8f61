/*
 * Tests for four mini-games (nerves, urine, hormones and immunity) that build small scene
 * hierarchies by hand, drive them with the simulated mouse, pointer and clock in Host, and assert
 * on what becomes visible and on the stage probe's levelUps count. A typical test resets the scene
 * in the constructor, creates a stage or camera, builds one game, steps a couple of frames so
 * start-up code runs, then feeds input. Every test ends with Scene.NoErrors. The builders must
 * keep child names such as "description", "game", "trigger", "Number" and "slots" as they are,
 * because both the tests and the games look children up by these paths. Shared helpers make
 * clickable icons, draggable sprites and hidden stat bars, and perform mouse drags in world
 * coordinates.
 */
using System.Collections.Generic;
using Bones2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MiniGamesCTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test begins from an empty scene.
    /// </summary>
    public MiniGamesCTests() { Scene.Reset(); }

    /// <summary>
    /// Builds a sprite with a BoxCollider2D and a SpriteTouch. A non-null onClick is called with
    /// the SpriteTouch itself, which matches the game handlers that take a SpriteTouch. A null
    /// onClick adds no listener; the white blood cells use this and wire onDown and onUp instead.
    /// </summary>
    static Transform Icon(string name, Transform parent, Vector3 pos, System.Action<SpriteTouch> onClick)
    {
        var t = Scene.Add<SpriteRenderer>(name, parent, pos).transform;
        t.gameObject.AddComponent<BoxCollider2D>();
        var st = t.gameObject.AddComponent<SpriteTouch>();
        if (onClick != null) st.onClick.AddListener(() => onClick(st));
        return t;
    }

    // A sprite with a collider and a SpriteDrag, and a small "trigger" child with a TriggerEvent.
    static Transform Draggable(string name, Transform parent, Vector3 pos, bool enabled = true)
    {
        var t = Scene.Add<SpriteRenderer>(name, parent, pos).transform;
        t.gameObject.AddComponent<BoxCollider2D>();
        // Dragging() reads this flag, so a piece created disabled counts as not yet usable until
        // the game enables it.
        t.gameObject.AddComponent<SpriteDrag>().enabled = enabled;
        var trig = Scene.Add<BoxCollider2D>("trigger", t);
        // The trigger sits at the sprite's origin and is only 0.2 units wide, so a drop has to
        // land close to a target's collider to overlap it.
        trig.size = new Vector2(0.2f, 0.2f);
        trig.isTrigger = true;
        trig.gameObject.AddComponent<TriggerEvent>();
        return t;
    }

    /// <summary>
    /// Creates children Stat1 to Stat n, all inactive; tests read their activeSelf to see progress.
    /// StatBar(2) gives Stat1 and Stat2.
    /// </summary>
    static Transform StatBar(int n)
    {
        var bar = Scene.Go("StatBar").transform;
        for (int i = 1; i <= n; i++) Scene.Go("Stat" + i, bar).SetActive(false);
        return bar;
    }

    static bool Dragging(Transform t) { return t.GetComponent<SpriteDrag>().enabled; }
    /// <summary>
    /// Reads the Text on the child called "Number" of a counter object.
    /// </summary>
    static string Num(Transform t) { return t.Find("Number").GetComponent<Text>().text; }
    static bool On(Transform t, string path) { return t.Find(path).gameObject.activeSelf; }
    /// <summary>
    /// List.Find returns null when no element has that name.
    /// </summary>
    static Transform Named(List<Transform> list, string name) { return list.Find(t => t.name == name); }

    // Presses on a world point, then (after a still frame) moves to another over 4 frames, holds, releases.
    static void DragSprite(Vector3 from, Vector3 to, int frames = 20)
    {
        // World points are converted to screen points through Camera.main on every frame, so the
        // camera must exist before a drag.
        var cam = Camera.main;
        Host.SetMouse(cam.WorldToScreenPoint(from), true);
        // Two still frames with the button down at the start point, so the press registers before
        // any movement.
        Host.Step(2);
        for (int i = 1; i <= frames; i++)
        {
            // The factor is min(1, i/4), so the pointer reaches the target at i = 4 and stays
            // there. With the default of 20 frames, 17 frames are spent on the target, so frames
            // sets how long a drop is held.
            Host.SetMouse(cam.WorldToScreenPoint(Vector3.Lerp(from, to, Mathf.Min(1f, i / 4f))), true);
            Host.Step(1);
        }
        // The release happens at the target point, so the drop resolves there.
        Host.SetMouse(cam.WorldToScreenPoint(to), false);
        Host.Step(1);
    }

    // ---- nerves ----

    static readonly string[] organs = { "eye", "ear", "nose", "tongue", "hand" };
    static readonly string[] emojis = { "happy", "sad", "angry" };

    /// <summary>
    /// Icons are spaced 3 units apart around x = 0: x = 3i − 1.5(n−1) gives −6, −3, 0, 3, 6 for n =
    /// 5 and −3, 0, 3 for n = 3. They are created as icon0, icon1 and so on, but the tests later
    /// look them up by organ or emoji name.
    /// </summary>
    static void Icons(List<Transform> list, Transform parent, int n, float y, System.Action<SpriteTouch> onClick)
    {
        for (int i = 0; i < n; i++) list.Add(Icon("icon" + i, parent, new Vector3(3 * i - 1.5f * (n - 1), y, 0), onClick));
    }

    /// <summary>
    /// Builds two sub-games under one MiniGame. Sensory and Mood each get a "description" icon that
    /// starts them and a hidden "game" panel with a top row (y = 2) and a bottom row (y = −2) of
    /// icons. Every icon is wired to its sub-game's OnSingleTouch. Both sub-games share a two-slot
    /// stat bar.
    /// </summary>
    static NervousSystem.MiniGame BuildNerves(out Sensory s, out Mood m)
    {
        var mg = Scene.Go("MiniGame").AddComponent<NervousSystem.MiniGame>();
        var bar = StatBar(2);
        var sensory = s = Scene.Add<Sensory>("sensory", mg.transform);
        Icon("description", s.transform, Vector3.zero, st => mg.StartSensoryGame(st));
        var game = Scene.Go("game", s.transform).transform;
        game.gameObject.SetActive(false);
        // Five icons per row, one for each entry of organs. The feel row is later looked up by the
        // same organ names.
        Icons(s.organIcon, game, 5, 2, sensory.OnSingleTouch);
        Icons(s.feelIcon, game, 5, -2, sensory.OnSingleTouch);
        s.organNames.AddRange(organs);
        s.visionNames.Add("see"); s.hearingNames.Add("hear"); s.olfactoryNames.Add("smell");
        s.tasteNames.Add("sweet"); s.tasteNames.Add("sour"); s.tactileNames.Add("soft");
        s.statBar = bar;

        var mood = m = Scene.Add<Mood>("mood", mg.transform);
        // Mood starts inactive. The test expects it to appear only after the sensory round has
        // finished.
        m.gameObject.SetActive(false);
        Icon("description", m.transform, Vector3.zero, st => mg.StartMoodGame(st));
        game = Scene.Go("game", m.transform).transform;
        game.gameObject.SetActive(false);
        // Three icons per row, matching the three emoji names and the three thing names.
        Icons(m.emojiIcon, game, 3, 2, mood.OnSingleTouch);
        Icons(m.thingIcon, game, 3, -2, mood.OnSingleTouch);
        m.emojiNames.AddRange(emojis);
        m.thingNames.AddRange(new[] { "gift", "rain", "broken" });
        m.statBar = bar;
        return mg;
    }

    /// <summary>
    /// The 1.2 s wait lets the game finish reacting to the pair before the next tap.
    /// </summary>
    static void TapPair(Transform a, Transform b)
    {
        Scene.Tap(a);
        Scene.Tap(b);
        Host.StepSeconds(1.2f);
    }

    [Fact]
    public void NervesSensesThenMoodsMatchedLevelUp()
    {
        var game = Scene.Stage();
        var mg = BuildNerves(out var sensory, out var mood);
        Host.Step(2);
        // Tapping the description is what shows the hidden game panel.
        Scene.Tap(mg.transform.Find("sensory/description"));
        Assert.True(On(mg.transform, "sensory/game"));
        // A wrong pair (names differ) shrinks back and can be picked again.
        Transform eye = Named(sensory.organIcon, "eye"), ear = Named(sensory.feelIcon, "ear");
        // "eye" against "ear" is a mismatch. The test expects the second icon back at scale one
        // and both icons still touchable.
        TapPair(eye, ear);
        Assert.Equal(Vector3.one, ear.localScale);
        Assert.True(eye.GetComponent<SpriteTouch>().enabled && ear.GetComponent<SpriteTouch>().enabled);
        // Stat1 must stay off until the fifth and last correct pair.
        foreach (var o in organs)
        {
            Assert.False(On(sensory.statBar, "Stat1"));
            TapPair(Named(sensory.organIcon, o), Named(sensory.feelIcon, o));
        }
        Assert.True(On(sensory.statBar, "Stat1"));
        // A clone of the InLevel object is expected under the mini-game once the sensory round is
        // done.
        Assert.NotNull(mg.transform.Find("InLevel(Clone)"));
        // After five seconds the sensory object is hidden and the mood description is visible.
        Host.StepSeconds(5f);
        Assert.False(sensory.gameObject.activeSelf);
        Assert.True(mg.transform.Find("mood/description").gameObject.activeInHierarchy);
        Scene.Tap(mg.transform.Find("mood/description"));
        Host.Step(1);
        foreach (var e in emojis) TapPair(Named(mood.emojiIcon, e), Named(mood.thingIcon, e));
        Assert.True(On(mood.statBar, "Stat2"));
        // The level-up is not immediate: it stays 0 right after the last mood pair and becomes 1
        // after another 1.1 s.
        Assert.Equal(0, game.levelUps);
        Host.StepSeconds(1.1f);
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    // ---- urine ----

    static Armature Arm(string name, Transform parent, params AnimationClip[] clips)
    {
        var go = Scene.Go(name, parent);
        var arm = go.AddComponent<Armature>();
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(clips) { defaultState = null };
        Scene.Go("slots", go.transform);
        go.AddComponent<AnimationEventUtil>();
        return arm;
    }

    // A camera-space canvas holds the cup strip: slot "i"/cup/target/{drink, traw/trigger}.
    static UrinarySystem.MiniGame BuildUrine(Camera cam, out RectTransform[] cups)
    {
        Scene.Add<EventSystem>("EventSystem");
        var canvas = Scene.UI("Canvas", null, Screen.width, Screen.height);
        var c = canvas.gameObject.AddComponent<Canvas>();
        c.renderMode = RenderMode.ScreenSpaceCamera; c.worldCamera = cam;
        // k is the world size of one screen pixel for the orthographic camera. With
        // orthographicSize 5 and a screen height of 1000, k = 10/1000 = 0.01, so the canvas scale
        // maps pixels to world units.
        float k = 2 * cam.orthographicSize / Screen.height;
        canvas.localScale = Vector3.one * k;
        var mg = Scene.Go("MiniGame").AddComponent<UrinarySystem.MiniGame>();
        mg.mouth = Scene.Add<TriggerEvent>("mouth", mg.transform, new Vector3(0, 1, 0)).transform;
        mg.mouth.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        mg.urine = Scene.Add<SpriteRenderer>("urine", mg.transform, new Vector3(0, -1, 0)).transform;
        // A mask height of 0 stands for an empty bladder; the tests read this height as it rises.
        mg.urine.gameObject.AddComponent<SpriteMask>().maskSize = new Rect(-1, -1, 2, 0);
        Arm("Armature", mg.transform, Scene.Clip("common_boy", 1, true), Scene.Clip("drink_boy", 1, true), Scene.Clip("naturescall1_boy", 2, true));
        mg.armatureFront = Arm("ArmatureFront", mg.transform, Scene.Clip("naturescall2_boy", 3));
        mg.armatureFront.gameObject.SetActive(false);
        mg.wcDoor = Icon("wc", mg.transform, new Vector3(5, 1, 0), st => mg.OnWCClick(st));
        // The door's collider and touch stay off; the test expects the touch to be enabled only
        // after the third drink.
        mg.wcDoor.GetComponent<BoxCollider2D>().enabled = mg.wcDoor.GetComponent<SpriteTouch>().enabled = false;
        mg.digestion = Scene.Go("digestion", mg.transform).transform;

        var ui = Scene.UI("MiniGameUI", canvas);
        // The UI object stays inactive while it is assembled. Unity defers Awake and OnEnable of
        // MiniGameUI until the object is activated, by which time stats, miniGame and the cup
        // strip are all set.
        ui.gameObject.SetActive(false);
        var mui = mg.miniUI = ui.gameObject.AddComponent<UrinarySystem.MiniGameUI>();
        mui.miniGame = mg;
        mui.stats = new GameObject[3];
        // Three hidden stars, one for each cup that has been drunk.
        for (int i = 0; i < 3; i++) { mui.stats[i] = Scene.Go("star" + i, ui); mui.stats[i].SetActive(false); }
        var sr = Scene.UI("ScrollRect", Scene.UI("box1", Scene.UI("ItemView", ui)), 1000, 200);
        sr.anchoredPosition = new Vector2(0, -250);
        var content = Scene.UI("content", sr, 1000, 200);
        sr.gameObject.AddComponent<ScrollRect>().content = content;
        Scene.UI("ItemPrefab", sr);
        cups = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            var slot = Scene.UI(i.ToString(), content);
            // Slots are named "0", "1" and "2" and placed at x = −300, 0 and 300 inside the
            // 1000-wide content.
            slot.anchoredPosition = new Vector2(-300 + 300 * i, 0);
            var cup = cups[i] = Scene.UI("cup", slot, 100, 150);
            cup.gameObject.AddComponent<Image>();
            // With releaseAutoBack, a released cup returns to its slot. The drop-away test checks
            // this.
            cup.gameObject.AddComponent<UGUIDrag>().releaseAutoBack = true;
            var target = Scene.Add<SpriteRenderer>("target", cup).transform;
            // Dividing by k cancels the canvas scale, so the world-space target renders at world
            // size.
            target.localScale = Vector3.one / k;
            target.gameObject.SetActive(false);
            // The full drink has a mask height of 1.4. The test expects it to reach 0 or less
            // after drinking and to return to 1.4 later.
            Scene.Add<SpriteRenderer>("drink", target).gameObject.AddComponent<SpriteMask>().maskSize = new Rect(-1, -1, 2, 1.4f);
            // The straw's trigger starts disabled.
            Scene.Add<BoxCollider2D>("trigger", Scene.Add<SpriteRenderer>("traw", target).transform).enabled = false;
        }
        ui.gameObject.SetActive(true);
        return mg;
    }

    // Presses on the cup and moves it to the world point over 4 frames, still held.
    static void DragHold(RectTransform item, Vector3 world)
    {
        // The start is the cup's own screen point, and the end is the world point projected by the
        // main camera.
        Vector2 from = Host.UIScreenPoint(item.gameObject), to = Camera.main.WorldToScreenPoint(world);
        Host.PointerDown(item.gameObject, from);
        // Four pointer moves reach the target. The two still frames afterwards let the hover
        // register while the pointer stays down.
        for (int i = 1; i <= 4; i++) { Host.Step(1); Host.PointerMove(Vector2.Lerp(from, to, i / 4f)); }
        Host.Step(2);
    }

    static bool Playing(Armature a, string clip) { return a.animator.GetCurrentAnimatorStateInfo(0).IsName(clip); }

    [Fact]
    public void UrineThreeDrinksFillTheBladderAndTheToiletLevelsUp()
    {
        var game = Scene.Stage();
        var mg = BuildUrine(Camera.main, out var cups);
        var urine = mg.urine.GetComponent<SpriteMask>();
        var es = Object.FindObjectOfType<EventSystem>();
        Host.Step(2);
        for (int i = 0; i < 3; i++)
        {
            var drink = cups[i].Find("target/drink").GetComponent<SpriteMask>();
            DragHold(cups[i], mg.mouth.position);
            Assert.True(Playing(mg.armature, "drink_boy"));
            mg.miniUI.OnDragItemMatch(mg.mouth.gameObject, cups[i].gameObject, "mouth");   // a hover while drinking counts nothing
            Assert.False(mg.miniUI.stats[i].activeSelf);
            Host.Step(1);
            // The test expects the EventSystem to be disabled while the boy is drinking.
            Assert.False(es.enabled);
            Host.PointerUp(null, Vector2.zero);
            Host.StepSeconds(1.6f);
            // Within 1.6 s of the release, the drink mask must be empty and the star for this cup
            // shown.
            Assert.True(drink.maskSize.height <= 0);
            Assert.True(mg.miniUI.stats[i].activeSelf);
            Host.StepSeconds(2.5f);
            Assert.Equal(1.4f, drink.maskSize.height);
            // The third drink stops here because after it the bladder is full and the door opens,
            // which the checks below cover.
            if (i == 2) break;
            Assert.True(es.enabled);
            Assert.False(mg.wcDoor.GetComponent<SpriteTouch>().enabled);
            // The bladder grows by about 0.15 to 0.2 for each drink. After the first drink the
            // height is between 0.14 and 0.21; after the second it is between 0.29 and 0.41.
            Assert.InRange(urine.maskSize.height, 0.15f * (i + 1) - 0.01f, 0.2f * (i + 1) + 0.01f);
        }
        Assert.True(urine.maskSize.height >= 0.45f);
        Assert.True(Playing(mg.armature, "naturescall1_boy"));
        Assert.True(mg.wcDoor.GetComponent<SpriteTouch>().enabled);
        // Tapping the door plays the front armature's clip. After 3.2 s the game levels up and the
        // front armature is hidden again.
        Scene.Tap(mg.wcDoor);
        Assert.True(Playing(mg.armatureFront, "naturescall2_boy"));
        Host.StepSeconds(3.2f);
        Assert.Equal(1, game.levelUps);
        Assert.False(mg.armatureFront.gameObject.activeSelf);
        Scene.NoErrors();
    }

    [Fact]
    public void UrineACupDroppedAwayFromTheMouthGoesBackUndrunk()
    {
        Scene.Stage();
        var mg = BuildUrine(Camera.main, out var cups);
        Host.Step(2);
        var home = cups[1].position;
        // Drops the middle cup at world (−5, 3), far from the mouth at (0, 1).
        Host.DragUI(cups[1].gameObject, Host.UIScreenPoint(cups[1].gameObject), Camera.main.WorldToScreenPoint(new Vector3(-5, 3, 0)));
        Assert.False(On(cups[1], "target"));
        // After 0.6 s the cup is back home, no star is lit, the urine level is still 0 and input
        // is enabled.
        Host.StepSeconds(0.6f);
        Assert.Equal(home, cups[1].position);
        Assert.False(mg.miniUI.stats[0].activeSelf);
        Assert.Equal(0f, mg.urine.GetComponent<SpriteMask>().maskSize.height);
        Assert.True(Object.FindObjectOfType<EventSystem>().enabled);
        Scene.NoErrors();
    }

    // ---- hormones ----

    static readonly string[] ages = { "baby", "child", "teen", "adult" };

    /// <summary>
    /// An inactive template sprite with a DOTweenPath from its start position to the single
    /// waypoint "to".
    /// </summary>
    static Transform PathSprite(string name, Transform parent, Vector3 from, Vector3 to)
    {
        var t = Scene.Add<SpriteRenderer>(name, parent, from).transform;
        t.gameObject.AddComponent<DG.Tweening.DOTweenPath>().wps.Add(to);
        t.gameObject.SetActive(false);
        return t;
    }

    /// <summary>
    /// Builds the endocrine game. A hidden "steps" container holds junk food, insulin and weighing,
    /// and beside it sits the growth puzzle with its description icon. Junk food has three
    /// draggable foods and a mouth trigger. Insulin has two red blood cell templates, an insulin
    /// template and one fat cell with a door, a centre and a hidden trigger. Weighing has a
    /// pointer.
    /// </summary>
    static EndocrineSystem.MiniGame BuildEndocrine(out GrowthPuzzle gp)
    {
        var mg = Scene.Go("MiniGame").AddComponent<EndocrineSystem.MiniGame>();
        var steps = Scene.Go("steps", mg.transform).transform;
        steps.gameObject.SetActive(false);
        var jf = mg.junkFood = Scene.Add<JunkFood>("junk_food", steps);
        var food = Scene.Go("food", jf.transform).transform;
        jf.food = new Transform[3];
        for (int i = 0; i < 3; i++) jf.food[i] = Draggable("food" + i, food, new Vector3(-3 + 3 * i, -3, 0));
        jf.mouth = Scene.Go("mouth", jf.transform, new Vector3(0, 2, 0)).transform;
        Scene.Add<TriggerEvent>("trigger", jf.mouth).gameObject.AddComponent<BoxCollider2D>().isTrigger = true;

        var ins = mg.insulin = Scene.Add<Insulin>("insulin", steps);
        ins.gameObject.SetActive(false);
        Scene.Go("indicator", ins.transform);
        ins.redBloodCellPrefab = new Transform[2];
        // Red blood cell templates travel along y = −2 from x = −8 to x = 8.
        for (int i = 0; i < 2; i++) ins.redBloodCellPrefab[i] = PathSprite("red" + i, ins.transform, new Vector3(-8, -2, 0), new Vector3(8, -2, 0));
        ins.insulinPrefab = PathSprite("insulinPrefab", ins.transform, new Vector3(-1, 2, 0), new Vector3(8, 2, 0));
        ins.insulinPrefab.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var fat = Scene.Add<SpriteRenderer>("fat", ins.transform, new Vector3(0, -2, 0));
        Scene.Add<SpriteRenderer>("door", fat.transform);
        Scene.Go("center", fat.transform);
        // The fat cell sits at y = −2, so its trigger is at y = 2 relative to the insulin object.
        // That is the height of the insulin template's path from (−1, 2) to (8, 2).
        var ft = Scene.Add<SpriteRenderer>("trigger", fat.transform, new Vector3(0, 4, 0));
        ft.enabled = false;
        ft.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        ft.gameObject.AddComponent<TriggerEvent>();
        ins.fatCells = new[] { fat.transform };

        mg.weighing = Scene.Add<Weighing>("weighing", steps);
        mg.weighing.pointer = Scene.Go("pointer", mg.weighing.transform).transform;
        mg.weighing.gameObject.SetActive(false);

        // The puzzle sits on its hidden "game" panel, so it starts (and shuffles) once the description is tapped.
        var growth = Scene.Go("growth", mg.transform).transform;
        var g = gp = mg.growthPuzzle = Scene.Add<GrowthPuzzle>("game", growth);
        g.description = Icon("description", growth, Vector3.zero, st => g.OnClickStart(st));
        // The puzzle object is its own game panel, so hiding it hides the people and the slots.
        g.game = g.transform;
        g.gameObject.SetActive(false);
        g.people = new List<GameObject>();
        for (int i = 0; i < ages.Length; i++)
        {
            // The four people are placed at x = −4.5, −1.5, 1.5 and 4.5 at y = −3. Each gets a
            // slot object of the same age name at y = 2 with a child collider called "slot".
            g.people.Add(Draggable(ages[i], g.game, new Vector3(-4.5f + 3 * i, -3, 0)).gameObject);
            Scene.Add<BoxCollider2D>("slot", Scene.Go(ages[i], g.game, new Vector3(-4.5f + 3 * i, 2, 0)).transform);
        }
        return mg;
    }

    /// <summary>
    /// Children of the game panel alternate person and slot, because each pass adds the person
    /// first and then the slot. Both share the age name and Transform.Find returns the first, which
    /// is the person, so slots are reached by index. For "teen", the index is 2, so the slot is
    /// child 5.
    /// </summary>
    static Transform SlotOf(GrowthPuzzle gp, string age) { return gp.game.GetChild(2 * System.Array.IndexOf(ages, age) + 1); }

    static GrowthPuzzle StartGrowth(out GameProbe game)
    {
        game = Scene.Stage();
        var mg = BuildEndocrine(out var gp);
        Host.Step(2);
        // The steps container must still be hidden; only the puzzle is active at first.
        Assert.False(mg.insulin.transform.parent.gameObject.activeSelf);
        Scene.Tap(gp.description);
        Host.Step(1);
        // Tapping the description hides it and starts the puzzle.
        Assert.False(gp.description.gameObject.activeSelf);
        return gp;
    }

    [Fact]
    public void HormonesGrowthPuzzlePiecesSnapIntoTheirSlotsThenLevelUp()
    {
        var gp = StartGrowth(out var game);
        foreach (var age in ages)
        {
            Transform person = gp.game.Find(age), slot = SlotOf(gp, age);
            DragSprite(person.position, slot.position);
            // A correct drop snaps the person exactly onto the slot and turns its drag off.
            Assert.Equal(slot.position, person.position);
            Assert.False(Dragging(person));
            Host.StepSeconds(0.7f);
        }
        // Placed people are removed from the people list. The game levels up once after all four.
        Assert.Empty(gp.people);
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void HormonesAPersonOnAnotherAgesSlotDoesNotSnap()
    {
        var gp = StartGrowth(out var game);
        var baby = gp.game.Find("baby");
        // The adult slot is offset by 0.2 units, so the drop is close to a slot of the wrong age.
        var to = SlotOf(gp, "adult").position + new Vector3(0.2f, 0, 0);
        DragSprite(baby.position, to);
        Host.StepSeconds(1f);
        // The baby must not snap, must still be draggable, and must remain in the list of four.
        Assert.NotEqual(SlotOf(gp, "adult").position, baby.position);
        Assert.True(Dragging(baby));
        Assert.Equal(4, gp.people.Count);
        Scene.NoErrors();
    }

    // The path's update listener with the object as argument, as each clone gets it from the scene.
    static void WirePaths(Insulin ins)
    {
        foreach (var path in ins.GetComponentsInChildren<DG.Tweening.DOTweenPath>(true))
            if (path.name.StartsWith("RedBloodCell")) { var t = path.transform; path.onUpdate.AddListener(() => ins.OnUpdate(t)); }
    }

    [Fact]
    public void HormonesStepsJunkFoodInsulinAndWeighingRunWhereTheSceneShowsThem()
    {
        var game = Scene.Stage();
        var mg = BuildEndocrine(out _);
        Host.Step(2);
        // Shows the steps directly, because this test skips the growth puzzle.
        mg.insulin.transform.parent.gameObject.SetActive(true);
        Host.Step(1);
        foreach (var f in mg.junkFood.food) DragSprite(f.position, mg.junkFood.mouth.position);
        Assert.All(mg.junkFood.food, f => Assert.False(Dragging(f)));
        Host.StepSeconds(1.1f);
        // After all three foods are eaten, a clone of the InLevel object appears. Five seconds
        // later the junk food is hidden and insulin is shown.
        Assert.NotNull(mg.transform.Find("InLevel(Clone)"));
        Host.StepSeconds(5f);
        Assert.False(mg.junkFood.gameObject.activeSelf);
        Assert.True(mg.insulin.gameObject.activeSelf);
        Host.Step(1);
        // This is called after one more frame so that the red blood cell clones exist when the
        // listeners are added.
        WirePaths(mg.insulin);
        var door = mg.insulin.fatCells[0].Find("door").GetComponent<SpriteRenderer>();
        Host.StepSeconds(3f);
        Assert.Equal("FatCell_door1", door.sprite.name);
        // Waits up to 60 simulated seconds for the weighing step to appear.
        for (int i = 0; i < 60 && !mg.weighing.gameObject.activeSelf; i++) Host.StepSeconds(1f);
        Assert.Equal("FatCell_door2", door.sprite.name);
        // By then the door shows its second sprite and the fat cell has grown to 1.1.
        Assert.Equal(1.1f, mg.insulin.fatCells[0].localScale.x, 3);
        // -180 at the start, +60 for each of the three openings.
        Assert.InRange(Mathf.DeltaAngle(0, mg.insulin.transform.Find("indicator").eulerAngles.z), -1f, 1f);
        Host.StepSeconds(1.1f);
        // The weighing pointer must settle between −50 and −10 degrees before the level-up.
        Assert.InRange(Mathf.DeltaAngle(0, mg.weighing.pointer.eulerAngles.z), -50f, -10f);
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    // ---- immunity ----

    static readonly string[] tools = { "Tool_tap", "Tool_CottonBall", "Tool_ointment", "Tool_band-aid" };
    /// <summary>
    /// Tool i is dropped on spots[i], so the tap and the cotton ball both go to "swollen".
    /// </summary>
    static readonly string[] spots = { "swollen", "swollen", "ointment", "band_aid" };

    /// <summary>
    /// Builds the immune game. A UI MiniGame panel holds Treatment, BacterialInvasion and
    /// WoundRecovery, in that child order. In the world, a finger has four tools and three spots,
    /// and only the first tool can be dragged. A bacterial invasion has three white blood cells,
    /// each with an eat counter on the UI. A wound recovery is built hidden.
    /// </summary>
    static ImmuneSystem.MiniGame BuildImmune(out Finger finger, out BacterialInvasion bi)
    {
        var uiMini = Scene.UI("MiniGame", Scene.UI("UI", Scene.Canvas()));
        Scene.UI("Treatment", uiMini);
        var biUI = Scene.UI("BacterialInvasion", uiMini);
        Scene.UI("WoundRecovery", uiMini).gameObject.SetActive(false);
        var mg = Scene.Go("MiniGame").AddComponent<ImmuneSystem.MiniGame>();
        finger = Scene.Add<Finger>("finger", Scene.Go("Treatment", mg.transform).transform);
        finger.statBar = StatBar(4);
        finger.gypsumTool = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Tools are at x = −4.5, −1.5, 1.5 and 4.5, and only the tap (i == 0) starts
            // draggable.
            finger.gypsumTool[i] = Draggable(tools[i], finger.transform, new Vector3(-4.5f + 3 * i, -3.5f, 0), i == 0);
            Scene.Go("stat", finger.gypsumTool[i]).SetActive(false);
        }
        Scene.Go("WaterSpray", finger.gypsumTool[0]).SetActive(false);
        // Spots start at index 1 because spots[0] repeats "swollen". This places swollen at x =
        // −2, ointment at x = 1 and band_aid at x = 4.
        for (int i = 1; i < 4; i++) Scene.Add<BoxCollider2D>(spots[i], finger.transform, new Vector3(-5 + 3 * i, 1.5f, 0)).gameObject.AddComponent<SpriteRenderer>();
        finger.transform.Find("band_aid").GetComponent<SpriteRenderer>().enabled = false;

        bi = Scene.Add<BacterialInvasion>("BacterialInvasion", mg.transform);
        bi.gameObject.SetActive(false);
        bi.wbc = new List<WhiteBloodCell>();
        bi.eatNumber = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            // Cells are at x = −4, 0 and 4 with 1.5-unit trigger colliders, and have no click
            // listener.
            var cell = Icon("cell" + (i + 1), bi.transform, new Vector3(-4 + 4 * i, 0, 0), null);
            cell.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            cell.GetComponent<BoxCollider2D>().isTrigger = true;
            cell.gameObject.AddComponent<TriggerEvent>();
            var w = cell.gameObject.AddComponent<WhiteBloodCell>();
            w.cellIndex = i + 1;
            w.button = Scene.Add<SpriteRenderer>("button", cell, new Vector3(0, -1.5f, 0)).transform;
            // Bacteria are bred at the template's place, inside the cell.
            w.bacteriaPrefab = Scene.Add<BoxCollider2D>("bacteria", cell).transform;
            w.bacteriaPrefab.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
            w.bacteriaPrefab.gameObject.AddComponent<SpriteRenderer>();
            w.bacteriaPrefab.gameObject.SetActive(false);
            var st = cell.GetComponent<SpriteTouch>();
            st.onDown.AddListener(() => w.OnSpriteTouchDown(st));
            st.onUp.AddListener(() => w.OnSpriteTouchUp(st));
            bi.wbc.Add(w);
            bi.eatNumber.Add(Scene.UI("eat" + i, biUI));
            // Each counter's Number text ignores raycasts.
            Scene.UI("Number", bi.eatNumber[i]).gameObject.AddComponent<Text>().raycastTarget = false;
        }
        biUI.gameObject.SetActive(false);
        BuildWound(mg.transform).gameObject.SetActive(false);
        return mg;
    }

    /// <summary>
    /// Builds the wound game. Platelets and fibrin are each draggable and tween back when dropped.
    /// Each has ten hidden slot sprites in a row, x from −4.5 to 4.5, at y = 1 for platelets and y
    /// = 3 for fibrin. Only platelets start draggable. The number objects are UI elements without a
    /// parent.
    /// </summary>
    static WoundRecovery BuildWound(Transform parent)
    {
        var wr = Scene.Go("WoundRecovery", parent).AddComponent<WoundRecovery>();
        wr.bloodPlateletsNumber = Scene.UI("plateletsNumber");
        wr.fibrousProteinNumber = Scene.UI("fibrinNumber");
        Scene.UI("Number", wr.bloodPlateletsNumber).gameObject.AddComponent<Text>();
        Scene.UI("Number", wr.fibrousProteinNumber).gameObject.AddComponent<Text>();
        string[] names = { "BloodPlatelets", "FibrousProtein" };
        for (int i = 0; i < 2; i++)
        {
            var d = Draggable(names[i], wr.transform, new Vector3(-3 + 6 * i, -3.5f, 0), i == 0);
            d.GetComponent<SpriteDrag>().backEffect = SpriteDrag.DragBackEffect.TweenPosition;
            // The slots for type i sit under "slots" + i, inside a child named after the type. The
            // test reaches them with GetChild(0).
            var slots = Scene.Go(names[i], Scene.Go("slots" + i, wr.transform).transform);
            for (int k = 0; k < 10; k++)
            {
                var slot = Scene.Add<SpriteRenderer>("slot" + k, slots.transform, new Vector3(-4.5f + k, 1 + 2 * i, 0));
                slot.enabled = false;
                slot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            }
            if (i == 0) wr.bloodPlatelets = d; else wr.fibrousProtein = d;
        }
        return wr;
    }

    /// <summary>
    /// Index 0 is Treatment, 1 is BacterialInvasion and 2 is WoundRecovery.
    /// </summary>
    static GameObject UIPanel(int i) { return GameObject.Find("Canvas/UI/MiniGame").transform.GetChild(i).gameObject; }

    [Fact]
    public void ImmunityWoundCareThenBacteriaEatenLevelUp()
    {
        var game = Scene.Stage();
        var mg = BuildImmune(out var finger, out var bi);
        Host.Step(2);
        // These are frame counts passed to DragSprite. The tap is held longest on the wound and
        // the band-aid shortest.
        int[] holds = { 560, 130, 130, 30 };
        for (int i = 0; i < 4; i++)
        {
            var tool = finger.gypsumTool[i];
            var home = tool.position;
            DragSprite(home, finger.transform.Find(spots[i]).position, holds[i]);
            // Each finished tool lights its own stat, returns home, stops dragging and enables the
            // next tool.
            Assert.True(On(finger.statBar, "Stat" + (i + 1)));
            Assert.Equal(home, tool.position);
            Assert.False(Dragging(tool));
            if (i < 3) Assert.True(Dragging(finger.gypsumTool[i + 1]));
        }
        Assert.False(On(finger.transform, "swollen"));
        Host.StepSeconds(5f);
        Assert.True(bi.gameObject.activeSelf);
        Assert.False(UIPanel(0).activeSelf);
        Assert.True(UIPanel(1).activeSelf);
        // Taps every cell each half second, for at most 30 simulated seconds, until the level-up
        // arrives.
        for (int s = 0; s < 60 && game.levelUps == 0; s++)
        {
            Host.StepSeconds(0.5f);
            foreach (var w in bi.wbc) Scene.Tap(w.transform);
        }
        Assert.Equal(1, game.levelUps);
        // Each white blood cell must have eaten exactly 10 bacteria, and the third counter must
        // read "0".
        Assert.All(bi.wbc, w => Assert.Equal(10, w.eatBacteriaNumber));
        Assert.Equal("0", Num(bi.eatNumber[2]));
        Scene.NoErrors();
    }

    [Fact]
    public void ImmunityToolsGoInOrderAndTheHoldCountCarriesOverReleases()
    {
        Scene.Stage();
        BuildImmune(out var finger, out _);
        Host.Step(2);
        Transform tap = finger.gypsumTool[0], cotton = finger.gypsumTool[1], swollen = finger.transform.Find("swollen");
        var cottonHome = cotton.position;
        // The cotton ball is still disabled, so dragging it leaves it at home.
        DragSprite(cottonHome, swollen.position);
        Assert.Equal(cottonHome, cotton.position);
        // One 300-frame hold only partly fades the swelling (alpha 0.6 to 0.9) and completes
        // nothing.
        DragSprite(tap.position, swollen.position, 300);
        Assert.False(On(finger.statBar, "Stat1"));
        Assert.InRange(swollen.GetComponent<SpriteRenderer>().color.a, 0.6f, 0.9f);
        Assert.False(Dragging(cotton));
        // A second 260-frame hold finishes the tap step, so the earlier hold time counts toward
        // it.
        DragSprite(tap.position, swollen.position, 260);
        Assert.True(On(finger.statBar, "Stat1"));
        Assert.True(Dragging(cotton));
        Scene.NoErrors();
    }

    [Fact]
    public void ImmunityWoundRecoveryTenPlateletsThenTenFibrinEndTheGame()
    {
        Scene.Camera();
        // Built with no parent and with no stage, so the onGameEnd count is the only thing
        // checked.
        var wr = BuildWound(null);
        int ends = 0;
        wr.onGameEnd += t => ends++;
        Host.Step(2);
        Transform[] drags = { wr.bloodPlatelets, wr.fibrousProtein }, numbers = { wr.bloodPlateletsNumber, wr.fibrousProteinNumber };
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Dragging(drags[i]));
            var slots = wr.transform.Find("slots" + i).GetChild(0);
            for (int k = 0; k < 10; k++)
            {
                DragSprite(drags[i].position, slots.GetChild(k).position);
                Host.StepSeconds(1.1f);
                Assert.True(slots.GetChild(k).GetComponent<SpriteRenderer>().enabled);
                // Each drop fills the next slot and raises the counter to k + 1.
                Assert.Equal((k + 1).ToString(), Num(numbers[i]));
            }
            Assert.False(Dragging(drags[i]));
            // onGameEnd fires only once the fibrin is done: the count is 0 after the platelets and
            // 1 after the fibrin.
            Assert.Equal(i, ends);
        }
        Scene.NoErrors();
    }
}
