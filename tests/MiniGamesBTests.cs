/*
 * Tests drive three mini-games (blood circulation, digestion and breathing) through a scene
 * harness. Each test resets the scene, builds the GameObject hierarchy that a game reaches by name
 * and field, and advances frames with Host. It then simulates mouse or UI pointer drags and checks
 * active objects, animator states, played sound clips and the stage's levelUps count. Builders
 * return small holder classes so that tests can reach the parts directly. FoodPath moves a
 * digestion food piece for one second and then calls the game's end handler for its stage.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MiniGamesB
{
/// <summary>The scene's path tween on a digestion food piece: 1 s, then its stage's end handler.</summary>
public class FoodPath : MonoBehaviour
{
    /// <summary>
    /// Set by FoodStage before the piece is ever activated, so that it is present when the tween's
    /// callback runs.
    /// </summary>
    public Digestion.MiniGame game;
    /// <summary>
    /// 0 selects the esophagus handler and 1 the small-intestine handler; any other value selects
    /// the big-intestine handler.
    /// </summary>
    public int stage;
    void Start()
    {
        // Start runs on first activation, and FoodStage leaves the piece off, so the one-unit drop
        // down begins only once the piece is enabled. Its endpoint is fixed from the position at
        // that moment.
        transform.DOMove(transform.position + Vector3.down, 1f).OnComplete(() =>
        {
            // The piece's own transform is passed on, so the game can tell which of several pieces
            // finished.
            if (stage == 0) game.OnDigestInEsophagusEnd(transform);
            else if (stage == 1) game.OnDigestInSmallIntestineEnd(transform);
            else game.OnDigestInBigIntestineEnd(transform);
        });
    }
}

public class MiniGamesBTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from an empty scene.
    /// </summary>
    public MiniGamesBTests() { Scene.Reset(); }

    static Transform Box(string name, Transform parent, Vector3 pos, float size, bool trigger = false)
    {
        // A sprite object with a square BoxCollider2D whose side equals size. The transform is
        // returned so that callers can set its layer, sorting order or children.
        var box = Scene.Add<SpriteRenderer>(name, parent, pos).gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
        return box.transform;
    }

    static GameObject[] Stats(Transform parent, int n)
    {
        // The stars are named from 1 upward ("Stat1", "Stat2", ...) so that On(bar, "Stat1") finds
        // the first one. All start inactive, and StarsOn counts the active ones.
        var s = new GameObject[n];
        for (int i = 0; i < n; i++) { s[i] = Scene.Go("Stat" + (i + 1), parent); s[i].SetActive(false); }
        return s;
    }

    /// <summary>A Screen Space - Camera canvas "UI" over the main camera's view, with the EventSystem.</summary>
    static RectTransform CameraCanvas()
    {
        // The canvas is sized in screen pixels, so it starts the same size as the screen.
        var rt = Scene.UI("UI", null, Screen.width, Screen.height);
        var c = rt.gameObject.AddComponent<Canvas>();
        c.renderMode = RenderMode.ScreenSpaceCamera; c.worldCamera = Camera.main;
        // Each canvas unit becomes 2·orthographicSize/Screen.height world units, so the canvas's
        // pixel height spans the camera's full vertical view. For example, size 5 on a 750-pixel
        // screen gives 10/750 ≈ 0.0133.
        rt.localScale = Vector3.one * (2 * Camera.main.orthographicSize / Screen.height);
        // Pointer events need an EventSystem, and Events() later finds this one to check whether a
        // game has disabled it.
        Scene.Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
        return rt;
    }

    /// <summary>panel/ItemView/box1/ScrollRect, its content grid and "ItemPrefab" template; returns the content.</summary>
    static RectTransform Tray(Transform panel, out RectTransform template)
    {
        // Both games look for the tray under this nesting. The 1000×200 scroll area sits 260 units
        // below the panel's centre.
        var sr = Scene.UI("ScrollRect", Scene.UI("box1", Scene.UI("ItemView", panel)), 1000, 200);
        sr.anchoredPosition = new Vector2(0, -260);
        // A width of 640 fits four 150-unit cells plus three 10-unit gaps (4·150 + 3·10 = 640), so
        // all four digestion foods lie on one row.
        var content = Scene.UI("Content", sr, 640, 150);
        var grid = content.gameObject.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(150, 150); grid.spacing = new Vector2(10, 0);
        sr.gameObject.AddComponent<ScrollRect>().content = content;
        // The template is a child of the ScrollRect, not of the content, so content.childCount
        // counts only the items built from it (the digestion test expects 4).
        template = Scene.UI("ItemPrefab", sr, 150, 150);
        return content;
    }

    static RectTransform DragIcon(string name, Transform parent)
    {
        // The Image makes the icon a UI raycast target for the drag.
        var icon = Scene.UI(name, parent, 120, 120);
        icon.gameObject.AddComponent<Image>();
        icon.gameObject.AddComponent<UGUIDragerCheck>();
        // With releaseAutoBack set, a drop that matches nothing brings the icon back. The drink
        // test checks this by comparing the icon with its starting position.
        icon.gameObject.AddComponent<UGUIDrag>().releaseAutoBack = true;
        return icon;
    }

    static Animator Arm(string name, Transform parent, params string[] clips)
    {
        var go = Scene.Go(name, parent);
        go.AddComponent<Bones2D.Armature>();
        var anim = go.AddComponent<Animator>();
        // The controller holds one state per clip name given, and Playing later checks layer 0
        // against these names.
        anim.runtimeAnimatorController = new RuntimeAnimatorController(System.Array.ConvertAll(clips, c => Scene.Clip(c)));
        anim.runtimeAnimatorController.defaultState = null;
        Scene.Go("slots", go.transform);
        go.AddComponent<AnimationEventUtil>();
        return anim;
    }

    static bool Playing(Animator a, string clip) { return a.GetCurrentAnimatorStateInfo(0).IsName(clip); }
    /// <summary>
    /// Matches any AudioSource in the scene by clip name, so a sound counts as played even after it
    /// has stopped, as long as its source still exists.
    /// </summary>
    static bool Played(string sound) { return System.Array.Exists(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == sound); }
    static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
    static Vector3 ScreenOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    /// <summary>
    /// Transform.Find returns null for a missing path, so a wrong path throws here instead of
    /// failing an assertion.
    /// </summary>
    static bool On(Transform t, string path) { return t.Find(path).gameObject.activeSelf; }
    static int StarsOn(GameObject[] stats) { return System.Array.FindAll(stats, s => s.activeSelf).Length; }
    static UnityEngine.EventSystems.EventSystem Events() { return Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>(); }

    /// <summary>Mouse held at from, moved to `to` a step a frame, held, released.</summary>
    static void MouseDrag(Vector3 from, Vector3 to, float step = 0.3f)
    {
        // The drag is cut into steps of at most step units. A distance of 1 with step 0.3 gives n
        // = ceil(3.33) = 4 moves of 0.25 each.
        int n = Mathf.CeilToInt(Vector3.Distance(from, to) / step);
        // The press gets a frame of its own before any move, so it registers at the start point.
        Host.SetMouse(ScreenOf(from), true); Host.Step(1);
        // At i = n the lerp reaches exactly `to`, so the final position has no rounding drift.
        for (int i = 1; i <= n; i++) { Host.SetMouse(ScreenOf(Vector3.Lerp(from, to, i / (float)n)), true); Host.Step(1); }
        // Ten held frames at the target let the followed object arrive before the release is seen.
        Host.Step(10); Host.SetMouse(ScreenOf(to), false); Host.Step(1);
    }

    /// <summary>
    /// Both ends are shifted by the same Grab offset, so the sprite is pressed off-centre but still
    /// moves by exactly to − position.
    /// </summary>
    static void DragSprite(Transform t, Vector3 to) { MouseDrag(t.position + Grab, to + Grab); }
    /// <summary>
    /// At 0.35 on each axis the press lies inside the 1-unit Tool boxes, whose half-side is 0.5.
    /// </summary>
    static readonly Vector3 Grab = new Vector3(0.35f, 0.35f, 0);

    /// <summary>Drags a UI icon to a world point in five moves, holds, releases.</summary>
    static void DragTo(Transform icon, Vector3 world)
    {
        // The start comes from the icon's UI screen point, and the end from the world point seen
        // through the main camera.
        Vector2 from = Host.UIScreenPoint(icon.gameObject), to = ScreenOf(world);
        Host.PointerDown(icon.gameObject, from);
        // Five moves, each one frame apart, cover a fifth of the way per move.
        for (int i = 1; i <= 5; i++) { Host.Step(1); Host.PointerMove(Vector2.Lerp(from, to, i / 5f)); }
        // The release goes to whatever UI object lies under the drop point, after two settling
        // frames.
        Host.Step(2); Host.PointerUp(Host.UIObjectAt(to), to); Host.Step(1);
    }

    // ---- blood ----

    class Blood { public BloodCirculation.MiniGame mg; public BloodOxygen oxygen; public Electrocardiograph ecg; public ElectrocardiogramPuzzle puzzle; public Transform bar; }

    static Transform Organ(string name, Transform parent, Vector3 inPos, Vector3 outPos)
    {
        // Each organ has an inactive "pop" marker that Picked uses to find the chosen organ. It
        // also has a 0.4 "in" box that drops land on and a bare "out" point.
        var organ = Scene.Go(name, parent).transform;
        Scene.Go("pop", organ).SetActive(false);
        Box("in", organ, inPos, 0.4f);
        Scene.Go("out", organ, outPos);
        return organ;
    }

    static Transform BloodDrop(string name, Transform parent, Vector3 pos)
    {
        // A followable drop with its own sprite, an "O2" child sprite, and a trigger child
        // carrying TriggerEvent.
        var b = Scene.Add<SpriteFollow>(name, parent, pos).transform;
        b.gameObject.AddComponent<SpriteRenderer>(); Scene.Add<SpriteRenderer>("O2", b);
        Box("trigger", b, Vector3.zero, 0.4f, true).gameObject.AddComponent<TriggerEvent>();
        return b;
    }

    static Transform Tool(string name, Transform parent, Vector3 pos)
    {
        // A 1-unit draggable box that tweens back to its start when the drop does not match. Its
        // small trigger child registers overlaps with targets.
        var t = Box(name, parent, pos, 1f);
        var drag = t.gameObject.AddComponent<SpriteDrag>();
        drag.releaseAutoBack = true; drag.backEffect = SpriteDrag.DragBackEffect.TweenPosition;
        Box("trigger", t, Vector3.zero, 0.4f, true).gameObject.AddComponent<TriggerEvent>();
        return t;
    }

    /// <summary>The blood MiniGame panel: BloodOxygen and ECG, both off.</summary>
    static Blood BuildBlood()
    {
        // Layer indices follow this list: 8 Artery, 9 PulmonaryArtery and 10 Vein. Indices 3, 6
        // and 7 stay unnamed.
        Host.SetLayers("Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Artery", "PulmonaryArtery", "Vein");
        var b = new Blood { bar = Scene.Go("StatsBar").transform };
        var root = Scene.Go("MiniGame").transform;
        // Two stars, one for each step of either blood half.
        Stats(b.bar, 2);
        var oxy = Scene.Go("BloodOxygen", root);
        // Kept off. With seeds 3 and 2 the game turns the oxygen half on, and with seed 4 the ECG
        // half, as the tests check.
        oxy.SetActive(false);
        var o = b.oxygen = oxy.AddComponent<BloodOxygen>();
        o.statBar = b.bar;
        o.bloodVessel = Scene.Go("BloodVessel", oxy.transform).transform;
        // The 9×9 artery spans −4.5 to 4.5 on each axis. That takes in the origin where the red
        // drop starts and the "in" points of the liver, brain, kidney and lung.
        Box("red1", o.bloodVessel, Vector3.zero, 9f).gameObject.layer = 8;
        // It spans 5.5–8.5 by 2.5–5.5 and so covers the heart's out point (7,4). After passing the
        // heart, the test expects the drop at sorting order 6 and its O2 at 7.
        var red2 = Box("red2", o.bloodVessel, V(7, 4), 3f);
        red2.gameObject.layer = 8; red2.GetComponent<SpriteRenderer>().sortingOrder = 5;
        // The vein spans 4.5–9.5 by −2.5–2.5. It meets the heart's 0.4 in box (2.4–2.8) only near
        // y 2.45, the point the follow test drags to.
        Box("blue", o.bloodVessel, V(7, 0), 5f).gameObject.layer = 10;
        o.organs = new[] {
            Organ("liver", oxy.transform, V(4, 0), V(4, 2.5f)),
            Organ("brain", oxy.transform, V(-4, 0), V(-4, 2.5f)),
            Organ("kidney", oxy.transform, V(0, 3), V(1, 3)) };
        o.lung = Organ("lung", oxy.transform, V(0, -3), V(0, -4));
        o.heart = Organ("heart", oxy.transform, V(7, 2.6f), V(7, 4));
        // Unlike the other out points, the heart's out gets a 0.4 collider.
        o.heart.Find("out").gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        o.redBlood = BloodDrop("redBlood", oxy.transform, Vector3.zero);
        // The purple drop waits in the scene unseen (scale 0), off the vessels: BloodOxygen hooks its trigger at Start.
        o.purpleBlood = BloodDrop("purpleBlood", oxy.transform, V(-8, -4));
        // Scale zero hides the purple drop without deactivating it.
        o.purpleBlood.localScale = Vector3.zero;
        var ecgT = Scene.Go("ECG", root).transform;
        ecgT.gameObject.SetActive(false);
        var el = Scene.Go("Electrocardiograph", ecgT).transform;
        b.ecg = el.gameObject.AddComponent<Electrocardiograph>();
        b.ecg.statsBar = b.bar; b.ecg.stethoscopeTool = new Transform[3];
        b.ecg.stethoscope = Scene.Go("stethoscope", el).transform;
        for (int i = 1; i <= 3; i++)
        {
            // Snap targets at x = 0, 1, 2, y = 3. A tool dropped on the right circle is expected
            // to end up on the target with its name.
            Scene.Go("stethoscope" + i, b.ecg.stethoscope, V(-1 + i, 3));
            // Circle i sits at (−9+3i, 0) and its tool below it at (−9+3i, −3.5). Circle1 and tool
            // 1 are at x = −6, the home position the wrong-drop check expects.
            Box("trigger", Scene.Go("circle" + i, el, V(-9 + 3 * i, 0)).transform, Vector3.zero, 0.6f, true);
            b.ecg.stethoscopeTool[i - 1] = Tool("stethoscope" + i, el, V(-9 + 3 * i, -3.5f));
        }
        var pz = Scene.Go("ElectrocardiogramPuzzle", ecgT);
        // Off until the ECG step ends. The test sees it turn on about 5 s later.
        pz.SetActive(false);
        b.puzzle = pz.AddComponent<ElectrocardiogramPuzzle>();
        b.puzzle.line = Scene.Go("line", pz.transform, V(0, 2)).transform; b.puzzle.lineTool = new Transform[2];
        for (int i = 1; i <= 2; i++)
        {
            // line1 sits at local (−2,0) and line2 at (1,0) under the line at (0,2). Each line's
            // tool waits 3 units below it at y = −3.
            var line = Scene.Add<SpriteRenderer>("line" + i, b.puzzle.line, V(-5 + 3 * i, 0)).transform;
            Scene.Go("mask", line).SetActive(false);
            Box("trigger", line, Vector3.zero, 0.6f, true).gameObject.SetActive(false);
            b.puzzle.lineTool[i - 1] = Tool("line" + i, pz.transform, V(-5 + 3 * i, -3));
        }
        // Added last, to an active root, so every field and child it reaches already exists.
        b.mg = root.gameObject.AddComponent<BloodCirculation.MiniGame>();
        return b;
    }

    /// <summary>
    /// The gap is the line whose renderer is off. If line1 is drawn, the gap is line2, and
    /// otherwise it is line1.
    /// </summary>
    static int Gap(Blood b) { return b.puzzle.line.Find("line1").GetComponent<SpriteRenderer>().enabled ? 2 : 1; }
    /// <summary>
    /// Returns the first organ showing its pop marker, or null while none is picked.
    /// </summary>
    static Transform Picked(Transform[] organs) { return System.Array.Find(organs, o => o.Find("pop").gameObject.activeSelf); }

    [Fact]
    public void BloodOxygenRedBloodToTheOrganThenPurpleToTheLungLevelsUp()
    {
        var game = Scene.Stage();
        Random.InitState(3);   // the oxygen half of the pick, then the last organ
        var b = BuildBlood();
        // Two frames let the components' Start methods run.
        Host.Step(2);
        Assert.False(b.ecg.transform.parent.gameObject.activeSelf);
        Assert.Null(Picked(b.oxygen.organs));
        // An organ is picked only after a one-second wait, and with seed 3 it is the kidney.
        Host.StepSeconds(1f);
        var organ = Picked(b.oxygen.organs);
        Assert.Equal("kidney", organ.name);
        // The path from the origin to the kidney's in at (0,3) stays inside the red1 artery.
        MouseDrag(Vector3.zero, organ.Find("in").position);
        Host.StepSeconds(1.6f);
        Assert.False(b.oxygen.redBlood.gameObject.activeSelf);
        Assert.True(On(b.bar, "Stat1"));
        Assert.True(On(b.oxygen.lung, "pop"));
        var purple = b.oxygen.purpleBlood;
        // The purple drop reappears at the chosen organ's out point, ready for the lung.
        Assert.Equal(organ.Find("out").position, purple.position);
        MouseDrag(purple.position, b.oxygen.lung.Find("in").position);
        // The level does not rise at the drop itself, only after the following delay.
        Assert.Equal(0, game.levelUps);
        Host.StepSeconds(1.6f);
        Assert.True(On(b.bar, "Stat2"));
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void RedBloodFollowsOnlyCloseOverAllowedVesselsAndTheHeartSwitchesMaskAndOrder()
    {
        Scene.Stage();
        Random.InitState(2);
        var b = BuildBlood();
        Host.Step(2);
        var red = b.oxygen.redBlood;
        red.position = V(6, -1.5f);   // on the blue vein
        MouseDrag(V(7, -1.5f), V(7.5f, -1.5f));   // pressed a unit away: it stays
        Assert.Equal(V(6, -1.5f), red.position);
        MouseDrag(red.position, V(7, 2.45f));   // along the vein into the heart's in
        // After the heart's in, the drop may follow PulmonaryArtery and Artery: (1<<9)|(1<<8) =
        // 768.
        Assert.Equal((1 << 9) | (1 << 8), (int)red.GetComponent<SpriteFollow>().dragRayCastMask);
        var p = red.position;
        MouseDrag(p, p + Vector3.down);   // the vein no longer carries it
        Assert.Equal(p, red.position);
        MouseDrag(p, V(7, 4));   // up the artery to the heart's out
        // After the heart's out, only Artery remains: 1<<8 = 256.
        Assert.Equal(1 << 8, (int)red.GetComponent<SpriteFollow>().dragRayCastMask);
        Assert.Equal(6, red.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(7, red.Find("O2").GetComponent<SpriteRenderer>().sortingOrder);
        // an assigned ray camera a unit right of the main one: the pointer is read through it alone
        red.GetComponent<SpriteFollow>().rayCastCamera = Scene.Go("Ray", null, new Vector3(1, 0, -10)).AddComponent<Camera>();
        p = red.position;
        // Through the ray camera, set one unit right, the main camera's screen point for p − right
        // reads as p, so the press lands on the drop. The end (6,3.5) likewise reads as (7,3.5),
        // where the drop is expected.
        MouseDrag(p - Vector3.right, V(6, 3.5f));
        Assert.True(Vector3.Distance(V(7, 3.5f), red.position) < 1e-3f);
        Scene.NoErrors();
    }

    [Fact]
    public void EcgStethoscopePartsThenTheMatchingLineToolLevelsUp()
    {
        var game = Scene.Stage();
        Random.InitState(4);   // the ECG half of the pick
        var b = BuildBlood();
        Host.Step(2);
        Assert.False(b.oxygen.gameObject.activeSelf);
        var tools = b.ecg.stethoscopeTool;
        DragSprite(tools[0], b.ecg.transform.Find("circle2").position);   // the wrong circle: back it goes
        Host.StepSeconds(0.6f);
        // A wrong drop plays "wrongpuzzle2" and the tool tweens back to (−6,−3.5).
        Assert.True(Played("wrongpuzzle2"));
        Assert.Equal(V(-6, -3.5f), tools[0].position);
        for (int i = 0; i < 3; i++)
        {
            DragSprite(tools[i], b.ecg.transform.Find("circle" + (i + 1)).position);
            Host.StepSeconds(0.6f);
            // A right drop snaps the tool onto the stethoscope target with its name.
            Assert.Equal(b.ecg.stethoscope.Find(tools[i].name).position, tools[i].position);
        }
        Host.StepSeconds(0.6f);
        Assert.True(On(b.bar, "Stat1"));
        // Finishing the ECG half spawns an "InLevel(Clone)" under the game root.
        Assert.NotNull(b.mg.transform.Find("InLevel(Clone)"));
        Assert.False(b.puzzle.gameObject.activeSelf);
        Host.StepSeconds(5.1f);
        Assert.True(b.puzzle.gameObject.activeSelf);
        // One frame after activation lets the puzzle choose its gap before Gap reads it.
        Host.Step(1);
        int gap = Gap(b);
        var slot = b.puzzle.line.Find("line" + gap);
        Assert.True(On(slot, "mask"));
        // The tool for the gap has index gap−1, the one whose name matches the line.
        DragSprite(b.puzzle.lineTool[gap - 1], slot.position);
        Host.StepSeconds(0.5f);
        Assert.True(slot.GetComponent<SpriteRenderer>().enabled);
        Assert.False(On(slot, "mask"));
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void EcgPuzzleGapTakesOnlyTheToolOfItsName()
    {
        var game = Scene.Stage();
        Random.InitState(4);
        var b = BuildBlood();
        // Turned on by hand, so this test skips the stethoscope step.
        b.puzzle.gameObject.SetActive(true);
        Host.Step(2);
        int gap = Gap(b);
        var slot = b.puzzle.line.Find("line" + gap);
        // The other tool has index 2−gap. Gap 1 gives index 1 (line2's tool), and gap 2 gives
        // index 0. Its number is 3−gap.
        var wrong = b.puzzle.lineTool[2 - gap];
        var home = wrong.position;
        Host.SetMouse(ScreenOf(home + Grab), true);
        Host.Step(2);   // dragging shows the line itself, the drop its tool icon again
        Assert.Equal("electrocardiogram_" + (3 - gap), wrong.GetComponent<SpriteRenderer>().sprite.name);
        DragSprite(wrong, slot.position);
        // The sprite has switched back to the Tool_ icon once the drop ends.
        Assert.Equal("Tool_electrocardiogram_" + (3 - gap), wrong.GetComponent<SpriteRenderer>().sprite.name);
        Host.StepSeconds(0.6f);
        Assert.Equal(home, wrong.position);
        Assert.True(On(slot, "mask"));
        Assert.Equal(0, game.levelUps);
        Scene.NoErrors();
    }

    // ---- digestion ----

    class Digest { public Digestion.MiniGame mg; public Digestion.MiniGameUI ui; public Animator arm, front; public Transform mouth, door; public RectTransform content; }

    static Transform FoodStage(string name, Transform parent, Digestion.MiniGame mg, int stage)
    {
        var organ = Scene.Go(name, parent).transform;
        // Each stage's food piece is a FoodPath wired to the game and to this stage's number, and
        // it is left inactive.
        var path = Scene.Add<FoodPath>("food", organ);
        path.gameObject.AddComponent<SpriteRenderer>();
        path.game = mg; path.stage = stage;
        path.gameObject.SetActive(false);
        return organ;
    }

    static Digest BuildDigestion()
    {
        var d = new Digest();
        // The UI panel hangs under the camera canvas, which also adds the EventSystem.
        var panel = Scene.UI("MiniGame", CameraCanvas(), 1334, 750);
        RectTransform template;
        d.content = Tray(panel, out template);
        // The draggable icon goes inside the template, so each tray item is expected to carry one.
        DragIcon("Icon", template);
        Scene.Go("pop", Scene.UI("PopFood", panel).transform);
        var go = Scene.Go("MiniGame", Scene.Add<Native2DLayerScaler>("Game2D").transform);
        // AddComponent on an inactive object does not run Awake, so the game waits until every
        // field is wired and the object is turned on at the end.
        go.SetActive(false);
        var mg = d.mg = go.AddComponent<Digestion.MiniGame>();
        d.arm = Arm("Armature", go.transform, "common_boy", "drink_boy", "eat_boy", "hiccup_eat_boy", "happy_boy", "awkward_boy", "naturescall1_boy");
        // The front armature holds only the toilet clip and stays off until the door is tapped.
        d.front = Arm("ArmatureFront", go.transform, "naturescall2_boy");
        d.front.gameObject.SetActive(false);
        mg.armatureFront = d.front.GetComponent<Bones2D.Armature>();
        d.mouth = Box("mouth", Scene.Go("boy", go.transform).transform, V(0, 2), 1f);
        var drink = Scene.Go("drinkPrefab", go.transform, V(1, 2));
        // The glass's SpriteMask is what the drink test reads, through its first mask material's
        // _Rect vector.
        Scene.Add<SpriteRenderer>("soda", Scene.Go("glasses", drink.transform).transform).gameObject.AddComponent<SpriteMask>();
        drink.SetActive(false);
        mg.esophagus = FoodStage("esophagus", go.transform, mg, 0);
        mg.stomach = Scene.Go("stomach", go.transform).transform;
        // Three inactive stomach sprites. The first is expected to turn on after the drink.
        for (int i = 1; i <= 3; i++) Scene.Add<SpriteRenderer>("soda2_esophagus" + i, mg.stomach).gameObject.SetActive(false);
        mg.smallIntestine = FoodStage("smallIntestine", go.transform, mg, 1);
        mg.bigIntestine = FoodStage("bigIntestine", go.transform, mg, 2);
        d.door = mg.wcDoor = Box("wcDoor", go.transform, V(5, 0), 2f);
        var st = d.door.gameObject.AddComponent<SpriteTouch>();
        // The door's collider and touch start disabled, so it cannot be tapped before the foods
        // are eaten.
        d.door.GetComponent<BoxCollider2D>().enabled = st.enabled = false;
        // A door click is forwarded to the game with the SpriteTouch that raised it.
        st.onClick.AddListener(() => mg.OnSpriteTouchClick(st));
        d.ui = panel.gameObject.AddComponent<Digestion.MiniGameUI>();
        // Four stars, one for each food.
        d.ui.stats = Stats(panel, 4); d.ui.miniGame = mg;
        d.ui.popFood = panel.Find("PopFood/pop").gameObject;
        mg.gameUI = d.ui;
        go.SetActive(true);
        return d;
    }

    /// <summary>
    /// Items are named by their index in Foods and hold a child named after the food, so "apple" is
    /// found at "1/apple".
    /// </summary>
    static Transform Food(Digest d, string name) { return d.content.Find(System.Array.IndexOf(Foods, name) + "/" + name); }
    static readonly string[] Foods = { "soda", "apple", "beans", "yoghourt" };

    /// <summary>
    /// Counts only direct children, so nested pieces are not included.
    /// </summary>
    static int Count(Transform parent, string name) { int n = 0; foreach (Transform t in parent) if (t.name == name) n++; return n; }

    [Fact]
    public void DigestionAllFourFoodsEatenLevelsUp()
    {
        var game = Scene.Stage();
        var d = BuildDigestion();
        Host.Step(2);
        Assert.Equal(4, d.content.childCount);
        foreach (var f in Foods) Assert.NotNull(Food(d, f));
        DragTo(Food(d, "soda"), d.mouth.position);
        Assert.True(d.ui.stats[0].activeSelf);
        Assert.True(Playing(d.arm, "drink_boy"));
        Host.StepSeconds(3.3f);
        // 3.3 s after the drop, four soda pieces are moving in the esophagus.
        Assert.Equal(4, Count(d.mg.esophagus, "soda"));
        Host.StepSeconds(3.1f);
        Assert.True(Playing(d.arm, "hiccup_eat_boy"));
        Assert.True(On(d.mg.stomach, "soda2_esophagus1"));
        Host.StepSeconds(1.1f);
        // Eating must be false before the next food is accepted.
        Assert.False(d.mg.Eating);
        string[] foods = { "apple", "beans", "yoghourt" }, ends = { "happy_boy", "awkward_boy", "naturescall1_boy" };
        for (int i = 0; i < 3; i++)
        {
            DragTo(Food(d, foods[i]), d.mouth.position);
            Assert.True(d.ui.stats[i + 1].activeSelf);
            Assert.True(Playing(d.arm, "eat_boy"));
            Host.StepSeconds(6.1f);
            // Each solid food ends as a single piece in the big intestine after about 6 s.
            Assert.Equal(1, Count(d.mg.bigIntestine, foods[i]));
            Assert.Equal(0, d.mouth.childCount);   // the chewed copy is gone
            Assert.True(Playing(d.arm, ends[i]));
            // Only the second food, beans, plays "fart".
            Assert.Equal(i == 1, Played("fart"));
            Host.StepSeconds(1.1f);
        }
        Assert.Equal(0, game.levelUps);
        // Tapping the door after all four foods plays the front armature, and the level rises 1.1
        // s later.
        Scene.Tap(d.door);
        Assert.True(Playing(d.front, "naturescall2_boy"));
        Assert.True(Played("toilet"));
        Host.StepSeconds(1.1f);
        Assert.False(d.front.gameObject.activeSelf);
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void DigestionDrinkDrainsInFortyStepsAndOnlyUpwardDropsOfNewFoodsCount()
    {
        Scene.Stage();
        var d = BuildDigestion();
        Host.Step(2);
        var soda = Food(d, "soda");
        var home = soda.position;
        DragTo(soda, V(6, -1.2f));   // under 30 degrees: the tray keeps it
        Assert.Equal(0, StarsOn(d.ui.stats));
        Assert.Equal(home, soda.position);
        DragTo(soda, d.mouth.position);
        // The first material of the drink clone's glass mask. Its _Rect.w tracks how much of the
        // drink is left.
        var mask = d.mg.transform.Find("drinkPrefab(Clone)/glasses/soda").GetComponent<SpriteMask>().maskMaterials[0];
        DragTo(Food(d, "apple"), d.mouth.position);   // while drinking: ignored
        Assert.Equal(1, StarsOn(d.ui.stats));
        Host.Step(21);   // 30 frames since the drop: 20 steps of 0.05
        Assert.Equal(0f, mask.GetVector("_Rect").w, 3);
        // Thirty more frames take w from 0 to −1, 40 steps of 0.05 in all, and then the drink
        // clone turns off.
        Host.Step(30);
        Assert.Equal(-1f, mask.GetVector("_Rect").w, 3);
        Assert.False(d.mg.transform.Find("drinkPrefab(Clone)").gameObject.activeSelf);
        Host.StepSeconds(6f);
        Assert.False(d.mg.Eating);
        DragTo(soda, d.mouth.position);   // the same food again: no new star
        Assert.Equal(1, StarsOn(d.ui.stats));
        // With one of four stars the game is not over.
        Assert.False(d.ui.GameEnd());
        Scene.NoErrors();
    }

    // ---- breathing ----

    class Breath { public RespiratorySystem.MiniGame mg; public RespiratorySystem.MiniGameUI ui; public Animator arm; public Transform mouth, cake, bubble, balloon; }

    /// <summary>A tray item with its hidden world-sized "target" sprite and the target's disabled trigger.</summary>
    static Transform BlowItem(string name, Transform content, bool circle)
    {
        // The tray icon carries a "target" sprite that is shown in the world once the item is
        // used.
        var item = DragIcon(name, content);
        var target = Scene.Add<SpriteRenderer>("target", item).transform;
        // Dividing by the icon's world scale gives the target a world scale of 1 despite the
        // shrunken canvas. A lossy scale of 0.0133 gives a local scale of about 75.
        target.localScale = Vector3.one / item.lossyScale.x;
        var trig = Scene.Go("trigger", target);
        // The bubble gets a circle trigger and the other items get a box trigger.
        Collider2D col = circle ? (Collider2D)trig.AddComponent<CircleCollider2D>() : trig.AddComponent<BoxCollider2D>();
        col.isTrigger = true;
        col.enabled = false;
        target.gameObject.SetActive(false);
        return item;
    }

    static Breath BuildBreathing()
    {
        var b = new Breath();
        var panel = Scene.UI("MiniGame", CameraCanvas(), 1334, 750);
        RectTransform template;
        var content = Tray(panel, out template);
        b.cake = BlowItem("cake", content, false);
        var candle = Scene.Go("candle", b.cake.Find("target")).transform;
        // Sets candle2 to candle4 hold 2 to 4 flames each, all inactive, so lighting one set makes
        // 2 to 4 particle systems play.
        for (int n = 2; n <= 4; n++)
        {
            var set = Scene.Go("candle" + n, candle).transform;
            for (int k = 0; k < n; k++) Scene.Add<Particle2DSystem>("FireParticle2D", Scene.Add<SpriteRenderer>("c" + k, set).transform).gameObject.SetActive(false);
            set.gameObject.SetActive(false);
        }
        b.bubble = BlowItem("bubble", content, true);
        b.balloon = BlowItem("balloon", content, false);
        b.ui = panel.gameObject.AddComponent<RespiratorySystem.MiniGameUI>();
        b.ui.stats = Stats(panel, 3);
        var go = Scene.Go("MiniGame");
        go.SetActive(false);
        b.arm = Arm("Armature", go.transform, "common_boy", "blow_boy");
        b.mouth = Box("mouth", go.transform, V(0, 2), 1f);
        // TriggerEvent on the mouth reports overlaps with item triggers.
        b.mouth.gameObject.AddComponent<TriggerEvent>();
        // Both prefabs wait at (4,1). Their clones appear next to them under spawn, where the
        // tests look for them.
        var spawn = Scene.Go("spawn", go.transform, V(4, 1)).transform;
        var bubble = Box("bubblePrefab", spawn, Vector3.zero, 1f);
        bubble.gameObject.AddComponent<SpriteTouch>();
        var balloon = Scene.Add<SpriteRenderer>("balloonPrefab", spawn).transform;
        balloon.gameObject.AddComponent<Balloon>().mouth = b.mouth;
        foreach (var t in new[] { bubble, balloon })
        {
            // Gravity is off so spawned clones do not fall, and scale zero keeps them unseen until
            // they are grown.
            t.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
            t.localScale = Vector3.zero;
            t.gameObject.SetActive(false);
        }
        // The UI and the game are wired to each other before the game object turns on.
        b.ui.miniGame = b.mg = go.AddComponent<RespiratorySystem.MiniGame>();
        b.mg.mouth = b.mouth; b.mg.bubblePrefab = bubble; b.mg.balloonPrefab = balloon;
        go.SetActive(true);
        return b;
    }

    [Fact]
    public void BreathingCakeBubbleAndBalloonLevelUp()
    {
        var game = Scene.Stage();
        var b = BuildBreathing();
        Host.Step(2);
        var slot = b.cake.localPosition;
        DragTo(b.cake, b.mouth.position);
        Assert.True(Played("blow"));
        Assert.True(Playing(b.arm, "blow_boy"));
        Assert.True(b.ui.stats[0].activeSelf);
        var lit = System.Array.FindAll(b.cake.GetComponentsInChildren<Particle2DSystem>(), p => p.isPlaying);
        Assert.InRange(lit.Length, 2, 4);   // one random set: candle2 .. candle4
        Host.StepSeconds(0.6f);
        // By 0.6 s every lit flame has stopped and been turned off.
        Assert.All(lit, p => Assert.False(p.isPlaying || p.gameObject.activeSelf));
        Host.StepSeconds(2.5f);
        // The cake's target has faded to alpha 0, and the icon is back at its slot.
        Assert.Equal(0f, b.cake.Find("target").GetComponent<SpriteRenderer>().color.a, 3);
        Assert.Equal(slot, b.cake.localPosition);
        DragTo(b.bubble, b.mouth.position);
        Assert.True(b.ui.stats[1].activeSelf);
        var bubble = b.mg.bubblePrefab.parent.Find("bubblePrefab(Clone)");
        var st = bubble.GetComponent<SpriteTouch>();
        st.onClick.AddListener(() => b.mg.OnSingleTouch(st));   // the clone's touch, wired as the prefab's is
        Host.StepSeconds(1.2f);
        Scene.Tap(bubble);
        // A tap switches the bubble to its "bubble2" sprite and removes its Rigidbody2D.
        Assert.Equal("bubble2", bubble.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Null(bubble.GetComponent<Rigidbody2D>());
        Host.StepSeconds(0.6f);
        // Unity's overloaded equality treats a destroyed object as null.
        Assert.True(bubble == null);
        DragTo(b.balloon, b.mouth.position);
        Assert.True(b.ui.stats[2].activeSelf);
        var balloon = b.mg.bubblePrefab.parent.Find("balloonPrefab(Clone)");
        Host.StepSeconds(2.1f);
        // The balloon is released 2.1 s after the drop.
        Assert.True(balloon.GetComponent<Balloon>().free);
        Host.StepSeconds(2f);
        // free, it drifts off its spawn point while it shrinks away
        Assert.NotEqual(b.mg.bubblePrefab.position, balloon.position);
        Assert.InRange(balloon.localScale.x, 0.01f, 0.99f);
        Assert.Equal(0, game.levelUps);
        Host.StepSeconds(1.1f);
        Assert.True(balloon == null);
        // When the last step ends, the EventSystem is disabled and the level rises.
        Assert.False(Events().enabled);
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void BreathingOverlappingStepsLevelUpOnceAfterTheLast()
    {
        var game = Scene.Stage();
        var b = BuildBreathing();
        Host.Step(2);
        DragTo(b.balloon, b.mouth.position);
        // hovers while an item plays count nothing
        b.ui.OnDragItemMatch(b.mouth.gameObject, b.cake.gameObject, "mouth");
        b.ui.OnDragItemMatch(b.mouth.gameObject, b.bubble.gameObject, "mouth");
        // Only the balloon has earned a star so far.
        Assert.Equal(1, StarsOn(b.ui.stats));
        DragTo(b.cake, b.mouth.position);
        DragTo(b.bubble, b.mouth.position);
        Host.StepSeconds(3f);   // the bubble's and the cake's sequences are over, the balloon's is not
        Assert.Equal(0, game.levelUps);
        Host.StepSeconds(2.5f);
        // The level rises once, after the balloon's sequence ends.
        Assert.Equal(1, game.levelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void BreathingRepeatedItemAddsNoStep()
    {
        var game = Scene.Stage();
        var b = BuildBreathing();
        Host.Step(2);
        DragTo(b.cake, b.mouth.position);
        Host.StepSeconds(3.2f);
        DragTo(b.cake, b.mouth.position);
        Host.StepSeconds(3.2f);
        DragTo(b.bubble, b.mouth.position);
        Host.StepSeconds(1f);
        // A second cake drop adds no star, so two items leave the EventSystem on and the level
        // unchanged.
        Assert.Equal(2, StarsOn(b.ui.stats));
        Assert.True(Events().enabled);
        Assert.Equal(0, game.levelUps);
        Scene.NoErrors();
    }
}
}
