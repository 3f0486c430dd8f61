using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The shared games of every body system (issue 5): splicing puzzle, feeding, find-the-same, flip-card.</summary>
public class SharedGamesTests
{
    public SharedGamesTests() { Scene.Reset(); }

    /// <summary>Stands in for the system's *Game component on "Game": counts the "LevelUp" messages.</summary>
    public class GameProbe : MonoBehaviour
    {
        public int levelUps;
        void LevelUp() { levelUps++; }
    }

    // ---- shared builders ----

    static GameProbe Stage()
    {
        var cam = Scene.Camera();
        cam.orthographicSize = 3.75f;   // 750 px high screen: 100 px a world unit
        Scene.Add<SpriteRenderer>("bg");
        Scene.Add<EventSystem>("EventSystem");
        foreach (var p in new[] { "Sparkleyellow", "SparkleyellowFullScreen", "Sparkleyellow1" })
            Host.Prefab("Particals/star/Prefab/" + p, () => Scene.Add<ParticleSystem>(p).gameObject);
        return Scene.Add<GameProbe>("Game");
    }

    /// <summary>A Screen Space - Camera canvas ("Canvas/UI"), scaled as Unity does for the 3.75 ortho camera.</summary>
    static RectTransform CanvasUI()
    {
        var rt = Scene.UI("Canvas", null, 1334, 750);
        var cv = rt.gameObject.AddComponent<Canvas>();
        cv.renderMode = RenderMode.ScreenSpaceCamera;
        cv.worldCamera = Camera.main;
        rt.localScale = new Vector3(0.01f, 0.01f, 1);
        Scene.UI("Buttons", rt, 1334, 750);
        return Scene.UI("UI", rt, 1334, 750);
    }

    /// <summary>Long clips at the sound/voice paths, so a test can see them play.</summary>
    static void Clips(params string[] names)
    {
        foreach (var n in names)
        {
            Host.RegisterAsset("Sound/Effect/" + n, new AudioClip(n, 30));
            Host.RegisterAsset("Sound/Voice/" + Localization.Instance.GetVoiceFolder() + n, new AudioClip(n, 30));
        }
    }

    static bool Heard(string name)
    {
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == name && s.isPlaying);
    }

    static Vector2 ScreenOf(Transform t) { return Camera.main.WorldToScreenPoint(t.position); }

    // ---- splicing puzzle ----

    /// <summary>
    /// Canvas/UI/Splicing (the panel with the SplicingUI) / SplicingItemView/box1/ScrollRect (Content with the grid,
    /// ItemPrefab/Icon with Image, UGUIDrag, UGUIDragerCheck); Game/Splicing/body with a hidden part per name.
    /// </summary>
    static T BuildSplicing<T>(string[] parts, out Transform body) where T : SplicingUIBase
    {
        var ui = CanvasUI();
        var figure = Scene.Go("Splicing", GameObject.Find("Game").transform);
        body = Scene.Add<SpriteRenderer>("body", figure.transform).transform;
        for (int i = 0; i < parts.Length; i++)
        {
            var part = Scene.Add<SpriteRenderer>(parts[i], body, new Vector3(-4 + 2.5f * (i % 4), 2 - 1.5f * (i / 4), 0));
            part.enabled = false;
            part.gameObject.AddComponent<BoxCollider2D>();
        }
        var panel = Scene.UI("Splicing", ui, 1334, 750);
        panel.gameObject.SetActive(false);
        var sr = Scene.UI("ScrollRect", Scene.UI("box1", Scene.UI("SplicingItemView", panel, 1000, 150), 1000, 150), 1000, 150);
        sr.anchoredPosition = new Vector2(0, -280);
        var scroll = sr.gameObject.AddComponent<ScrollRect>();
        scroll.vertical = false;
        scroll.content = Scene.UI("Content", sr, 0, 150);
        var grid = scroll.content.gameObject.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(150, 150);
        grid.spacing = new Vector2(10, 0);
        grid.padding = new RectOffset(20, 20, 0, 0);
        grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        grid.constraintCount = 1;
        var icon = Scene.UI("Icon", Scene.UI("ItemPrefab", sr, 150, 150), 100, 100);
        icon.gameObject.AddComponent<Image>();
        icon.gameObject.AddComponent<UGUIDrag>();
        icon.gameObject.AddComponent<UGUIDragerCheck>();
        var game = panel.gameObject.AddComponent<T>();
        panel.gameObject.SetActive(true);
        return game;
    }

    static Transform Slots(SplicingUIBase ui) { return ui.transform.Find("SplicingItemView/box1/ScrollRect/Content"); }

    static Transform IconOf(SplicingUIBase ui, string part)
    {
        foreach (Transform slot in Slots(ui)) if (slot.Find(part) != null) return slot.Find(part);
        return null;
    }

    /// <summary>Drags a strip icon so the carried picture lands on the target (the drag keeps it off the finger by dragOffset).</summary>
    static void DragIconTo(Transform icon, Transform target)
    {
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
        Host.StepSeconds(1);

        var content = (RectTransform)Slots(ui);
        Assert.Equal(new[] { "0", "1", "2" }, content.Cast<Transform>().Select(t => t.name));
        Assert.Equal("Tool_heart", IconOf(ui, "heart").GetComponent<Image>().sprite.name);
        Assert.Equal(new Vector2(3 * 160 + 40, 150), content.sizeDelta);
        Assert.Equal(new Vector2(0, 0.5f), content.pivot);

        // a wrong drop tweens back with "wrongpuzzle2"
        var heart = IconOf(ui, "heart");
        var home = heart.position;
        DragIconTo(heart, body.Find("artery"));
        Host.StepSeconds(1);
        Assert.True(Heard("wrongpuzzle2"));
        Assert.Equal(home, heart.position);
        Assert.Equal(3, content.childCount);

        foreach (var part in parts)
        {
            DragIconTo(IconOf(ui, part), body.Find(part));
            Host.Step(1);
            Assert.Null(IconOf(ui, part));
            Assert.True(Heard(part));
            Host.StepSeconds(1);
            Assert.Equal(2, body.Cast<Transform>().Count(t => t.name.StartsWith(part)));
        }
        Assert.True(Heard("rightpuzzle"));
        Assert.False(GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled);
        Assert.NotNull(ui.transform.Find("SparkleyellowFullScreen(Clone)"));
        Host.StepSeconds(3);
        Assert.Equal(1, probe.levelUps);
        Scene.NoErrors();
    }

    static Sprite Art(string path)
    {
        var sp = new Sprite();
        Host.RegisterAsset(path, sp);
        return sp;
    }

    [Fact]
    public void BodyDepartmentSplicing_DressesTheFigureBySexAndSkin()
    {
        Stage();
        GameData.instance.sex = Sex.eGirl;
        GameData.instance.skin = SkinColour.eWhite;
        string[] parts = { "chest", "ear", "eyebrows", "eyes", "foot", "hair", "hand", "head", "arm", "mouth", "leg", "abdomen", "nose" };
        var figure = Art("Level1/Image/Splicing/girl_whi/girl0");
        var hairPic = Art("Level1/Image/Splicing/girl_whi/hair1");
        var icon = Art("Level1/UI/Splicing/girl_whi/Tool_arm");
        var armPic = Art("Level1/Image/Splicing/girl_whi/arm");
        Transform body;
        var ui = BuildSplicing<BodyDepartment.SplicingUI>(parts, out body);
        Scene.Add<SpriteRenderer>("hair1", body.Find("hair"));
        Scene.Add<SpriteRenderer>("hair2", body.Find("hair"));
        Host.StepSeconds(1);

        Assert.Same(figure, body.GetComponent<SpriteRenderer>().sprite);
        Assert.Same(hairPic, body.Find("hair/hair1").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new Vector3(0.130f, 0.395f, 0), body.Find("hair/hair1").localPosition);
        Assert.Equal(new Vector3(-0.005f, -0.206f, 0), body.Find("hair/hair2").localPosition);
        var arm = IconOf(ui, "arm");
        Assert.Same(icon, arm.GetComponent<Image>().sprite);

        // while dragged the icon carries the full-size picture
        Host.PointerDown(arm.gameObject, Host.UIScreenPoint(arm.gameObject));
        Host.PointerMove(Host.UIScreenPoint(arm.gameObject) + new Vector2(0, 60));
        Assert.Same(armPic, arm.GetComponent<Image>().sprite);
        Host.PointerUp(null, ScreenOf(body.Find("arm")) - arm.GetComponent<UGUIDrag>().dragOffset);
        Host.StepSeconds(1);
        Assert.Null(IconOf(ui, "arm"));
        Assert.Equal(12, Slots(ui).childCount);
        Scene.NoErrors();
    }

    [Fact]
    public void DigestionSplicing_ThePlacedGallbladderShowsItsHead()
    {
        Stage();
        Transform body;
        var ui = BuildSplicing<Digestion.SplicingUI>(new[] { "esophagus", "gallbladder", "largeintestine", "liver", "pancreas", "samallintestine", "stomach", "anus" }, out body);
        Scene.Add<SpriteRenderer>("head", body.Find("gallbladder")).enabled = false;
        Host.StepSeconds(1);
        Assert.Equal("Tool_gallbladder", IconOf(ui, "gallbladder").GetComponent<Image>().sprite.name);
        DragIconTo(IconOf(ui, "gallbladder"), body.Find("gallbladder"));
        Host.StepSeconds(1);
        var placed = body.Cast<Transform>().Last();
        Assert.StartsWith("gallbladder", placed.name);
        Assert.True(placed.GetComponent<SpriteRenderer>().enabled);
        Assert.True(placed.Find("head").GetComponent<SpriteRenderer>().enabled);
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
        var ui = BuildSplicing<EndocrineSystem.SplicingUI>(new[] { "AdrenalGland", "ovary", "pancreas", "PituitaryGland", "ThymusGland", "ThyroidGland" }, out body);
        ui.body = Scene.Add<SpriteRenderer>("cucoloris", body.parent).transform;
        Host.StepSeconds(1);
        Assert.Same(cut, ui.body.GetComponent<SpriteRenderer>().sprite);
        Assert.NotNull(IconOf(ui, "ovary"));
        Assert.Null(IconOf(ui, "testis"));
        Assert.Equal(6, Slots(ui).childCount);
        Scene.NoErrors();
    }

    /// <summary>PopupCanvas/NewbieGuideMask/mask2 and the guide prefab (finger, click).</summary>
    static Transform GuideMask()
    {
        var popup = Scene.UI("PopupCanvas", null, 1334, 750);
        popup.localScale = new Vector3(0.01f, 0.01f, 1);
        var mask = Scene.UI("NewbieGuideMask", popup, 1334, 750);
        Scene.UI("mask2", mask, 1334, 750);
        mask.gameObject.SetActive(false);
        Host.Prefab("Prefabs/NewbieGuide/NewbieGuide", () =>
        {
            var g = Scene.Go("NewbieGuide");
            Scene.Add<SpriteRenderer>("finger", g.transform).sprite = new Sprite();
            Scene.Go("click", g.transform);
            return g;
        });
        return mask;
    }

    [Fact]
    public void NervousSplicing_GuidesTheFirstDragToTheBrainOnce()
    {
        Stage();
        var mask = GuideMask();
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
        Assert.False(finger.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("NewbieGuided"));
        Assert.False(mask.gameObject.activeSelf);
        Scene.NoErrors();
    }

    [Fact]
    public void Splicing_PagesScrollTheStripAndADropOnNothingGoesBack()
    {
        Stage();
        Clips("wrongpuzzle2", "button");
        Transform body;
        var ui = BuildSplicing<Skeleton.SplicingUI>(new[] { "fibula", "hipbones", "humerus", "radius", "rib", "skull", "spine", "thighbone", "tibia", "ulnar" }, out body);
        body.parent.localScale = new Vector3(0.8f, 0.8f, 1);
        var next = Scene.UI("next", ui.transform, 80, 80).gameObject.AddComponent<Button>();
        var prev = Scene.UI("prev", ui.transform, 80, 80).gameObject.AddComponent<Button>();
        next.onClick.AddListener(() => ui.OnNextPageBtnClick(next));
        prev.onClick.AddListener(() => ui.OnPrePageBtnClick(prev));
        Host.StepSeconds(1);
        var content = (RectTransform)Slots(ui);
        Assert.Equal(10 * 160 + 40, content.sizeDelta.x);
        Assert.Equal(0, content.anchoredPosition.x, 2);
        Assert.True(GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled);

        Host.Click(next.gameObject);
        Host.Click(next.gameObject);
        Host.StepSeconds(0.5f);
        Assert.Equal(-320, content.anchoredPosition.x, 1);
        Assert.True(Heard("button"));
        Host.Click(prev.gameObject);
        Host.StepSeconds(0.5f);
        Assert.Equal(-160, content.anchoredPosition.x, 1);

        // while dragged: the full picture at the figure's scale; dropped on nothing: back to the strip icon
        var skull = IconOf(ui, "skull");
        var home = skull.position;
        Host.PointerDown(skull.gameObject, Host.UIScreenPoint(skull.gameObject));
        Host.PointerMove(Host.UIScreenPoint(skull.gameObject) + new Vector2(0, 80));
        Assert.Equal("skull", skull.GetComponent<Image>().sprite.name);
        Assert.Equal(0.8f, skull.localScale.x, 3);
        Host.PointerUp(null, new Vector2(1300, 700));
        Host.StepSeconds(1);
        Assert.Equal("Tool_skull", skull.GetComponent<Image>().sprite.name);
        Assert.Equal(Vector3.one, skull.localScale);
        Assert.Equal(home, skull.position);
        Assert.True(Heard("wrongpuzzle2"));

        DragIconTo(skull, body.Find("skull"));
        Host.StepSeconds(1);
        Assert.Equal(9 * 160 + 40, content.sizeDelta.x);
        Scene.NoErrors();
    }

    [Fact]
    public void NervousSplicing_NoGuideOnceItWasSeen()
    {
        Stage();
        PlayerPrefs.SetInt("NewbieGuided", 1);
        var mask = GuideMask();
        mask.gameObject.SetActive(true);
        Transform body;
        BuildSplicing<NervousSystem.SplicingUI>(new[] { "brain", "nerve", "spinalcord" }, out body);
        Host.StepSeconds(1);
        Assert.False(mask.gameObject.activeSelf);
        Assert.Null(body.Find("NewbieGuide(Clone)"));
        Scene.NoErrors();
    }

    // ---- feeding game ----

    /// <summary>The character prefab: the Armature (Animator with the clips, AnimationEventUtil) and its slots.</summary>
    static void ArmaturePrefab(params string[] clips)
    {
        Host.Prefab("Animation/boy_girl2_ske_1/Armature", () =>
        {
            var arm = Scene.Go("Armature");
            arm.AddComponent<Bones2D.Armature>();
            var anim = arm.AddComponent<Animator>();
            anim.runtimeAnimatorController = new RuntimeAnimatorController(clips.Select(c => Scene.Clip(c, c.StartsWith("common") ? 1 : 2, c.StartsWith("common"))).ToArray());
            anim.runtimeAnimatorController.defaultState = null;
            var slots = Scene.Go("slots", arm.transform);
            foreach (var s in Scene.CharacterSlots.Concat(new[] { "pop1", "mouth" })) Scene.Go(s, slots.transform).AddComponent<Bones2D.Slot>();
            Scene.Go("pop", slots.transform.Find("pop1"));
            slots.transform.Find("mouth").localPosition = new Vector3(0, 2, 0);
            arm.AddComponent<AnimationEventUtil>();
            return arm;
        });
    }

    static string Clip(Transform armature)
    {
        var info = armature.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0);
        return info.Length > 0 ? info[0].clip.name : null;
    }

    /// <summary>
    /// Canvas/UI/Food (FoodUI, its strip) and Game/Food (boy with its mouth trigger) with the prefabs popRoot,
    /// the character, the curtain and the table (dining_table/food1..8 with SpriteDrag and TriggerEvent, wcDoor).
    /// </summary>
    static T BuildFood<T>() where T : FoodUIBase
    {
        ArmaturePrefab("common_boy", "eat_boy", "sad_boy", "hiccup_eat_boy", "naturescall1_boy");
        Host.Prefab("Animation/curtain/ArmatureCurtain", () =>
        {
            var c = Scene.Go("ArmatureCurtain");
            c.AddComponent<Bones2D.Armature>();
            var anim = c.AddComponent<Animator>();
            anim.runtimeAnimatorController = new RuntimeAnimatorController(Scene.Clip("naturescall2_boy", 3));
            anim.runtimeAnimatorController.defaultState = null;
            Scene.Go("slots", c.transform);
            c.AddComponent<AnimationEventUtil>();
            c.SetActive(false);
            return c;
        });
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
                var f = Scene.Add<SpriteRenderer>("food" + (i + 1), dining.transform, new Vector3(-6.75f + 1.5f * (i % 10), -1.5f - 1.3f * (i / 10), 0));
                f.gameObject.AddComponent<BoxCollider2D>();
                f.gameObject.AddComponent<SpriteDrag>().backEffect = SpriteDrag.DragBackEffect.TweenPosition;
                f.gameObject.AddComponent<TriggerEvent>();
            }
            var wc = Scene.Add<SpriteRenderer>("wcDoor", table.transform, new Vector3(5, 1, 0));
            wc.gameObject.AddComponent<BoxCollider2D>().enabled = false;
            wc.gameObject.AddComponent<SpriteTouch>().enabled = false;
            return table;
        });
        var food = Scene.Go("Food", GameObject.Find("Game").transform);
        var boy = Scene.Add<SpriteRenderer>("boy", food.transform);
        var mouth = Scene.Add<BoxCollider2D>("mouth", boy.transform);
        mouth.isTrigger = true;
        mouth.size = new Vector2(0.5f, 0.5f);
        var panel = Scene.UI("Food", CanvasUI(), 1334, 750);
        panel.gameObject.SetActive(false);
        var sr = Scene.UI("ScrollRect", Scene.UI("box1", Scene.UI("FoodItemView", panel, 1000, 150), 1000, 150), 1000, 150);
        sr.gameObject.AddComponent<ScrollRect>().content = Scene.UI("Content", sr, 0, 150);
        Scene.UI("ItemPrefab", sr, 150, 150);
        var ui = panel.gameObject.AddComponent<T>();
        panel.gameObject.SetActive(true);
        return ui;
    }

    /// <summary>Presses on a sprite, drags it in steps to a world point, holds there a moment and lets go (SpriteDrag).</summary>
    static void DragSprite(Transform t, Vector3 to)
    {
        Vector3 from = ScreenOf(t), dest = Camera.main.WorldToScreenPoint(to);
        Host.SetMouse(from, true);
        Host.Step(2);
        for (int i = 1; i <= 20; i++)
        {
            Host.SetMouse(Vector3.Lerp(from, dest, Mathf.Min(1, i / 8f)), true);
            Host.Step(1);
        }
        Host.SetMouse(dest, false);
        Host.Step(1);
    }

    static Transform FoodOnTable(string food)
    {
        return GameObject.Find("Game/Food").GetComponentsInChildren<SpriteDrag>().Select(d => d.transform)
            .FirstOrDefault(t => t.GetComponent<SpriteRenderer>().sprite.name == food && t.GetComponent<SpriteRenderer>().enabled);
    }

    static string Wanted() { return GameObject.Find("Game/Food/popRoot(Clone)/pop/food").GetComponent<SpriteRenderer>().sprite.name; }

    [Fact]
    public void Feeding_SevenWantedFoodsWithAToiletBreakThenLevelUp()
    {
        var probe = Stage();
        Clips("koala_eat", "toilet");
        BuildFood<Muscle.FoodUI>();
        Host.StepSeconds(1.5f);
        var game = GameObject.Find("Game").transform;
        var arm = game.Find("Food/Armature(Clone)");
        var mouth = game.Find("Food/boy/mouth");
        Assert.Equal(new Vector3(0, 1.1f, 0), mouth.position);
        Assert.Equal(20, game.Find("Food/foodTable(Clone)/dining_table").childCount);
        var wanted = new List<string>();
        for (int n = 1; n <= 7; n++)
        {
            string want = Wanted();
            Assert.Contains(want, new[] { "steak", "egg", "cheese", "chicken", "beans", "bread", "spinach" });
            Assert.DoesNotContain(want, wanted);
            wanted.Add(want);
            DragSprite(FoodOnTable(want), mouth.position);
            Assert.Equal("eat_boy", Clip(arm));
            Assert.True(Heard("koala_eat"));
            Assert.False(game.Find("Food/popRoot(Clone)").gameObject.activeSelf);
            if (n == 4)
            {
                Host.StepSeconds(3.5f);
                Assert.Equal("naturescall1_boy", Clip(arm));
                var door = game.Find("Food/foodTable(Clone)/wcDoor");
                Scene.Tap(door);
                var curtain = game.Find("Food/ArmatureCurtain(Clone)");
                Assert.True(curtain.gameObject.activeSelf);
                Assert.Equal("naturescall2_boy", Clip(curtain));
                Assert.True(Heard("toilet"));
                Host.StepSeconds(3.5f);
                Assert.False(curtain.gameObject.activeSelf);
                Assert.NotSame(door, game.Find("Food/foodTable(Clone)/wcDoor"));
                Assert.True(game.Find("Food/popRoot(Clone)").gameObject.activeSelf);
            }
            else if (n < 7) Host.StepSeconds(3.5f);
        }
        Host.StepSeconds(2.5f);
        Assert.Equal(1, probe.levelUps);
        Scene.NoErrors();
    }

    // ---- find-the-same, flip-card ----

    /// <summary>A world panel of n tappable cards (SpriteRenderer, BoxCollider2D, SpriteTouch), optional icon/brand faces.</summary>
    static Transform CardPanel(Transform parent, string name, int n, bool faces)
    {
        var panel = Scene.Go(name, parent).transform;
        for (int i = 0; i < n; i++)
        {
            var card = Scene.Add<SpriteRenderer>("item" + i, panel, new Vector3(-5 + 2 * (i % 6), 2.5f - 1.7f * (i / 6), 0));
            card.gameObject.AddComponent<BoxCollider2D>();
            card.gameObject.AddComponent<SpriteTouch>();
            if (faces) { Scene.Add<SpriteRenderer>("icon", card.transform); Scene.Add<SpriteRenderer>("brand", card.transform); }
        }
        return panel;
    }

    static List<IGrouping<string, Transform>> Pairs(Transform panel)
    {
        return panel.Cast<Transform>().Where(t => t.gameObject.activeSelf).GroupBy(t => t.name).ToList();
    }

    static FindSameBase BuildFindSame<T>(int cards) where T : FindSameBase
    {
        CanvasUI();
        var fs = Scene.Go("FindSame", GameObject.Find("Game").transform);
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
        Clips("turnover", "brain", "nerve", "spinalcord");
        var fs = BuildFindSame<NervousSystem.FindSame>(6);
        Host.StepSeconds(1.5f);
        var panel = fs.transform.Find("FindSamePanel");
        var pairs = Pairs(panel);
        Assert.Equal(new[] { "brain", "nerve", "spinalcord" }, pairs.Select(p => p.Key).OrderBy(k => k));
        Assert.All(pairs, p => Assert.Equal(2, p.Count()));
        Assert.Equal("FindSame/brain", "FindSame/" + pairs.First(p => p.Key == "brain").First().GetComponent<SpriteRenderer>().sprite.name);

        Scene.Tap(pairs[0].First());
        Scene.Tap(pairs[1].First());
        Host.StepSeconds(1.2f);
        Assert.True(Heard("turnover"));
        Assert.Equal(Vector3.one, pairs[0].First().localScale);

        foreach (var p in pairs)
        {
            Scene.Tap(p.First());
            Scene.Tap(p.Last());
            Host.StepSeconds(0.6f);
            Assert.True(Heard(p.Key));
            Assert.NotNull(p.Last().Find("Sparkleyellow1(Clone)"));
            Assert.False(p.First().GetComponent<SpriteTouch>().enabled);
            Host.StepSeconds(0.6f);
            Assert.Equal(0, p.First().GetComponent<SpriteRenderer>().color.a, 3);
        }
        Assert.Equal(1, probe.levelUps);
        Assert.Equal(1, PlayerPrefs.GetInt("HintFindSameTimes"));
        Scene.NoErrors();
    }

    static FoodFlipCard BuildFlipCard()
    {
        ArmaturePrefab("common_boy", "eat_boy");
        CanvasUI();
        var game = GameObject.Find("Game").transform;
        Scene.Add<SpriteRenderer>("boy", Scene.Go("Food", game).transform);
        var ff = Scene.Go("FoodFlipCard", game);
        ff.SetActive(false);
        var frame = CardPanel(ff.transform, "FoodFlipCardFrame", 20, true);
        var flip = ff.AddComponent<FoodFlipCard>();
        foreach (var st in frame.GetComponentsInChildren<SpriteTouch>(true))
            st.onClick.AddListener(() => flip.OnSingleTouch(st));
        ff.SetActive(true);
        return flip;
    }

    [Fact]
    public void FlipCard_FiveRoundsOfPairsAreEatenThenLevelUp()
    {
        var probe = Stage();
        Clips("cards_sucess_eat", "turnover", "koala_eat");
        var flip = BuildFlipCard();
        var frame = flip.transform.Find("FoodFlipCardFrame");
        var arm = flip.transform.Find("Armature(Clone)");
        Host.StepSeconds(1.5f);
        Assert.Equal("FlipCard/brand2", "FlipCard/" + frame.GetChild(0).Find("brand").GetComponent<SpriteRenderer>().sprite.name);

        foreach (int pairsInRound in new[] { 1, 2, 4, 8, 10 })
        {
            var pairs = Pairs(frame);
            Assert.Equal(pairsInRound, pairs.Count);
            if (pairsInRound == 2)
            {
                Scene.Tap(pairs[0].First());
                Scene.Tap(pairs[1].First());
                Host.StepSeconds(0.6f);
                Assert.True(Heard("turnover"));
                Host.StepSeconds(0.6f);
                Assert.Equal(305, pairs[0].First().Find("brand").GetComponent<SpriteRenderer>().sortingOrder);
            }
            foreach (var p in pairs)
            {
                Scene.Tap(p.First());
                Scene.Tap(p.Last());
                Host.StepSeconds(0.5f);
                Assert.Equal(p.Key, p.First().Find("icon").GetComponent<SpriteRenderer>().sprite.name);
                Assert.True(Heard("cards_sucess_eat"));
                Assert.False(p.First().gameObject.activeSelf);
                Host.StepSeconds(0.8f);
                Assert.Equal("eat_boy", Clip(arm));
                Host.StepSeconds(0.4f);
                Assert.True(Heard("koala_eat"));
                Host.StepSeconds(0.5f);
            }
            Host.StepSeconds(2.5f);
        }
        Assert.Equal(1, probe.levelUps);
        Assert.Equal(1, PlayerPrefs.GetInt("HintFlipCardTimes"));
        Scene.NoErrors();
    }

    [Fact]
    public void Feeding_AWrongFoodGoesBackAndWaitingMakesHimSad()
    {
        Stage();
        BuildFood<Digestion.FoodUI>();
        Host.StepSeconds(1.5f);
        var game = GameObject.Find("Game").transform;
        var arm = game.Find("Food/Armature(Clone)");
        var pop = game.Find("Food/popRoot(Clone)/pop").GetComponent<SpriteRenderer>();
        string want = Wanted();
        var wrong = game.Find("Food/foodTable(Clone)/dining_table").GetComponentsInChildren<SpriteRenderer>().First(r => r.sprite.name != want).transform;
        var home = wrong.position;
        int order = wrong.GetComponent<SpriteRenderer>().sortingOrder;
        DragSprite(wrong, game.Find("Food/boy/mouth").position);
        Assert.Equal("sad_boy", Clip(arm));
        Host.StepSeconds(1);
        Assert.Equal(home, wrong.position);
        Assert.Equal(order, wrong.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(wrong.GetComponent<SpriteDrag>().enabled);
        Assert.Equal("pop", pop.sprite.name);

        Host.StepSeconds(3);
        Assert.Equal("pop1", pop.sprite.name);
        Assert.Equal("sad_boy", Clip(arm));
        Assert.Equal(want, Wanted());
        Scene.NoErrors();
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(3, false)]
    public void Hints_ShakeTheFirstPairOnlyInTheFirstThreePlays(int played, bool shakes)
    {
        Stage();
        PlayerPrefs.SetInt("HintFindSameTimes", played);
        PlayerPrefs.SetInt("HintFlipCardTimes", played);
        var fs = BuildFindSame<UrinarySystem.FindSame>(8);
        var flip = BuildFlipCard();
        Host.StepSeconds(2.5f);
        var bladders = fs.transform.Find("FindSamePanel").Cast<Transform>().Where(t => t.name == "bladder");
        Assert.Equal(2, bladders.Count());
        Assert.Equal(shakes, bladders.All(t => t.localEulerAngles != Vector3.zero));
        var cards = flip.transform.Find("FoodFlipCardFrame").Cast<Transform>().Where(t => t.gameObject.activeSelf);
        Assert.Equal(shakes, cards.All(t => t.localEulerAngles != Vector3.zero));
        Assert.Equal(shakes ? 3 : played, PlayerPrefs.GetInt("HintFindSameTimes"));
        Assert.Equal(shakes ? 3 : played, PlayerPrefs.GetInt("HintFlipCardTimes"));
        Scene.NoErrors();
    }
}
