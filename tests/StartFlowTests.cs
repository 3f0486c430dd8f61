/*
 * Drives the two opening screens through taps. A home screen gives each character a SpriteTouch
 * whose click is routed back into Home. A skin picker is built from four collider-backed sprites,
 * each with a hidden mark child. Each test registers a callback for the scene it expects to load,
 * builds the screen and steps frames before tapping. It then checks the shared GameData.instance
 * choice and the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartFlowTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a reset scene.
    /// </summary>
    public StartFlowTests() { Scene.Reset(); }

    /// <summary>
    /// Assembles the home screen by hand: a camera, the Home component, and two characters three
    /// units either side of the origin.
    /// </summary>
    static Home BuildHome()
    {
        Scene.Camera();
        var home = Scene.Add<Home>("Home");
        home.boy = Scene.Character("boy", null, new Vector3(-3, 0, 0), "common_boy", "wave_boy");
        home.girl = Scene.Character("girl", null, new Vector3(3, 0, 0), "common_boy", "wave_yel_girl");
        foreach (var t in new[] { home.boy, home.girl })
        {
            var st = t.gameObject.AddComponent<SpriteTouch>();
            // st is declared inside the loop, so each listener passes its own character's
            // SpriteTouch to OnSpriteTouchClick.
            st.onClick.AddListener(() => home.OnSpriteTouchClick(st));
        }
        return home;
    }

    [Fact]
    public void TappingTheGirlWavesThenLoadsColorSelect()
    {
        bool built = false;
        // The callback sets built when ColorSelect is loaded, so the later assert shows the load
        // really went through.
        Host.RegisterScene("ColorSelect", () => built = true);
        var home = BuildHome();
        Host.Step(2);
        Scene.Tap(home.girl);
        Assert.Equal(Sex.eGirl, GameData.instance.sex);
        // The boy's SpriteTouch is already disabled at the moment of the tap, before any time
        // passes.
        Assert.False(home.boy.GetComponent<SpriteTouch>().enabled);
        // The scene switch is only expected after a second of play, so built and the active scene
        // are checked after stepping one second.
        Host.StepSeconds(1f);
        Assert.True(built);
        Assert.Equal("ColorSelect", SceneManager.GetActiveScene().name);
        Scene.NoErrors();
    }

    static ColorSelect BuildColorSelect()
    {
        Scene.Camera();
        // The lock prefab must exist, because the test later finds a [LOCK] child under the locked
        // skin.
        Scene.LockPrefab();
        var cs = Scene.Add<ColorSelect>("ColorSelect");
        var colors = Scene.Go("Colors", cs.transform);
        string[] names = { "yello", "white", "black", "brown" };
        cs.skinColors = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Skins sit three units apart from x = -4.5, giving -4.5, -1.5, 1.5 and 4.5; each gets
            // a collider for taps and a disabled mark child.
            var skin = Scene.Add<SpriteRenderer>(names[i], colors.transform, new Vector3(-4.5f + 3 * i, 0, 0));
            skin.gameObject.AddComponent<BoxCollider2D>();
            Scene.Add<SpriteRenderer>("mark", skin.transform).enabled = false;
            cs.skinColors[i] = skin.transform;
        }
        // The named skin fields are filled in the same order as skinColors, so index 0 is the
        // yellow skin.
        cs.yelloSkin = cs.skinColors[0].GetComponent<SpriteRenderer>();
        cs.whiteSkin = cs.skinColors[1].GetComponent<SpriteRenderer>();
        cs.blackSkin = cs.skinColors[2].GetComponent<SpriteRenderer>();
        cs.brownSkin = cs.skinColors[3].GetComponent<SpriteRenderer>();
        return cs;
    }

    [Fact]
    public void AFreeSkinIsChosenAndALockedOneIsNot()
    {
        bool built = false;
        Host.RegisterScene("BodyPartSelect", () => built = true);
        // Sex is set before building because the test expects the girl sprite set, girl_yel, on
        // the yellow skin.
        GameData.instance.sex = Sex.eGirl;
        var cs = BuildColorSelect();
        Host.Step(2);
        Assert.Equal("girl_yel", cs.yelloSkin.sprite.name);
        Assert.Null(cs.skinColors[0].Find("[LOCK]"));
        Assert.NotNull(cs.skinColors[2].Find("[LOCK]"));

        // Tapping the locked third skin, index 2, neither loads BodyPartSelect nor changes the
        // skin from normal.
        Scene.Tap(cs.skinColors[2]);
        Host.Step(2);
        Assert.False(built);
        Assert.Equal(SkinColour.normal, GameData.instance.skin);

        // The free first skin sets eYello and loads the next scene within one frame.
        Scene.Tap(cs.skinColors[0]);
        Host.Step(1);
        Assert.Equal(SkinColour.eYello, GameData.instance.skin);
        Assert.True(built);
        Scene.NoErrors();
    }
}
