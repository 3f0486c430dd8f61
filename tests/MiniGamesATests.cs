// Issue 6 jobs 1-3: the body parts, muscles and skeleton mini games, and the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Bones2D;
using Xunit;

/// <summary>
/// Each fact builds its own scene through the static builders below, then advances frames and time
/// through Host and checks the objects it reads back. Most facts finish with Scene.NoErrors.
/// </summary>
public class MiniGamesATests
{
    /// <summary>
    /// xUnit creates a new instance for every fact, so this Reset runs before each one and no
    /// objects carry over between facts.
    /// </summary>
    public MiniGamesATests() { Scene.Reset(); }

    /// <summary>
    /// Every builder calls this first. The facts later look for copies named "InLevel(Clone)" and
    /// "LevelupStar(Clone)".
    /// </summary>
    static void Game() { Scene.Stage("InLevel", "LevelupStar"); }

    /// <summary>
    /// Reads the counter on the GameProbe of the object named "Game". It is only valid after
    /// Game(): otherwise Find returns null and the GetComponent call throws.
    /// </summary>
    static int LevelUps => GameObject.Find("Game").GetComponent<GameProbe>().levelUps;
    /// <summary>
    /// Looks for the "(Clone)" suffix Unity gives instantiated copies, so it finds a spawned copy
    /// and not the staged object itself.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name + "(Clone)") != null;
    /// <summary>
    /// Uses activeSelf rather than activeInHierarchy, so a child counts as on even while its parent
    /// is inactive.
    /// </summary>
    static bool On(Component c) => c.gameObject.activeSelf;
    /// <summary>
    /// Mouse input is sent in screen pixels, so world points are converted through the main camera.
    /// </summary>
    static Vector3 Scr(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    // Press at the first point, hold a frame, move along the points a frame each, release.
    static void Drag(params Vector3[] path)
    {
        // The first point is sent twice: once for the press frame and again as the loop's first
        // move. A path of n points therefore takes n + 2 frames, and an eleven-point Line takes
        // 13.
        Host.SetMouse(Scr(path[0]), true);
        Host.Step(1);
        foreach (var p in path) { Host.SetMouse(Scr(p), true); Host.Step(1); }
        // The release is sent at the last point, so a drop lands exactly where the final move
        // ended.
        Host.SetMouse(Scr(path.Last()), false);
        Host.Step(1);
    }

    // Points from a to b in ten steps, then `hold` frames at b.
    static Vector3[] Line(Vector3 a, Vector3 b, int hold = 0) =>
        Enumerable.Range(0, 11 + hold).Select(i => Vector3.Lerp(a, b, i / 10f)).ToArray();

    /// <summary>
    /// Adds a square BoxCollider2D of side `size`, so touches and drags can hit the sprite. Handles
    /// use 0.6, and everything else keeps 1.
    /// </summary>
    static GameObject Spr(string name, Transform parent, Vector3 pos, float size = 1f)
    {
        var go = Scene.Add<SpriteRenderer>(name, parent, pos).gameObject;
        go.AddComponent<BoxCollider2D>().size = Vector2.one * size;
        return go;
    }

    // job 1: body parts

    static readonly string[] Parts = { "chest", "ear", "eyebrows", "eyes", "foot", "hair", "hand", "head", "knee",
        "lower_arm", "mouth", "shank", "thigh", "tummy", "upper_arm", "waist" };

    /// <summary>
    /// Lays out the sixteen parts with their colliders off, and builds a Screen Space - Camera
    /// canvas whose strip of draggable icons sits below them. It returns the MiniGameUI added to
    /// the "MiniGame" panel.
    /// </summary>
    static BodyDepartment.MiniGameUI BuildBodyParts(out Transform body)
    {
        Game();
        var game = GameObject.Find("Game").transform;
        Scene.Add<SpriteRenderer>("bg");
        // Two objects are named "body": one under "Splicing" and one under "MiniGame". Only the
        // second is handed back through `body`.
        Scene.Go("body", Scene.Go("Splicing", game).transform);
        body = Scene.Go("body", Scene.Go("MiniGame", game).transform).transform;
        // Places the parts on a 4 by 4 grid two units apart, with x and y each in -3, -1, 1, 3.
        // For example, index 9 (lower_arm) gets x = -3 + 2*1 = -1 and y = -3 + 2*2 = 1.
        for (int i = 0; i < Parts.Length; i++)
            Spr(Parts[i], body, new Vector3(-3 + 2 * (i % 4), -3 + 2 * (i / 4))).GetComponent<BoxCollider2D>().enabled = false;
        // a Screen Space - Camera canvas: UI and sprites share world units
        var canvas = Scene.UI("Canvas", null, 1334, 750);
        var c = canvas.gameObject.AddComponent<Canvas>();
        c.renderMode = RenderMode.ScreenSpaceCamera;
        c.worldCamera = Camera.main;
        // A scale of 1/75 makes the 1334 by 750 canvas about 17.8 by 10 world units. A 150-pixel
        // grid cell is then 2 units, the same spacing as the part grid.
        canvas.localScale = Vector3.one / 75f;
        Scene.Add<EventSystem>("EventSystem");
        var panel = Scene.UI("MiniGame", Scene.UI("UI", canvas));
        // The panel stays inactive while its children are built, and is switched on only after
        // MiniGameUI is added. Unity defers the component's Awake until activation, so it sees the
        // whole hierarchy.
        panel.gameObject.SetActive(false);
        var scroll = Scene.UI("ScrollRect", Scene.UI("box1", Scene.UI("SplicingItemView", panel)), 1334, 150);
        // Puts the scrolling strip 300 pixels (4 world units) below the canvas centre, under the
        // part grid.
        scroll.anchoredPosition = new Vector2(0, -300);
        var sr = scroll.gameObject.AddComponent<ScrollRect>();
        sr.vertical = false;
        sr.content = Scene.UI("Content", scroll);
        sr.content.gameObject.AddComponent<GridLayoutGroup>().cellSize = Vector2.one * 150;
        // The icon template, with UGUIDragerCheck and UGUIDrag, sits beside "Content" under the
        // scroll object rather than inside it.
        var icon = Scene.UI("Icon", Scene.UI("ItemPrefab", scroll)).gameObject;
        icon.AddComponent<Image>();
        icon.AddComponent<UGUIDragerCheck>();
        icon.AddComponent<UGUIDrag>();
        var stats = Scene.UI("StatsBar", panel);
        // Stat1 to Stat3 start inactive. The three-match fact expects Stat n to have scale one
        // after the n-th match.
        for (int i = 1; i <= 3; i++) Scene.UI("Stat" + i, stats).gameObject.SetActive(false);
        var ui = panel.gameObject.AddComponent<BodyDepartment.MiniGameUI>();
        panel.gameObject.SetActive(true);
        return ui;
    }

    // The part hidden now: sprite off, collider on, no placed copy over it yet.
    static Transform HiddenPart(Transform body) =>
        body.Cast<Transform>().FirstOrDefault(t => !t.GetComponent<SpriteRenderer>().enabled
            && t.GetComponent<BoxCollider2D>().enabled && body.Find(t.name + "(Clone)") == null);

    /// <summary>
    /// Picks the draggable icon whose object name equals `name`, and drags it from its own screen
    /// point to the target's screen position. Host.DragUI receives 5 as its last argument. The icon
    /// is returned so callers can check where it ended.
    /// </summary>
    static GameObject DropIcon(Component ui, string name, Transform target)
    {
        var icon = ui.GetComponentsInChildren<UGUIDrag>().First(d => d.name == name).gameObject;
        Host.DragUI(icon, Host.UIScreenPoint(icon), Scr(target.position), 5);
        return icon;
    }

    /// <summary>
    /// Three rounds, each about 3.9 s: 1.2 s for the placed copy, 0.6 s more for the stat, and 2.1
    /// s before the next part is read.
    /// </summary>
    [Fact]
    public void BodyPartsThreeMatchesLevelUp()
    {
        var ui = BuildBodyParts(out var body);
        // A few frames let the UI set itself up and hide a part before HiddenPart is first called.
        Host.Step(3);
        for (int n = 1; n <= 3; n++)
        {
            var hidden = HiddenPart(body);
            DropIcon(ui, hidden.name, hidden);
            Host.StepSeconds(1.2f);
            Assert.Equal(hidden.position, body.Find(hidden.name + "(Clone)").position);
            // After n matches, 16 - n draggables remain, so one icon goes away per match.
            Assert.Equal(16 - n, ui.GetComponentsInChildren<UGUIDrag>().Length);
            Host.StepSeconds(0.6f);
            Assert.Equal(Vector3.one, ui.transform.Find("StatsBar/Stat" + n).localScale);
            Assert.Equal(n == 3 ? 1 : 0, LevelUps);
            // One particle system per round for the first two rounds, and two on the third. The
            // level-up counter moves only on the third.
            Assert.Equal(n == 3 ? 2 : n, Object.FindObjectsOfType<Particle2DSystem>().Length);
            // In the first two rounds, no part counts as hidden at this point. On the third round
            // the check is skipped by passing null.
            Assert.Null(n < 3 ? HiddenPart(body) : null);
            Host.StepSeconds(2.1f);
        }
        Assert.Equal(1, LevelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void BodyPartsIgnoreAnIconOfAnotherName()
    {
        Random.InitState(10);   // hides the last part
        var ui = BuildBodyParts(out var body);
        Host.Step(3);
        var hidden = HiddenPart(body);
        Assert.Equal("waist", hidden.name);
        // Drops the "chest" icon onto the hidden waist. A wrong name must place nothing, and the
        // icon must stay active back at local zero. No stat may light, and the same part must stay
        // hidden.
        var icon = DropIcon(ui, "chest", hidden);
        Host.StepSeconds(1.2f);
        Assert.Null(body.Find(hidden.name + "(Clone)"));
        Assert.True(icon.activeSelf);
        Assert.Equal(Vector3.zero, icon.transform.localPosition);
        Assert.False(On(ui.transform.Find("StatsBar/Stat1")));
        Assert.Same(hidden, HiddenPart(body));
        Scene.NoErrors();
    }

    // job 2: muscles

    // An "Armature" as the prefabs hold it (its Animator has no default state).
    static Armature Arm(Transform parent, params AnimationClip[] clips)
    {
        var go = Scene.Go("Armature", parent);
        // The controller gets the given clips and no default state, so nothing plays until a
        // switch starts a clip.
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(clips) { defaultState = null };
        // A Slot on "slots/white" under the armature, beside an AnimationEventUtil.
        Scene.Go("white", Scene.Go("slots", go.transform).transform).AddComponent<Slot>();
        go.AddComponent<AnimationEventUtil>();
        return go.AddComponent<Armature>();
    }

    /// <summary>
    /// A quartic curve from (0,-2) up to (0,2), bulging right to x 1.5 at mid height.
    /// </summary>
    static readonly Vector3[] Bezier = { new Vector3(0, -2), new Vector3(1, -1), new Vector3(1.5f, 0), new Vector3(1, 1), new Vector3(0, 2) };
    /// <summary>
    /// The first four points lie on a circle of radius 1.5 at -90°, 0°, 90° and 180°. The fifth
    /// repeats the fourth.
    /// </summary>
    static readonly Vector3[] Wheel = { new Vector3(0, -1.5f), new Vector3(1.5f, 0), new Vector3(0, 1.5f), new Vector3(-1.5f, 0), new Vector3(-1.5f, 0) };

    // A "line" with control points p0..p4, from p0 to p4 (the wheel: to p3, 90° clockwise of p0).
    static T Curve<T>(Transform parent) where T : CurveLine
    {
        var go = Scene.Go("line", parent);
        bool bike = typeof(T) == typeof(BikeLine);
        var pts = (bike ? Wheel : Bezier).Select((p, i) => Scene.Go("p" + i, go.transform, p).transform).ToList();
        // The object is deactivated before AddComponent, so T's Awake and OnEnable only run once
        // startT, endT and the point list are set.
        go.SetActive(false);
        var line = go.AddComponent<T>();
        line.startT = pts[0]; line.endT = pts[bike ? 3 : 4];
        // The point list goes in by reflection through the public field as named. GetField(string)
        // finds public fields only, so a missing field gives null and SetValue throws.
        typeof(T).GetField("gameOjbet_tran").SetValue(line, pts);
        go.SetActive(true);
        return line;
    }

    /// <summary>
    /// Builds three stages under an inactive root: Dumbbell at (-3,0), Weightlifting at (-3,1) and
    /// Bike at (3,0). Each stage has its curve and a handle at the curve start that drags along it.
    /// The root is activated only after Muscle.MiniGame is added.
    /// </summary>
    static Muscle.MiniGame BuildMuscles()
    {
        Game();
        var root = Scene.Go("MiniGame");
        root.SetActive(false);
        foreach (var n in new[] { "Dumbbell", "Weightlifting", "Bike" })
        {
            var stage = Scene.Go(n, root.transform, new Vector3(n == "Bike" ? 3 : -3, n == "Weightlifting" ? 1 : 0)).transform;
            CurveLine line = n == "Dumbbell" ? Curve<DumbbellLine>(stage) : n == "Bike" ? Curve<BikeLine>(stage) : (CurveLine)Curve<WeightingLine>(stage);
            // The 0.6 handle gets SpriteDragInPolygon bound to the stage's curve.
            var drag = Spr("handle", stage, line.startT.position, 0.6f).AddComponent<SpriteDragInPolygon>();
            drag.curveLine = line;
            if (n == "Weightlifting")
            {
                // Weightlifting has no armature. Its switch drives a barbell placed at local
                // (0,3).
                var ws = Scene.Add<WeightliftingSwitch>("switch", stage);
                ws.curveline = line; ws.spriteDrag = drag;
                ws.weightlifting = Scene.Go("barbell", stage, new Vector3(0, 3)).transform;
                continue;
            }
            // Dumbbell and Bike each get an armature with a looping one-second "newAnimation" and
            // a switch that holds the line, the drag and the armature.
            var arm = Arm(stage, Scene.Clip("newAnimation", 1f, true));
            if (n == "Bike") { var s = Scene.Add<BikeSwitch>("switch", stage); s.curveline = line; s.spriteDrag = drag; s.armature = arm; }
            else { var s = Scene.Add<DumbbellSwitch>("switch", stage); s.curveline = line; s.spriteDrag = drag; s.armature = arm; }
        }
        var mg = root.AddComponent<Muscle.MiniGame>();
        root.SetActive(true);
        return mg;
    }

    // Points round a centre at radius 1.5, from degree a0 to a1 (counter-clockwise when a1 > a0).
    static Vector3[] Arc(Vector3 c, float a0, float a1, int steps = 18) =>
        Enumerable.Range(0, steps + 1).Select(i => c + Quaternion.Euler(0, 0, a0 + (a1 - a0) * i / steps) * Vector3.right * 1.5f).ToArray();

    /// <summary>
    /// Runs the three stages in order: dumbbell, then weightlifting, then bike. The level-up is
    /// expected only at the end.
    /// </summary>
    [Fact]
    public void MusclesDumbbellWeightliftingBikeLevelUp()
    {
        var mg = BuildMuscles();
        Host.Step(2);
        Transform db = mg.transform.Find("Dumbbell"), wl = mg.transform.Find("Weightlifting"), bike = mg.transform.Find("Bike");
        var dbAnim = db.Find("Armature").GetComponent<Animator>();
        Drag(Line(db.Find("handle").position, db.Find("line/p4").position));
        Assert.True(dbAnim.GetCurrentAnimatorStateInfo(0).IsName("newAnimation"));
        Assert.Equal(db.Find("line/p4").position, db.Find("handle").position);
        // The clip runs for between 2.05 and 3.05 s after the drop, and then its speed is set to
        // 0.
        Host.StepSeconds(2.05f);
        Assert.Equal(1f, dbAnim.speed);
        Host.StepSeconds(1f);
        Assert.Equal(0f, dbAnim.speed);
        Assert.True(Shown("InLevel"));
        // Weightlifting takes over between 7.85 s (2.05 + 1 + 4.8) and 8.15 s after the drop.
        Host.StepSeconds(4.8f);
        Assert.False(On(wl));
        Host.StepSeconds(0.3f);
        Assert.True(On(wl) && !On(db));

        Host.Step(2);
        var barbell = wl.Find("barbell");
        Drag(Line(wl.Find("handle").position, wl.Find("line/p4").position));
        Host.StepSeconds(0.9f);
        // The barbell is down within 0.9 s of the drop, and back at local y 3 (to two decimals) by
        // 4.55 s.
        Assert.True(barbell.localPosition.y < 0.1f);
        Host.StepSeconds(3.65f);
        Assert.Equal(3f, barbell.localPosition.y, 2);
        Host.StepSeconds(5f);
        Assert.True(On(bike) && !On(wl));

        Host.Step(2);
        var pedal = bike.Find("handle");
        // Starts at the pedal, then sweeps 270° counter-clockwise round the line origin from -90°
        // to 180°, which is from p0 to p3. After that the pedal's drag must be off.
        Drag(new[] { pedal.position }.Concat(Arc(bike.Find("line").position, -90, 180)).ToArray());
        Assert.False(pedal.GetComponent<SpriteDragInPolygon>().enabled);
        var bAnim = bike.Find("Armature").GetComponent<Animator>();
        Assert.True(bAnim.GetCurrentAnimatorStateInfo(0).IsName("newAnimation"));
        Host.StepSeconds(2.9f);
        // The level-up lands between 2.9 and 3.1 s after the pedal is released, with the bike clip
        // stopped.
        Assert.Equal(0, LevelUps);
        Host.StepSeconds(0.2f);
        Assert.Equal(1, LevelUps);
        Assert.Equal(0f, bAnim.speed);
        Scene.NoErrors();
    }

    [Fact]
    public void CurveLinesFollowTheirCurvesAndEndNearTheEnd()
    {
        Scene.Camera();
        foreach (var line in new CurveLine[] { Curve<DumbbellLine>(null), Curve<WeightingLine>(null) })
        {
            // t: the height between start (y -2) and end (y 2), clamped; the quartic Bezier of p0..p4
            Assert.Equal(Bezier[0], line.GetCoord(new Vector3(5, -2)));
            // y 0 gives t = (0 - (-2)) / 4 = 0.5, and the input x is ignored. The middle is (P0 +
            // 4P1 + 6P2 + 4P3 + P4) / 16: x = (0 + 4 + 9 + 4 + 0) / 16 = 17/16 and y = (-2 - 4 + 0
            // + 4 + 2) / 16 = 0.
            Vector3 mid = line.GetCoord(new Vector3(-4, 0));
            Assert.Equal(17f / 16f, mid.x, 4);
            Assert.Equal(0f, mid.y, 4);
            // y 9 lies past the end, so t clamps to 1 and gives p4.
            Assert.Equal(Bezier[4], line.GetCoord(new Vector3(0, 9)));
            // Points 0.15 either side of the end at y 2 count as the end. A point 0.25 short does
            // not.
            Assert.True(line.curveEnd(new Vector3(0, 1.85f)) && line.curveEnd(new Vector3(0, 2.15f)));
            Assert.False(line.curveEnd(new Vector3(0, 1.75f)));
        }
        var bike = Curve<BikeLine>(null);
        Host.Step(1);
        // Eighteen points in 15° steps, so arc[9] is at 45°, which is 135° into the sweep.
        var arc = Arc(Vector3.zero, -90, 180);
        // a turn back (clockwise) keeps the last direction
        Assert.Equal(Wheel[0], bike.GetCoord(Arc(Vector3.zero, -90, -120, 1)[1]));
        // The points are fed in order. A later step back from arc[9] to arc[8] returns the same
        // point, so progress does not go back.
        for (int i = 1; i <= 9; i++) bike.GetCoord(arc[i]);
        // 135° of the 270° sweep: t = 0.5, the Bezier's middle (P0 + 4P1 + 6P2 + 4P3 + P4) / 16
        Vector3 half = bike.GetCoord(arc[9]);
        // With the wheel points: x = (0 + 4*1.5 + 0 + 4*(-1.5) - 1.5) / 16 = -1.5/16 and y = (-1.5
        // + 0 + 6*1.5 + 0 + 0) / 16 = 7.5/16.
        Assert.Equal(-1.5f / 16f, half.x, 4);
        Assert.Equal(7.5f / 16f, half.y, 4);
        Assert.Equal(half, bike.GetCoord(arc[8]));
        for (int i = 10; i <= 17; i++) bike.GetCoord(arc[i]);
        // 174° is 6° short of the 270° sweep and is not the end, while 176° (4° short) is.
        // curveEnd gets the same argument both times, so only the last GetCoord changes its
        // answer.
        bike.GetCoord(Arc(Vector3.zero, 0, 174, 1)[1]);
        Assert.False(bike.curveEnd(Vector3.zero));
        bike.GetCoord(Arc(Vector3.zero, 0, 176, 1)[1]);
        Assert.True(bike.curveEnd(Vector3.zero));
        // an end 90° counter-clockwise of the start: a 90° sweep, half done at 45°
        var quarter = Curve<BikeLine>(null);
        // p1 sits at 0°, which is 90° counter-clockwise of p0, so the sweep shrinks to 90° while
        // the control points stay the same.
        quarter.endT = quarter.transform.Find("p1");
        Host.Step(1);
        Assert.Equal(half, quarter.GetCoord(Arc(Vector3.zero, -90, -45, 1)[1]));
        // -10° is 10° short of the end and -4° is 4° short: only the second counts as the end.
        quarter.GetCoord(Arc(Vector3.zero, -90, -10, 1)[1]);
        Assert.False(quarter.curveEnd(Vector3.zero));
        quarter.GetCoord(Arc(Vector3.zero, -90, -4, 1)[1]);
        Assert.True(quarter.curveEnd(Vector3.zero));
        Scene.NoErrors();
    }

    // job 3: skeleton

    static SpriteTouch Touch(GameObject go, System.Action<SpriteTouch> handler, bool on = true)
    {
        // Routes the touch's onClick to the handler, passing the touch itself. `on` lets a builder
        // create touches that stay off until the game turns them on.
        var st = go.AddComponent<SpriteTouch>();
        st.onClick.AddListener(() => handler(st));
        st.enabled = on;
        return st;
    }

    // A dragged sprite: a kinematic body (its colliders move together) and SpriteDrag.
    static SpriteDrag Dragger(GameObject go, bool on = true)
    {
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var d = go.AddComponent<SpriteDrag>();
        d.enabled = on;
        return d;
    }

    // A child "hit": a trigger collider with its TriggerEvent.
    static void Hit(Transform parent)
    {
        var c = Scene.Add<BoxCollider2D>("hit", parent);
        c.size = Vector2.one * 0.6f; c.isTrigger = true;
        c.gameObject.AddComponent<TriggerEvent>();
    }

    // A strip (inactive) with its mask, line, and handle (child 1) to drag from "start" to "end".
    static GameObject Strip(string name, string handle, Transform parent, float x)
    {
        var strip = Scene.Add<SpriteRenderer>(name, parent, new Vector3(x, 0)).gameObject;
        strip.SetActive(false);
        // The mask starts at y 1 with height 0, so it shows nothing. Unroll expects height -2,
        // which reaches down to the "end" marker at y -1.
        strip.AddComponent<SpriteMask2>().maskSize = new Rect(-1, 1, 2, 0);
        Scene.Go("line", strip.transform);
        // Children in order are line (0), handle (1), start and end. The handle and start both sit
        // at local (0,2).
        var h = Spr(handle, strip.transform, new Vector3(0, 2), 0.6f).AddComponent<SpriteDragLine>();
        h.startT = Scene.Go("start", strip.transform, new Vector3(0, 2)).transform;
        h.endT = Scene.Go("end", strip.transform, new Vector3(0, -1)).transform;
        return strip;
    }

    static Transform Bar(string name, Transform parent, float y = 0) => Scene.Go(name, parent, new Vector3(0, y)).transform;

    // The scissors (drag off), the clock and the cutting line.
    static GameObject Cutting(Transform bar, Transform parent, out GameObject clock, out GameObject clockHand, out GameObject line)
    {
        // Scissors at (2,-4) with their drag off, a trigger "hit" and an inactive "stat". The
        // clock at (3,3) and the cutting line at (3,1) start inactive. Only the scissors are
        // returned; the clock, hand and line come back through the out parameters.
        var s = Spr("scissors", bar, new Vector3(2, -4));
        Dragger(s, false);
        Hit(s.transform);
        Scene.Go("stat", s.transform).SetActive(false);
        clock = Scene.Go("clock", parent, new Vector3(3, 3));
        clockHand = Scene.Go("clockHand", clock.transform);
        line = Spr("cuttingLine", parent, new Vector3(3, 1));
        clock.SetActive(false); line.SetActive(false);
        return s;
    }

    /// <summary>
    /// Builds the boy with skin and skeleton, the x-ray, and the two treatments "hand" and "leg".
    /// Both treatments start inactive, and the root is activated after all fields are set.
    /// </summary>
    static Skeleton.MiniGame BuildSkeleton()
    {
        Game();
        var root = Scene.Go("MiniGame");
        root.SetActive(false);
        // The "happy_boy" clip is what HappyEnd expects the armature to be playing at the finish.
        Arm(root.transform, Scene.Clip("happy_boy"));
        var skin = Bar("skin", Bar("boy", root.transform));
        var bones = Bar("skeleton", root.transform.Find("boy"));
        var mg = root.AddComponent<Skeleton.MiniGame>();
        // Each side gets an inactive "_hurt" marker under skin and an inactive "_fracture" under
        // skeleton. The fracture's collider and touch start off, and its touch calls
        // mg.OnSingleClick. A child "crack" carries the "SkeletonFracture" tag.
        foreach (var side in new[] { "lefthand", "righthand", "leftleg", "rightleg" })
        {
            Scene.Go(side + "_hurt", skin).SetActive(false);
            var f = Spr(side + "_fracture", bones, new Vector3(-5, 2.5f));
            f.GetComponent<BoxCollider2D>().enabled = false;
            Touch(f, mg.OnSingleClick, false);
            Scene.Go("crack", f.transform).AddComponent<BoxCollider2D>().gameObject.tag = "SkeletonFracture";
            f.SetActive(false);
        }
        // The x-ray sits at z -1 with a trigger collider, a drag and a TriggerEvent. Its "rayLine"
        // child starts off.
        var xray = Spr("xray", root.transform, new Vector3(-5, -3, -1));
        xray.GetComponent<BoxCollider2D>().isTrigger = true;
        mg.xray = Dragger(xray);
        mg.triggerEvent = xray.AddComponent<TriggerEvent>();
        mg.rayLine = Scene.Go("rayLine", xray.transform);
        mg.rayLine.SetActive(false);
        mg.skeleton = bones.gameObject;

        var hand = Bar("hand", root.transform);
        hand.gameObject.SetActive(false);
        var hh = hand.gameObject.AddComponent<HandHurt>();
        var bar = Bar("toolbar", hand);
        // The bandage toolbar waits six units below the hand's toolbar.
        var bbar = Bar("bandageToolbar", hand, -6);
        hh.toolbar = bar.gameObject; hh.bandageToolbar = bbar.gameObject;
        Touch(hh.gauzeTool = Spr("gauze_circle", bar, new Vector3(-2, -4)), hh.OnSingleTouch);
        hh.bandageTool = Spr("bandage_circle_green", bar, new Vector3(0, -4));
        // The bandage tool's touch starts off and is kept as bandageSelect. The tap on it in the
        // hand fact only counts once that touch has been enabled.
        hh.bandageSelect = Touch(hh.bandageTool, hh.OnSingleTouch, false);
        hh.cutTools = Cutting(bar, hand, out hh.clock, out hh.clockHand, out hh.cuttingLine);
        Touch(Spr("orangeBandage", bbar, new Vector3(-3, -4)), hh.OnSingleTouch);
        // Two strips for each layer, at x -1 and x 1.
        hh.gauze = new[] { Strip("gauze1", "gauze", hand, -1), Strip("gauze2", "gauze", hand, 1) };
        hh.bandage = new[] { Strip("bandage1", "bandage", hand, -1), Strip("bandage2", "bandage", hand, 1) };

        var leg = Bar("leg", root.transform);
        leg.gameObject.SetActive(false);
        var puzzle = Bar("legpuzzle", leg).gameObject.AddComponent<LegPuzzle>();
        Transform slots = Bar("slots", puzzle.transform), tray = Bar("bones", puzzle.transform);
        // tibia's slot is at (1,0) and femur's at (1,2), each with a 0.4 "hit" box. The tray bones
        // start at (-2,-4) and (0,-4) and snap back on release unless placed.
        puzzle.bone = new[] { "tibia", "femur" }.Select((b, i) =>
        {
            Scene.Add<BoxCollider2D>("hit", Scene.Go(b, slots, new Vector3(1, 2 * i)).transform).size = Vector2.one * 0.4f;
            var bone = Spr(b, tray, new Vector3(-2 + 2 * i, -4));
            Dragger(bone).releaseAutoBack = true;
            Hit(bone.transform);
            return bone;
        }).ToArray();
        var plaster = Bar("legplaster", leg);
        plaster.gameObject.SetActive(false);
        var ll = plaster.gameObject.AddComponent<LegLaster>();
        // The plaster renderer starts hidden, over a 1 by 2 "area" collider at (1,1).
        ll.gypsum = Scene.Add<SpriteRenderer>("gypsum", plaster, new Vector3(1, 1)).transform;
        ll.gypsum.GetComponent<SpriteRenderer>().enabled = false;
        Scene.Add<BoxCollider2D>("area", ll.gypsum).size = new Vector2(1, 2);
        var lbar = Bar("toolbar", plaster);
        ll.toolbar = lbar.gameObject;
        ll.gypsumInToolbar = Spr("gypsum", lbar, new Vector3(-2, -4)).transform;
        Touch(ll.gypsumInToolbar.gameObject, ll.OnSingleTouch);
        ll.cutTools = Cutting(lbar, plaster, out ll.clock, out ll.clockHand, out var cl).transform;
        ll.cuttingLine = cl.transform;
        // the plaster toolbar waits off screen, active, until the gypsum tap slides it in
        var gbar = Bar("gypsumToolbar", plaster, -6);
        ll.gypsumToolbar = gbar.gameObject;
        ll.gypsumTool = new[] { Spr("green", gbar, new Vector3(-2, -4)).transform, Spr("orange", gbar, new Vector3(0, -4)).transform };
        // Both gypsum colours drag with auto-back and carry a trigger "hit".
        foreach (var g in ll.gypsumTool) { Dragger(g.gameObject).releaseAutoBack = true; Hit(g); }
        // Each tool gets an inactive "stat". The facts check it comes on once that tool's step is
        // done.
        foreach (var t in new[] { hh.gauzeTool.transform, hh.bandageTool.transform, ll.gypsumInToolbar })
            Scene.Go("stat", t).SetActive(false);
        root.SetActive(true);
        return mg;
    }

    /// <summary>
    /// Single throws unless exactly one fracture is active.
    /// </summary>
    static Transform Fracture(Skeleton.MiniGame mg) => mg.skeleton.transform.Cast<Transform>().Single(On);

    // Drags the x-ray onto the fracture shown and taps it.
    static void XRay(Skeleton.MiniGame mg)
    {
        var fracture = Fracture(mg);
        // Forty extra frames over the fracture let the trigger register before release. After
        // release, the skeleton must be on, the ray line off and the fracture's touch on.
        Drag(Line(mg.xray.transform.position, fracture.position, 40));
        Assert.True(mg.skeleton.activeSelf && !mg.rayLine.activeSelf);
        Assert.True(fracture.GetComponent<SpriteTouch>().enabled);
        Scene.Tap(fracture);
        // One frame after the tap, the x-ray's drag is off.
        Host.Step(1);
        Assert.False(mg.xray.enabled);
        Scene.Tap(fracture);   // still clickable: a second tap sets no second end handler
    }

    // Drags the handle to the end and lets go at once, the handle still trailing: the strip shows in full.
    static void Unroll(GameObject strip)
    {
        var h = strip.transform.GetChild(1);
        // Two hold frames at the end, then release.
        Drag(Line(h.position, strip.transform.Find("end").position, 2));
        Assert.Equal(-2f, strip.GetComponent<SpriteMask2>().maskSize.height, 3);
        Assert.False(On(h));
    }

    // Drags the scissors onto the cutting line and leaves them there for the stay steps.
    static void Cut(Transform scissors, Transform line, Transform treatment)
    {
        // The drag to the line takes 13 frames, then the scissors stay there for 110 more. By then
        // the line is gone, the scissors are back home and the "stat" is on. The treatment itself
        // goes off within about one more second.
        var home = scissors.position;
        Drag(Line(home, line.position));
        Host.Step(110);
        Assert.False(On(line));
        Assert.Equal(home, scissors.position);
        Assert.True(On(scissors.Find("stat")) && On(treatment));
        Host.StepSeconds(1.05f);
        Assert.False(On(treatment));
    }

    static void HappyEnd(Skeleton.MiniGame mg)
    {
        Assert.True(mg.transform.Find("Armature").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("happy_boy"));
        Assert.False(On(mg.transform.Find("boy")) || On(mg.xray));
        // Exactly one level-up star may exist. The counter moves only after about a second.
        Assert.Single(Object.FindObjectsOfType<Particle2DSystem>(), p => p.name == "LevelupStar(Clone)");
        Assert.Equal(0, LevelUps);
        Host.StepSeconds(1.05f);
        Assert.Equal(1, LevelUps);
    }

    /// <summary>
    /// The full hand path: x-ray, gauze, choose the orange bandage, bandage, wait out the clock,
    /// cut.
    /// </summary>
    [Fact]
    public void SkeletonHandIsBandagedAndCut()
    {
        var mg = BuildSkeleton();
        Host.Step(2);
        XRay(mg);
        var hh = mg.transform.Find("hand").GetComponent<HandHurt>();
        Assert.True(On(hh));
        Host.Step(1);
        Scene.Tap(hh.gauzeTool.transform);
        Unroll(hh.gauze[0]);
        Unroll(hh.gauze[1]);
        Assert.True(On(hh.gauzeTool.transform.Find("stat")));
        Scene.Tap(hh.bandageTool.transform);
        Host.StepSeconds(1.05f);
        Scene.Tap(hh.bandageToolbar.transform.Find("orangeBandage"));
        // Choosing orange swaps the first bandage strip's sprite.
        Assert.Equal("bandage_orange_1", hh.bandage[0].GetComponent<SpriteRenderer>().sprite.name);
        Host.StepSeconds(1.05f);
        // About a second after the choice, the hand toolbar is back at y 0.
        Assert.Equal(0f, hh.toolbar.transform.position.y, 3);
        Unroll(hh.bandage[0]);
        Unroll(hh.bandage[1]);
        // The clock appears once both bandages are on and is gone within 3.05 s.
        Assert.True(hh.clock.activeSelf);
        Host.StepSeconds(3.05f);
        Assert.False(hh.clock.activeSelf);
        Cut(hh.cutTools.transform, hh.cuttingLine.transform, hh.transform);
        HappyEnd(mg);
        Scene.NoErrors();
    }

    /// <summary>
    /// The start and end markers sit at the scene root, so they do not move with the dragged
    /// sprite.
    /// </summary>
    static SpriteDragLine LineDrag(GameObject go, Vector3 start, Vector3 end)
    {
        var sd = go.AddComponent<SpriteDragLine>();
        sd.startT = Scene.Go("start", null, start).transform;
        sd.endT = Scene.Go("end", null, end).transform;
        return sd;
    }

    [Fact]
    public void SpriteDragLineMovesItsTargetAlongTheLineAndBack()
    {
        Scene.Camera();
        // a handle dragging another sprite down a vertical line, both at depth -1
        var handle = Spr("handle", null, new Vector3(0, 2));
        var sd = LineDrag(handle, new Vector3(0, 2, -1), new Vector3(0, -1, -1));
        var target = Scene.Add<SpriteRenderer>("target", null, new Vector3(0, 2, -1));
        sd.dragTarget = target.transform;
        // Drags the target by its own origin, with sorting order 5 and scale change 0 while
        // dragging.
        sd.isDragOriginPoint = true;
        sd.dragChangeOrder = 5;
        sd.dragChangeScale = 0;
        Drag(Line(new Vector3(0, 2), new Vector3(0, -1), 20));
        Host.StepSeconds(0.3f);
        // After a long hold and 0.3 s, the line end is reached. The target keeps the markers'
        // depth -1 and its scale stays one.
        Assert.True(sd.LineEnd());
        Assert.Equal(-1f, target.transform.position.z, 3);
        Assert.Equal(Vector3.one, target.transform.localScale);
        sd.releaseAutoBack = true;
        Drag(Line(new Vector3(0, 2), new Vector3(0, 0)));
        // Once the auto-back drag is released, both sorting orders are 0 again.
        Assert.Equal(new[] { 0, 0 }, new[] { target.sortingOrder, handle.GetComponent<SpriteRenderer>().sortingOrder });

        // single-direction strips, horizontal and sloped, dragged on then back, fade out on release
        foreach (var endY in new[] { -3f, -1f })
        {
            var strip = Spr("strip", null, new Vector3(-2, -3));
            var s = LineDrag(strip, new Vector3(-2, -3), new Vector3(2, endY));
            s.singleDirection = s.releaseAutoBack = true;
            s.backEffect = SpriteDragLine.DragBackEffect.FadeOutDestroy;
            // Drags to x 1 and then back towards x -1. singleDirection keeps the strip at x 1, and
            // on release it fades, with alpha 0.3 to 0.7 at 0.25 s. It is destroyed by 0.55 s,
            // which Unity's overloaded == reports as null.
            Drag(Line(new Vector3(-2, -3), new Vector3(1, -3)).Concat(Line(new Vector3(1, -3), new Vector3(-1, -3), 20)).ToArray());
            Assert.Equal(1f, strip.transform.position.x, 2);
            Host.StepSeconds(0.25f);
            Assert.InRange(strip.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.7f);
            Host.StepSeconds(0.3f);
            Assert.True(strip == null);
        }
        Scene.NoErrors();
    }

    [Fact]
    public void SkeletonLegIsPuzzledAndPlastered()
    {
        // A stored 1 selects the leg treatment, as the hand-or-leg theory shows.
        PlayerPrefs.SetInt("HurtDepartmentKey", 1);
        var mg = BuildSkeleton();
        Host.Step(2);
        var leg = mg.transform.Find("leg");
        XRay(mg);
        Host.Step(1);
        foreach (var b in new[] { "tibia", "femur" })
        {
            var bone = leg.Find("legpuzzle/bones/" + b);
            var slot = leg.Find("legpuzzle/slots/" + b).position;
            // Five hold frames over each slot. The bone must end exactly on the slot's position.
            Drag(Line(bone.position, slot, 5));
            Assert.Equal(slot, bone.position);
        }
        Host.StepSeconds(0.7f);
        // An "InLevel" copy appears within 0.7 s of the second bone. The plaster replaces the
        // puzzle by 5.6 s.
        Assert.Single(Object.FindObjectsOfType<Particle2DSystem>(), p => p.name == "InLevel(Clone)");
        Host.StepSeconds(4.9f);
        Assert.True(On(leg.Find("legplaster")) && !On(leg.Find("legpuzzle")));
        Host.Step(1);
        var ll = leg.Find("legplaster").GetComponent<LegLaster>();
        Scene.Tap(ll.gypsumInToolbar);
        Host.StepSeconds(1.05f);
        // Tapping the gypsum slides its toolbar in. Dragging the green tool onto the plaster shows
        // "gypsum_green" and starts the clock, and the tool's "stat" lights within 4.05 s.
        Drag(Line(ll.gypsumTool[0].position, ll.gypsum.position, 2));
        Host.StepSeconds(0.55f);
        var plaster = ll.gypsum.GetComponent<SpriteRenderer>();
        Assert.True(plaster.enabled && plaster.sprite.name == "gypsum_green");
        Assert.True(ll.clock.activeSelf);
        Host.StepSeconds(4.05f);
        Assert.True(On(ll.gypsumInToolbar.Find("stat")));
        Cut(ll.cutTools, ll.cuttingLine, leg);
        HappyEnd(mg);
        Scene.NoErrors();
    }

    [Theory]
    [InlineData(0, Sex.eBoy, "hand", 1, "cry")]
    [InlineData(1, Sex.eGirl, "leg", 2, "girlcry")]
    public void SkeletonAlternatesHandAndLegAndCries(int stored, Sex sex, string depart, int saved, string cry)
    {
        // A stored 0 gives the hand and saves 1. A stored 1 gives the leg and saves 2. Each sex
        // has its own cry clip.
        PlayerPrefs.SetInt("HurtDepartmentKey", stored);
        GameData.instance.sex = sex;
        var mg = BuildSkeleton();
        Host.Step(1);
        Assert.Equal(saved, PlayerPrefs.GetInt("HurtDepartmentKey"));
        // Exactly one hurt marker is on, on the left or right side of the chosen part, and it
        // matches the single fracture shown.
        var hurt = mg.transform.Find("boy/skin").Cast<Transform>().Single(On).name;
        Assert.Matches("^(left|right)" + depart + "_hurt$", hurt);
        Assert.Equal(hurt.Replace("_hurt", "_fracture"), Fracture(mg).name);
        Assert.Contains(GameObject.Find("[AudioManager]").GetComponents<AudioSource>(), s => s.clip.name == cry);
        Scene.NoErrors();
    }

    [Theory]
    [InlineData("hand")]
    [InlineData("leg/legplaster")]
    public void ScissorsCutAfterAHundredStaySteps(string treatment)
    {
        var mg = BuildSkeleton();
        Host.Step(1);
        var t = mg.transform.Find(treatment);
        // For "hand" the parent is the already active root, and for the leg it is "leg". Both
        // levels must be on before the treatment can run.
        t.parent.gameObject.SetActive(true);
        t.gameObject.SetActive(true);
        Host.Step(1);
        var line = t.Find("cuttingLine");
        line.gameObject.SetActive(true);
        var scissors = t.Find("toolbar/scissors");
        // The scissors are placed straight onto the line with their drag enabled, with no mouse
        // input.
        scissors.position = line.position;
        scissors.GetComponent<SpriteDrag>().enabled = true;
        // After 60 frames on the line, two frames off reset the count. Back on the line, the cut
        // happens on the 101st frame and not the 100th.
        Host.Step(60);
        scissors.position = line.position + new Vector3(-3, 0);   // off the line: the cut so far is lost
        Host.Step(2);
        scissors.position = line.position;
        Host.Step(100);   // the enter, then 99 stays
        Assert.True(On(line));
        Host.Step(1);
        Assert.False(On(line));
        Scene.NoErrors();
    }

    [Fact]
    public void XRayLeavingTheFractureTurnsItsTouchOff()
    {
        var mg = BuildSkeleton();
        Host.Step(2);
        var touch = Fracture(mg).GetComponent<SpriteTouch>();
        // With the fracture under the x-ray, its touch is on. Dragging the x-ray away to (-2,-3)
        // turns the touch off again.
        Drag(Line(mg.xray.transform.position, touch.transform.position, 40));
        Assert.True(touch.enabled);
        Drag(Line(touch.transform.position, new Vector3(-2, -3), 40));
        Assert.False(touch.enabled);
        Scene.NoErrors();
    }
}
