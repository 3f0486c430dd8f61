/*
 * Builds small Unity scenes in code and drives the shared mini-games through them with simulated
 * drags, taps, clicks and time steps. The tests then assert on sprites, sounds, animator clips,
 * strip layout and the level-up count. Stage must run first in each test, because it creates the
 * "Game" root that BuildSplicing, BuildFood, BuildFindSame and BuildFlipCard look up by name,
 * along with the sparkle prefabs. Each builder assembles its hierarchy while the root is inactive,
 * adds the game component, then activates it. Helpers such as Heard, Clip, IconOf, Table and Pairs
 * read state back by searching the scene for objects by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The shared games of every body system (issue 5): splicing puzzle, feeding, find-the-same, flip-card.</summary>
public class SharedGamesTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the scene is reset before every test and no
    /// objects, prefabs or assets carry over between tests.
    /// </summary>
    public SharedGamesTests() { Scene.Reset(); }

    // ---- shared builders ----

    static GameProbe Stage()
    {
        Scene.Camera().orthographicSize = 3.75f;   // 750 px high screen: 100 px a world unit
        Scene.Add<SpriteRenderer>("bg");
        Scene.Add<EventSystem>("EventSystem");
        // Registers the three sparkle prefabs under Particals/star/Prefab. Each factory builds a
        // fresh ParticleSystem object, so every instantiation gets its own copy.
        foreach (var p in new[] { "Sparkleyellow", "SparkleyellowFullScreen", "Sparkleyellow1" })
            Host.Prefab("Particals/star/Prefab/" + p, () => Scene.Add<ParticleSystem>(p).gameObject);
        // The returned probe is the "Game" root, and tests read its levelUps count to see that a
        // game finished.
        return Scene.Add<GameProbe>("Game");
    }

    /// <summary>A Screen Space - Camera canvas ("Canvas/UI", "Canvas/Buttons"), scaled as Unity does for this camera.</summary>
    static RectTransform CanvasUI()
    {
        var rt = Scene.UI("Canvas", null, 1334, 750);
        var cv = rt.gameObject.AddComponent<Canvas>();
        cv.renderMode = RenderMode.ScreenSpaceCamera;
        cv.worldCamera = Camera.main;
        // The canvas is 1334 by 750 units, and at a scale of 0.01 it spans 13.34 by 7.5 world
        // units. That matches the height the 3.75 orthographic camera shows, so one canvas unit
        // equals one screen pixel.
        rt.localScale = new Vector3(0.01f, 0.01f, 1);
        Scene.UI("Buttons", rt);
        // "Buttons" is created as a sibling of "UI", and the returned "UI" node is the parent for
        // the game panels.
        return Scene.UI("UI", rt, 1334, 750);
    }

    /// <summary>One-second clips at the effect and voice paths: a test sees the one its step started.</summary>
    static void Clips(params string[] names)
    {
        foreach (var n in names)
        {
            // Each clip is registered twice: once under the effect folder and once under the voice
            // folder for the current language.
            Host.RegisterAsset("Sound/Effect/" + n, new AudioClip(n, 1));
            Host.RegisterAsset("Sound/Voice/" + Localization.Instance.GetVoiceFolder() + n, new AudioClip(n, 1));
        }
    }

    /// <summary>
    /// True while any AudioSource is playing a clip of that name. A check must therefore come
    /// before that clip's one second runs out.
    /// </summary>
    static bool Heard(string name) { return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == name && s.isPlaying); }

    /// <summary>
    /// Reads the enabled flag of the EventSystem that Stage created.
    /// </summary>
    static bool InputOn() { return GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled; }

    /// <summary>
    /// Projects a world position through the main camera, giving the pixel coordinates the
    /// simulated pointer uses.
    /// </summary>
    static Vector2 ScreenOf(Transform t) { return Camera.main.WorldToScreenPoint(t.position); }

    static Sprite Art(string path)
    {
        // Registers a new sprite under a resource path and returns it, so a test can check with
        // Assert.Same that the game loaded exactly that asset.
        var sp = new Sprite();
        Host.RegisterAsset(path, sp);
        return sp;
    }

    // ---- splicing puzzle ----

    /// <summary>An inactive panel with its strip: (name)ItemView/box1/ScrollRect (ScrollRect, Content with the grid,
    /// ItemPrefab/Icon with Image, UGUIDrag, UGUIDragerCheck).</summary>
    static RectTransform Panel(string name, Transform ui, out ScrollRect scroll)
    {
        var panel = Scene.UI(name, ui, 1334, 750);
        // Deactivated before anything is added, so a game component added later does not start
        // until the caller activates the panel.
        panel.gameObject.SetActive(false);
        // Nests name+ItemView, box1 and ScrollRect, each 1000 by 150. The strip is lowered 280
        // units from the centre of the 750-high panel.
        var sr = Scene.UI("ScrollRect", Scene.UI("box1", Scene.UI(name + "ItemView", panel, 1000, 150), 1000, 150), 1000, 150);
        sr.anchoredPosition = new Vector2(0, -280);
        scroll = sr.gameObject.AddComponent<ScrollRect>();
        scroll.vertical = false;
        // Content starts 0 wide, and the tests expect the game to size it to fit its slots.
        scroll.content = Scene.UI("Content", sr, 0, 150);
        // ItemPrefab sits under ScrollRect beside Content, not inside it, so it is never counted
        // as a slot.
        Scene.UI("ItemPrefab", sr, 150, 150);
        // Sets up one fixed row of 150 by 150 cells, 10 apart, with 20 of padding on each side.
        var grid = scroll.content.gameObject.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(150, 150);
        grid.spacing = new Vector2(10, 0);
        grid.padding = new RectOffset(20, 20, 0, 0);
        grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        grid.constraintCount = 1;
        // UGUIDrag on the icon supplies the dragOffset that DragIconTo reads.
        var icon = Scene.UI("Icon", scroll.transform.Find("ItemPrefab"), 100, 100).gameObject;
        icon.AddComponent<Image>();
        icon.AddComponent<UGUIDrag>();
        icon.AddComponent<UGUIDragerCheck>();
        return panel;
    }

    /// <summary>Canvas/UI/Splicing (SplicingUI and its strip) and Game/Splicing/body with a hidden part (sprite,
    /// collider) per name.</summary>
    static T BuildSplicing<T>(string[] parts, out Transform body) where T : SplicingUIBase
    {
        var ui = CanvasUI();
        // body is Game/Splicing/body, so Stage must have run first for GameObject.Find("Game") to
        // succeed.
        body = Scene.Add<SpriteRenderer>("body", Scene.Go("Splicing", GameObject.Find("Game").transform).transform).transform;
        for (int i = 0; i < parts.Length; i++)
        {
            // Parts are laid out four to a row, 2.5 units apart across and 1.5 down; for example,
            // i = 5 gives (-1.5, 0.5). Every target starts hidden and has a collider to drop onto.
            var part = Scene.Add<SpriteRenderer>(parts[i], body, new Vector3(-4 + 2.5f * (i % 4), 2 - 1.5f * (i / 4), 0));
            part.enabled = false;
            part.gameObject.AddComponent<BoxCollider2D>();
        }
        var panel = Panel("Splicing", ui, out ScrollRect scroll);
        // Added while the panel is inactive, then activated, so the game's start-up finds the body
        // parts and strip already built.
        var game = panel.gameObject.AddComponent<T>();
        panel.gameObject.SetActive(true);
        return game;
    }

    /// <summary>
    /// The strip's slot container; tests count its children as the slots left.
    /// </summary>
    static Transform Slots(SplicingUIBase ui) { return ui.transform.Find("SplicingItemView/box1/ScrollRect/Content"); }

    static Transform IconOf(SplicingUIBase ui, string part)
    {
        // Looks in every slot for a child named after the part and returns the first found.
        // Returns null once no slot holds that part.
        return Slots(ui).Cast<Transform>().Select(s => s.Find(part)).FirstOrDefault(t => t != null);
    }

    /// <summary>Drags a strip icon so the picture it carries (off the finger by dragOffset) lands on the target.</summary>
    static void DragIconTo(Transform icon, Transform target)
    {
        // The carried picture sits dragOffset away from the pointer, so the pointer is aimed at
        // the target minus that offset for the picture to land on it.
        var off = icon.GetComponent<UGUIDrag>().dragOffset;
        Host.DragUI(icon.gameObject, Host.UIScreenPoint(icon.gameObject), ScreenOf(target) - off, 5);
    }

    [Fact]
    public void SplicingPuzzle_PlacesEveryPartThenLevelsUp()
    {
        var probe = Stage();
        string[] parts = { "artery", "heart", "vein2" };
        Clips("rightpuzzle", "wrongpuzzle2", "artery", "heart", "vein2");
        Transform body;
        var ui = BuildSplicing<BloodCirculation.SplicingUI>(parts, out body);
        // One second lets the game fill the strip before the test inspects it.
        Host.StepSeconds(1);
        var content = (RectTransform)Slots(ui);
        // Slots are expected to be named by index, "0" to "2", in part order.
        Assert.Equal(new[] { "0", "1", "2" }, content.Cast<Transform>().Select(t => t.name));
        Assert.Equal("Tool_heart", IconOf(ui, "heart").GetComponent<Image>().sprite.name);
        // The expected width is 160 per slot (a 150 cell plus 10 spacing) plus 40 of padding, so 3
        // slots give 520.
        Assert.Equal(new Vector2(3 * 160 + 40, 150), content.sizeDelta);
        // A pivot on the left edge keeps the strip's left side fixed when its width changes.
        Assert.Equal(new Vector2(0, 0.5f), content.pivot);

        var heart = IconOf(ui, "heart");
        var home = heart.position;
        // Aiming the heart icon at the artery is a wrong drop. The test expects the error sound
        // and the icon back where it started.
        DragIconTo(heart, body.Find("artery"));
        Host.StepSeconds(1);
        Assert.True(Heard("wrongpuzzle2"));
        Assert.Equal(home, heart.position);

        for (int i = 0; i < 3; i++)
        {
            DragIconTo(IconOf(ui, parts[i]), body.Find(parts[i]));
            // Uses a single step rather than a second, so the one-second part and success clips
            // are still playing when Heard checks them.
            Host.Step(1);
            // Each correct drop removes its slot straight away, leaving 2, then 1, then 0.
            Assert.Equal(2 - i, content.childCount);
            Assert.True(Heard(parts[i]) && Heard("rightpuzzle"));
            Host.StepSeconds(1);
            // Two children start with the part name: the hidden target and the placed copy.
            Assert.Equal(2, body.Cast<Transform>().Count(t => t.name.StartsWith(parts[i])));
        }
        // After the last part, input is expected to be off and the full-screen sparkle spawned
        // under the panel. The level-up follows within three seconds.
        Assert.False(InputOn());
        Assert.NotNull(ui.transform.Find("SparkleyellowFullScreen(Clone)"));
        Host.StepSeconds(3);
        Assert.Equal(1, probe.levelUps);
        Scene.NoErrors();
    }

    [Fact]
    public void BodyDepartmentSplicing_DressesTheFigureBySexAndSkin()
    {
        Stage();
        // A girl with white skin selects the girl_whi folder in each of the three asset paths
        // below.
        GameData.instance.sex = Sex.eGirl;
        GameData.instance.skin = SkinColour.eWhite;
        var figure = Art("Level1/Image/Splicing/girl_whi/girl0");
        var hairPic = Art("Level1/Image/Splicing/girl_whi/hair1");
        var icon = Art("Level1/UI/Splicing/girl_whi/Tool_arm");
        Transform body;
        var ui = BuildSplicing<BodyDepartment.SplicingUI>(new[] { "chest", "ear", "eyebrows", "eyes", "foot", "hair", "hand",
            "head", "arm", "mouth", "leg", "abdomen", "nose" }, out body);
        // The two hair children are added after the build but before the first step, so they
        // already exist when the game dresses the figure.
        Scene.Add<SpriteRenderer>("hair1", body.Find("hair"));
        Scene.Add<SpriteRenderer>("hair2", body.Find("hair"));
        Host.StepSeconds(1);
        Assert.Same(figure, body.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(hairPic, body.Find("hair/hair1").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new Vector3(0.130f, 0.395f, 0), body.Find("hair/hair1").localPosition);
        Assert.Equal(new Vector3(-0.005f, -0.206f, 0), body.Find("hair/hair2").localPosition);
        Assert.Same(icon, IconOf(ui, "arm").GetComponent<Image>().sprite);
        DragIconTo(IconOf(ui, "arm"), body.Find("arm"));
        Host.StepSeconds(1);
        Assert.Null(IconOf(ui, "arm"));
        // 13 parts minus the placed arm leaves 12 slots.
        Assert.Equal(12, Slots(ui).childCount);
        Scene.NoErrors();
    }

    [Fact]
    public void DigestionSplicing_ThePlacedGallbladderShowsItsHead()
    {
        Stage();
        Transform body;
        var ui = BuildSplicing<Digestion.SplicingUI>(new[] { "esophagus", "gallbladder", "liver" }, out body);
        // The head child starts hidden, and the test expects the placed gallbladder copy to show
        // it.
        Scene.Add<SpriteRenderer>("head", body.Find("gallbladder")).enabled = false;
        Host.StepSeconds(1);
        DragIconTo(IconOf(ui, "gallbladder"), body.Find("gallbladder"));
        Host.StepSeconds(1);
        // The placed copy is expected to be appended after the original parts, which makes it the
        // body's last child.
        var placed = body.Cast<Transform>().Last();
        Assert.StartsWith("gallbladder", placed.name);
        Assert.True(placed.GetComponent<SpriteRenderer>().enabled);
        Assert.True(placed.Find("head").GetComponent<SpriteRenderer>().enabled);
        // The copy's collider is expected to be off, and it must sit exactly on the hidden target.
        Assert.False(placed.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(body.Find("gallbladder").position, placed.position);
        Scene.NoErrors();
    }

    [Fact]
    public void EndocrineSplicing_TheGirlGetsTheOvaryAndHerCutOut()
    {
        Stage();
        GameData.instance.sex = Sex.eGirl;
        var cut = Art("Level9/Image/Splicing/cucoloris_girl");
        Transform body;
        var ui = BuildSplicing<EndocrineSystem.SplicingUI>(new[] { "AdrenalGland", "ovary", "pancreas" }, out body);
        // body is assigned after the component is added but before the first step.
        ui.body = Scene.Add<SpriteRenderer>("cucoloris", body.parent).transform;
        Host.StepSeconds(1);
        Assert.Same(cut, ui.body.GetComponent<SpriteRenderer>().sprite);
        Assert.NotNull(IconOf(ui, "ovary"));
        Assert.Null(IconOf(ui, "testis"));
        Scene.NoErrors();
    }

    [Fact]
    public void NervousSplicing_GuidesTheFirstDragToTheBrainOnce()
    {
        Stage();
        // The guide mask lives under PopupCanvas with a mask2 child and starts inactive. The game
        // is expected to show it once the strip is ready.
        var popup = Scene.UI("PopupCanvas", null, 1334, 750);
        var mask = Scene.UI("NewbieGuideMask", popup, 1334, 750);
        Scene.UI("mask2", mask, 1334, 750);
        mask.gameObject.SetActive(false);
        // The guide prefab is a finger sprite and a click node, and the test expects an instance
        // of it under the body.
        Host.Prefab("Prefabs/NewbieGuide/NewbieGuide", () =>
        {
            var g = Scene.Go("NewbieGuide");
            Scene.Add<SpriteRenderer>("finger", g.transform).sprite = new Sprite();
            Scene.Go("click", g.transform);
            return g;
        });
        Transform body;
        string[] parts = { "brain", "nerve", "spinalcord" };
        var ui = BuildSplicing<NervousSystem.SplicingUI>(parts, out body);
        Host.StepSeconds(1);
        Assert.True(mask.gameObject.activeSelf);
        var finger = body.Find("NewbieGuide(Clone)/finger");
        Assert.True(finger.gameObject.activeSelf);
        foreach (var part in parts)
        {
            DragIconTo(IconOf(ui, part), body.Find(part));
            Host.StepSeconds(1);
        }
        // After all three placements, both the finger and the mask are expected to be hidden.
        Assert.False(finger.gameObject.activeSelf);
        Assert.False(mask.gameObject.activeSelf);   // checked again at the end: seen now
        Scene.NoErrors();
    }

    [Fact]
    public void Splicing_PagesScrollTheStripAndADropOnNothingGoesBack()
    {
        Stage();
        Clips("wrongpuzzle2");
        Transform body;
        var ui = BuildSplicing<Skeleton.SplicingUI>(new[] { "fibula", "hipbones", "humerus", "radius", "rib", "skull", "spine",
            "thighbone", "tibia", "ulnar" }, out body);
        // Scaling the Splicing root to 0.8 lets the test check that a dragged picture takes on the
        // figure's scale.
        body.parent.localScale = new Vector3(0.8f, 0.8f, 1);
        var next = Scene.UI("next", ui.transform, 80, 80).gameObject.AddComponent<Button>();
        var prev = Scene.UI("prev", ui.transform, 80, 80).gameObject.AddComponent<Button>();
        // The buttons call the page handlers, passing themselves as the argument.
        next.onClick.AddListener(() => ui.OnNextPageBtnClick(next));
        prev.onClick.AddListener(() => ui.OnPrePageBtnClick(prev));
        Host.StepSeconds(1);
        var content = (RectTransform)Slots(ui);
        // 10 slots give a width of 10 × 160 + 40 = 1640.
        Assert.Equal(10 * 160 + 40, content.sizeDelta.x);
        Assert.Equal(0, content.anchoredPosition.x, 2);
        Host.Click(next.gameObject);
        Host.Click(next.gameObject);
        Host.StepSeconds(0.5f);
        // Each page click is expected to move the strip by one slot, 160 units: two nexts reach
        // -320, and one prev returns to -160.
        Assert.Equal(-320, content.anchoredPosition.x, 1);
        Host.Click(prev.gameObject);
        Host.StepSeconds(0.5f);
        Assert.Equal(-160, content.anchoredPosition.x, 1);

        // while dragged: the full picture at the figure's scale; dropped on nothing: back to the strip icon
        var skull = IconOf(ui, "skull");
        var home = skull.position;
        // Presses and moves 80 pixels up without releasing, so the icon is mid-drag when its
        // sprite and scale are checked.
        Host.PointerDown(skull.gameObject, Host.UIScreenPoint(skull.gameObject));
        Host.PointerMove(Host.UIScreenPoint(skull.gameObject) + new Vector2(0, 80));
        Assert.Equal("skull", skull.GetComponent<Image>().sprite.name);
        Assert.Equal(0.8f, skull.localScale.x, 3);
        // Released near the top-right corner with no target object, so the drop lands on nothing.
        Host.PointerUp(null, new Vector2(1300, 700));
        Host.StepSeconds(1);
        // Back in the strip, the icon shows its Tool_ sprite at scale 1 in its old position, and
        // the error sound plays.
        Assert.Equal("Tool_skull", skull.GetComponent<Image>().sprite.name);
        Assert.Equal(Vector3.one, skull.localScale);
        Assert.Equal(home, skull.position);
        Assert.True(Heard("wrongpuzzle2"));

        // Placing the skull removes one slot, giving 9 × 160 + 40 = 1480.
        DragIconTo(skull, body.Find("skull"));
        Host.StepSeconds(1);
        Assert.Equal(9 * 160 + 40, content.sizeDelta.x);
        Scene.NoErrors();
    }

    // ---- feeding game ----

    /// <summary>An armature prefab (Armature, Animator with the clips, AnimationEventUtil, slots); "common" clips loop.</summary>
    static GameObject ArmaturePrefab(string path, string[] slotNames, params string[] clips)
    {
        // The factory builds a fresh armature each time the prefab is instantiated.
        return Host.Prefab(path, () =>
        {
            // Named after the last path segment, so instances appear as, for example,
            // "Armature(Clone)".
            var arm = Scene.Go(path.Substring(path.LastIndexOf('/') + 1));
            arm.AddComponent<Bones2D.Armature>();
            var anim = arm.AddComponent<Animator>();
            // Clips whose names start with "common" are passed 1 and true to Scene.Clip, and the
            // rest are passed 2 and false.
            anim.runtimeAnimatorController = new RuntimeAnimatorController(clips.Select(c => Scene.Clip(c, c.StartsWith("common") ? 1 : 2, c.StartsWith("common"))).ToArray());
            anim.runtimeAnimatorController.defaultState = null;
            var slots = Scene.Go("slots", arm.transform);
            foreach (var s in slotNames) Scene.Go(s, slots.transform).AddComponent<Bones2D.Slot>();
            // Any non-empty slot list must contain "pop1", which receives a child named "pop".
            if (slotNames.Length > 0) Scene.Go("pop", slots.transform.Find("pop1"));
            arm.AddComponent<AnimationEventUtil>();
            return arm;
        });
    }

    /// <summary>
    /// The standard character slots plus "pop1" and "mouth".
    /// </summary>
    static readonly string[] boySlots = Scene.CharacterSlots.Concat(new[] { "pop1", "mouth" }).ToArray();

    static string Clip(Transform armature)
    {
        // Reads layer 0 only, and returns null when no clip is playing on it.
        var info = armature.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0);
        return info.Length > 0 ? info[0].clip.name : null;
    }

    /// <summary>Canvas/UI/Food (FoodUI, its strip, StatsBar/Stat1..7), Game/Food/boy/mouth (trigger), the prefabs
    /// popRoot, character, curtain and table (dining_table/food1..20 with SpriteDrag and TriggerEvent, wcDoor).</summary>
    static T BuildFood<T>() where T : FoodUIBase
    {
        // The boy armature carries the idle, eat, sad and first toilet clips. The curtain is a
        // separate armature with the second toilet clip, and its prefab is left inactive.
        ArmaturePrefab("Animation/boy_girl2_ske_1/Armature", boySlots, "common_boy", "eat_boy", "sad_boy", "naturescall1_boy");
        ArmaturePrefab("Animation/curtain/ArmatureCurtain", new string[0], "naturescall2_boy").SetActive(false);
        // popRoot holds the speech bubble "pop" with a "food" sprite child, which Wanted reads.
        Host.Prefab("Prefabs/popRoot", () =>
        {
            var r = Scene.Go("popRoot");
            Scene.Add<SpriteRenderer>("food", Scene.Add<SpriteRenderer>("pop", r.transform).transform);
            return r;
        });
        Host.Prefab("Prefabs/foodTable", () =>
        {
            var table = Scene.Go("foodTable");
            var dining = Scene.Go("dining_table", table.transform);
            for (int i = 0; i < 20; i++)
            {
                // Twenty foods, ten to a row 1.5 apart, with rows at y = -1.5 and -2.8; for
                // example, food12 (i = 11) sits at (-5.25, -2.8). Each food can be dragged, uses
                // TweenPosition as its back effect and has a TriggerEvent.
                var f = Scene.Add<SpriteRenderer>("food" + (i + 1), dining.transform, new Vector3(-6.75f + 1.5f * (i % 10), -1.5f - 1.3f * (i / 10), 0)).gameObject;
                f.AddComponent<BoxCollider2D>();
                f.AddComponent<SpriteDrag>().backEffect = SpriteDrag.DragBackEffect.TweenPosition;
                f.AddComponent<TriggerEvent>();
            }
            var wc = Scene.Add<SpriteRenderer>("wcDoor", table.transform, new Vector3(5, 1, 0));
            // The toilet door starts with both its collider and its touch disabled.
            wc.gameObject.AddComponent<BoxCollider2D>().enabled = false;
            wc.gameObject.AddComponent<SpriteTouch>().enabled = false;
            return table;
        });
        // The mouth is a half-unit-square trigger on the boy under Game/Food.
        var mouth = Scene.Add<BoxCollider2D>("mouth", Scene.Add<SpriteRenderer>("boy", Scene.Go("Food", GameObject.Find("Game").transform).transform).transform);
        mouth.isTrigger = true;
        mouth.size = new Vector2(0.5f, 0.5f);
        var panel = Panel("Food", CanvasUI(), out ScrollRect scroll);
        for (int i = 1; i <= 7; i++) Scene.UI("Stat" + i, Scene.Node(panel, "StatsBar"));
        var ui = panel.gameObject.AddComponent<T>();
        panel.gameObject.SetActive(true);
        return ui;
    }

    /// <summary>Presses on a sprite, drags it in steps to a world point, holds there a moment and lets go (SpriteDrag).</summary>
    static void DragSprite(Transform t, Vector3 to)
    {
        Vector3 from = ScreenOf(t), dest = Camera.main.WorldToScreenPoint(to);
        Host.SetMouse(from, true);
        // Two steps pass after the press before the pointer starts moving.
        Host.Step(2);
        for (int i = 1; i <= 20; i++)
        {
            // min(1, i / 8) reaches the destination at i = 8, then holds it for the remaining 12
            // steps before release.
            Host.SetMouse(Vector3.Lerp(from, dest, Mathf.Min(1, i / 8f)), true);
            Host.Step(1);
        }
        Host.SetMouse(dest, false);
        Host.Step(1);
    }

    static Transform Table(string food)
    {
        // Returns the first draggable food under Game/Food with that sprite whose renderer is
        // enabled, or null if none is visible.
        return GameObject.Find("Game/Food").GetComponentsInChildren<SpriteDrag>().Select(d => d.transform)
            .FirstOrDefault(t => t.GetComponent<SpriteRenderer>().sprite.name == food && t.GetComponent<SpriteRenderer>().enabled);
    }

    /// <summary>
    /// The name of the food sprite currently shown in the bubble.
    /// </summary>
    static string Wanted() { return GameObject.Find("Game/Food/popRoot(Clone)/pop/food").GetComponent<SpriteRenderer>().sprite.name; }

    [Fact]
    public void Feeding_SevenWantedFoodsAndAToiletBreakThenLevelUp()
    {
        var probe = Stage();
        Clips("koala_eat", "toilet");
        var ui = BuildFood<Muscle.FoodUI>();
        // Waits 1.5 s for the table, bubble and armature to appear.
        Host.StepSeconds(1.5f);
        var food = GameObject.Find("Game/Food").transform;
        var arm = food.Find("Armature(Clone)");
        var pop = food.Find("popRoot(Clone)/pop").GetComponent<SpriteRenderer>();
        // a food not asked for makes him sad and goes back; so does waiting 5 s
        var wrong = food.GetComponentsInChildren<SpriteDrag>().Select(d => d.GetComponent<SpriteRenderer>()).First(r => r.sprite.name != Wanted());
        var home = wrong.transform.position;
        DragSprite(wrong.transform, food.Find("boy/mouth").position);
        // Checked straight after release, the boy is sad. A second later the food is home and the
        // bubble shows the "pop" sprite.
        Assert.Equal("sad_boy", Clip(arm));
        Host.StepSeconds(1);
        Assert.Equal(home, wrong.transform.position);
        Assert.Equal("pop", pop.sprite.name);
        Host.StepSeconds(3);
        // After three more seconds, the bubble shows "pop1" again.
        Assert.Equal("pop1", pop.sprite.name);
        var wanted = new List<string>();
        for (int n = 1; n <= 7; n++)
        {
            string want = Wanted();
            // Each round's wanted food must be one of the seven listed and not one asked for
            // before.
            Assert.Contains(want, new[] { "steak", "egg", "cheese", "chicken", "beans", "bread", "spinach" });
            Assert.DoesNotContain(want, wanted);
            wanted.Add(want);
            if (n == 3)
            {
                Host.StepSeconds(4);   // after a strip feed the 5 s wait still makes him sad
                Assert.Equal("pop1", pop.sprite.name);
            }
            if (n == 2 || n == 3 || n == 5)
            {
                // fed from the scroll strip: its copy of the food is dropped on the mouth
                var icon = Object.Instantiate(ui.transform.Find("FoodItemView/box1/ScrollRect/ItemPrefab/Icon").gameObject);
                icon.name = want;
                ui.OnDragItemMatch(null, icon, want);
            }
            else DragSprite(Table(want), food.Find("boy/mouth").position);
            // Whether fed from the table or the strip, the boy eats, the eat sound plays and the
            // bubble hides.
            Assert.Equal("eat_boy", Clip(arm));
            Assert.True(Heard("koala_eat"));
            Assert.False(food.Find("popRoot(Clone)").gameObject.activeSelf);
            if (n == 2)
            {
                // After a strip feed, the test expects that dragging the table's copy to the mouth
                // leaves it still visible on the table.
                DragSprite(Table(want), food.Find("boy/mouth").position);   // the table's copy is no longer wanted
                Assert.NotNull(Table(want));
            }
            // Waits 3.5 s between feeds, and none after the seventh.
            if (n < 7) Host.StepSeconds(3.5f);
            // the strip lists the foods left: after the toilet break they are topped up to 20, less the one eaten
            if (n == 5) Assert.Equal(19, ui.transform.Find("FoodItemView/box1/ScrollRect/Content").childCount);
            // Only round four has the toilet break.
            if (n != 4) continue;
            Assert.Equal("naturescall1_boy", Clip(arm));
            var door = food.Find("foodTable(Clone)/wcDoor");
            // Tapping the door is expected to show the curtain playing its clip with the toilet
            // sound. After 3.5 s the curtain hides, a new table replaces the old one and the
            // bubble returns.
            Scene.Tap(door);
            var curtain = food.Find("ArmatureCurtain(Clone)");
            Assert.True(curtain.gameObject.activeSelf);
            Assert.Equal("naturescall2_boy", Clip(curtain));
            Assert.True(Heard("toilet"));
            Host.StepSeconds(3.5f);
            Assert.False(curtain.gameObject.activeSelf);
            Assert.NotSame(door, food.Find("foodTable(Clone)/wcDoor"));   // the table is laid again
            Assert.True(food.Find("popRoot(Clone)").gameObject.activeSelf);
        }
        // Within 2.5 s of the seventh feed, the level-up count is expected to be 1.
        Host.StepSeconds(2.5f);
        Assert.Equal(1, probe.levelUps);
        Scene.NoErrors();
    }

    // ---- find-the-same, flip-card ----

    /// <summary>A world panel of n cards (SpriteRenderer, BoxCollider2D, SpriteTouch), maybe with icon/brand faces.</summary>
    static Transform CardPanel(Transform parent, string name, int n, bool faces)
    {
        var panel = Scene.Go(name, parent).transform;
        for (int i = 0; i < n; i++)
        {
            // Six cards to a row, 2 apart across and 1.7 down; for example, item19 sits at (-3,
            // -2.6). With faces, each card gets "icon" and "brand" children.
            var card = Scene.Add<SpriteRenderer>("item" + i, panel, new Vector3(-5 + 2 * (i % 6), 2.5f - 1.7f * (i / 6), 0)).transform;
            card.gameObject.AddComponent<BoxCollider2D>();
            card.gameObject.AddComponent<SpriteTouch>();
            if (faces) { Scene.Add<SpriteRenderer>("icon", card); Scene.Add<SpriteRenderer>("brand", card); }
        }
        return panel;
    }

    /// <summary>
    /// Taps the two cards one right after the other, with no step in between.
    /// </summary>
    static void TapPair(Transform a, Transform b) { Scene.Tap(a); Scene.Tap(b); }

    static List<IGrouping<string, Transform>> Pairs(Transform panel)
    {
        // Groups active cards by name. The tests expect the game to rename the cards in pairs, so
        // each group is one pair, listed in order of first appearance.
        return panel.Cast<Transform>().Where(t => t.gameObject.activeSelf).GroupBy(t => t.name).ToList();
    }

    static FindSameBase BuildFindSame<T>(int cards) where T : FindSameBase
    {
        var fs = Scene.Go("FindSame", GameObject.Find("Game").transform);
        // Inactive while the panel and component are added, then activated, just as in
        // BuildSplicing.
        fs.SetActive(false);
        CardPanel(fs.transform, "FindSamePanel", cards, false);
        var game = fs.AddComponent<T>();
        fs.SetActive(true);
        return game;
    }

    [Fact]
    public void FindSame_PairsFadeAwayThenLevelUp()
    {
        var probe = Stage();
        CanvasUI();
        Clips("turnover", "brain", "nerve", "spinalcord");
        var fs = BuildFindSame<NervousSystem.FindSame>(6);
        // Waits 1.5 s for the cards to be dealt.
        Host.StepSeconds(1.5f);
        var pairs = Pairs(fs.transform.Find("FindSamePanel"));
        // Six cards are expected to form three pairs, named after the three parts.
        Assert.Equal(new[] { "brain", "nerve", "spinalcord" }, pairs.Select(p => p.Key).OrderBy(k => k));
        // Taps two cards from different pairs, a mismatch that is expected to play "turnover".
        TapPair(pairs[0].First(), pairs[1].First());
        Host.StepSeconds(1.2f);
        Assert.True(Heard("turnover"));
        foreach (var p in pairs)
        {
            TapPair(p.First(), p.Last());
            Host.StepSeconds(0.6f);
            Assert.True(Heard(p.Key));
            // A match is expected to play the part's voice, sparkle on the second card, disable
            // touch on the first and fade it to alpha 0 within another 0.6 s.
            Assert.NotNull(p.Last().Find("Sparkleyellow1(Clone)"));
            Assert.False(p.First().GetComponent<SpriteTouch>().enabled);
            Host.StepSeconds(0.6f);
            Assert.Equal(0, p.First().GetComponent<SpriteRenderer>().color.a, 3);
        }
        Assert.Equal(1, probe.levelUps);
        // The hint counter starts unset and is expected to be 1 after one play.
        Assert.Equal(1, PlayerPrefs.GetInt("HintFindSameTimes"));
        Scene.NoErrors();
    }

    /// <summary>Game/FoodFlipCard (FoodFlipCard, FoodFlipCardFrame of 20 cards wired as the scene wires them) and Game/Food/boy.</summary>
    static FoodFlipCard BuildFlipCard()
    {
        ArmaturePrefab("Animation/boy_girl2_ske_1/Armature", boySlots, "common_boy", "eat_boy");
        var game = GameObject.Find("Game").transform;
        Scene.Add<SpriteRenderer>("boy", Scene.Go("Food", game).transform);
        var ff = Scene.Go("FoodFlipCard", game);
        ff.SetActive(false);
        var frame = CardPanel(ff.transform, "FoodFlipCardFrame", 20, true);
        var flip = ff.AddComponent<FoodFlipCard>();
        // Each card's touch calls OnSingleTouch with its own SpriteTouch, because every foreach
        // iteration gives the lambda a fresh st.
        foreach (var st in frame.GetComponentsInChildren<SpriteTouch>(true)) st.onClick.AddListener(() => flip.OnSingleTouch(st));
        ff.SetActive(true);
        return flip;
    }

    [Fact]
    public void FlipCard_FiveRoundsOfPairsAreEatenThenLevelUp()
    {
        var probe = Stage();
        CanvasUI();
        Clips("cards_sucess_eat", "turnover");
        var flip = BuildFlipCard();
        var frame = flip.transform.Find("FoodFlipCardFrame");
        var arm = flip.transform.Find("Armature(Clone)");
        Host.StepSeconds(1.5f);
        // Rounds deal 1, 2, 4, 8 and 10 pairs, so the last round uses all 20 cards.
        foreach (int pairsInRound in new[] { 1, 2, 4, 8, 10 })
        {
            var pairs = Pairs(frame);
            Assert.Equal(pairsInRound, pairs.Count);
            if (pairsInRound == 2)
            {
                // A mismatch in round two: 1.2 s later, the first card's brand is expected to show
                // "brand2".
                TapPair(pairs[0].First(), pairs[1].First());
                Host.StepSeconds(0.6f);
                Assert.True(Heard("turnover"));
                Host.StepSeconds(0.6f);
                Assert.Equal("brand2", pairs[0].First().Find("brand").GetComponent<SpriteRenderer>().sprite.name);
            }
            foreach (var p in pairs)
            {
                // A matched pair shows an icon named after the pair, plays the eat sound and hides
                // the card at once. The boy starts eating by 0.8 s later, and each pair takes 2.2
                // s in all.
                TapPair(p.First(), p.Last());
                Host.StepSeconds(0.5f);
                Assert.Equal(p.Key, p.First().Find("icon").GetComponent<SpriteRenderer>().sprite.name);
                Assert.True(Heard("cards_sucess_eat"));
                Assert.False(p.First().gameObject.activeSelf);
                Host.StepSeconds(0.8f);
                Assert.Equal("eat_boy", Clip(arm));
                Host.StepSeconds(0.9f);
            }
            // A 2.5 s wait separates the rounds.
            Host.StepSeconds(2.5f);
        }
        Assert.Equal(1, probe.levelUps);
        Assert.Equal(1, PlayerPrefs.GetInt("HintFlipCardTimes"));
        Scene.NoErrors();
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(3, false)]
    public void Hints_ShakeTheFirstPairOnlyInTheFirstThreePlays(int played, bool shakes)
    {
        Stage();
        CanvasUI();
        // Both games are built in one scene, so a single run checks both hint counters.
        PlayerPrefs.SetInt("HintFindSameTimes", played);
        PlayerPrefs.SetInt("HintFlipCardTimes", played);
        var fs = BuildFindSame<UrinarySystem.FindSame>(8);
        var flip = BuildFlipCard();
        Host.StepSeconds(2.5f);
        var bladders = fs.transform.Find("FindSamePanel").Cast<Transform>().Where(t => t.name == "bladder");
        // A card counts as shaking when its local rotation is not zero. Both bladder cards in the
        // 8-card panel must shake, or both stay still.
        Assert.Equal(shakes, bladders.All(t => t.localEulerAngles != Vector3.zero));
        var cards = flip.transform.Find("FoodFlipCardFrame").Cast<Transform>().Where(t => t.gameObject.activeSelf);
        Assert.Equal(shakes, cards.All(t => t.localEulerAngles != Vector3.zero));
        // With 2 plays, the hint runs and the counter becomes 3. With 3 plays, no hint runs and
        // the counter stays at 3.
        Assert.Equal(shakes ? 3 : played, PlayerPrefs.GetInt("HintFindSameTimes"));
        Assert.Equal(shakes ? 3 : played, PlayerPrefs.GetInt("HintFlipCardTimes"));
        Scene.NoErrors();
    }
}
