// The start: plays the host's part for the first flow of the mini-game flavour. It builds the
// objects of the splash scene (Default) and of the scenes it leads to, steps frames, taps the boy
// and prints what the game does.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Bones2D;

static class Program
{
    /// <summary>
    /// Builds a tappable figure. The root carries a 2 by 4 collider, and its "Armature" child
    /// carries the Armature, an Animator with one-second non-looping clips named by clips, a
    /// "slots" group of named Slot objects, AnimationEventUtil and SexAndSkinSelect. The root stays
    /// inactive while all of this is added, so the components' Awake and OnEnable run only at the
    /// final SetActive(true), when the whole hierarchy and the clips already exist.
    /// </summary>
    static Transform Figure(string name, Vector3 pos, params string[] clips)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        root.transform.position = pos;
        root.AddComponent<BoxCollider2D>().size = new Vector2(2, 4);
        var arm = new GameObject("Armature");
        arm.transform.SetParent(root.transform, false);
        arm.AddComponent<Armature>();
        var clipList = Array.ConvertAll(clips, c => new AnimationClip(c, 1f, false));
        arm.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(clipList) { defaultState = null };
        var slots = new GameObject("slots");
        slots.transform.SetParent(arm.transform, false);
        foreach (var s in new[] { "white", "hair_boy", "hair_girl_1", "hairs_girl_2", "hairs_girl_3", "bro_hairs_g_3",
                                  "bro_hairs_g_2", "hair_girl_2", "body_close", "lower_limbs_close", "forearm_l_close", "forearm_r_close" })
        {
            var slot = new GameObject(s);
            slot.transform.SetParent(slots.transform, false);
            slot.AddComponent<Slot>();
        }
        arm.AddComponent<AnimationEventUtil>();
        arm.AddComponent<SexAndSkinSelect>();
        root.SetActive(true);
        return root.transform;
    }

    /// <summary>
    /// Each scene builder calls this. The MainCamera tag lets Camera.main find the camera, and the
    /// camera sits at z = -10, in front of sprites at z = 0. Inside Program this method's name
    /// hides the Camera type in member access, so Main writes UnityEngine.Camera.main in full.
    /// </summary>
    static void Camera()
    {
        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographic = true;
    }

    /// <summary>
    /// Builds the splash while it is inactive, so Default already has its koala armature, star
    /// animator, star transform and logo when it wakes. The koala's clip and the star's clip each
    /// end with an OnAnimationEnd event carrying the clip's name.
    /// </summary>
    static void BuildDefault()
    {
        Camera();
        var ui = new GameObject("UIManager");
        // The project is set while UIManager is inactive, so it is in place before UIManager's
        // Awake or OnEnable runs.
        ui.SetActive(false);
        ui.AddComponent<UIManager>().project = Project.eProjectMiniGame;
        ui.SetActive(true);
        new GameObject("GameManager").AddComponent<GameManager>();

        var splash = new GameObject("Default");
        splash.SetActive(false);
        var d = splash.AddComponent<Default>();
        var koala = new GameObject("koala");
        koala.AddComponent<Armature>();
        var koalaClip = new AnimationClip("newAnimation", 1.5f, false,
            new AnimationEvent { time = 1.5f, functionName = "OnAnimationEnd", stringParameter = "newAnimation" });
        koala.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(koalaClip);
        koala.transform.SetParent(splash.transform);
        d.armatureKola = koala.GetComponent<Armature>();
        var star = new GameObject("star");
        star.transform.SetParent(splash.transform);
        var starClip = new AnimationClip("Star", 1f, false,
            new AnimationEvent { time = 1f, functionName = "OnAnimationEnd", stringParameter = "Star" });
        d.starAnimator = star.AddComponent<Animator>();
        d.starAnimator.runtimeAnimatorController = new RuntimeAnimatorController(starClip) { defaultState = null };
        d.star = star.transform;
        var logo = new GameObject("logo").AddComponent<SpriteRenderer>();
        logo.transform.SetParent(splash.transform);
        // The logo starts fully transparent.
        logo.color = new Color(1, 1, 1, 0);
        d.logo = logo;
        // An animation event calls methods on the Animator's own GameObject, not on Default's
        // parent object. A relay on each animated object passes the event on.
        koala.AddComponent<DefaultRelay>().target = d;
        star.AddComponent<DefaultRelay>().target = d;
        splash.SetActive(true);
    }

    /// <summary>
    /// Kept static so Main can reach the boy after the Home scene's builder has run.
    /// </summary>
    static Home home;

    static void BuildHome()
    {
        Camera();
        var go = new GameObject("Home");
        home = go.AddComponent<Home>();
        home.boy = Figure("boy", new Vector3(-3, 0, 0), "common_boy", "wave_boy");
        home.girl = Figure("girl", new Vector3(3, 0, 0), "common_boy", "wave_yel_girl");
        foreach (var t in new[] { home.boy, home.girl })
        {
            var st = t.gameObject.AddComponent<SpriteTouch>();
            // st is declared inside the loop body, so each listener captures its own figure's
            // SpriteTouch and passes that one to Home.
            st.onClick.AddListener(() => home.OnSpriteTouchClick(st));
        }
    }

    /// <summary>
    /// The four skin objects are created in names order. The named renderer fields take them by
    /// index: 0 yello, 1 white, 2 black, 3 brown. Everything is filled in while the object is
    /// inactive, so ColorSelect wakes with all of it set.
    /// </summary>
    static void BuildColorSelect()
    {
        Camera();
        var cs = new GameObject("ColorSelect");
        cs.SetActive(false);
        var c = cs.AddComponent<ColorSelect>();
        var colors = new GameObject("Colors");
        colors.transform.SetParent(cs.transform);
        string[] names = { "yello", "white", "black", "brown" };
        c.skinColors = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            var skin = new GameObject(names[i]);
            skin.transform.SetParent(colors.transform);
            skin.AddComponent<SpriteRenderer>();
            skin.AddComponent<BoxCollider2D>();
            c.skinColors[i] = skin.transform;
        }
        c.yelloSkin = c.skinColors[0].GetComponent<SpriteRenderer>();
        c.whiteSkin = c.skinColors[1].GetComponent<SpriteRenderer>();
        c.blackSkin = c.skinColors[2].GetComponent<SpriteRenderer>();
        c.brownSkin = c.skinColors[3].GetComponent<SpriteRenderer>();
        cs.SetActive(true);
    }

    static void Main()
    {
        // Any request for "Prefabs/Lock" gets a new empty object named "Lock".
        Host.Prefab("Prefabs/Lock", () => new GameObject("Lock"));
        Host.RegisterScene("Default", BuildDefault);
        Host.RegisterScene("Home", BuildHome);
        Host.RegisterScene("ColorSelect", BuildColorSelect);
        // This scene is registered but builds nothing.
        Host.RegisterScene("BodyPartSelect", () => { });
        SceneManager.sceneLoaded += (s, mode) => Console.WriteLine($"[{Time.time:0.00}s] scene: {s.name}");

        // The loop that follows steps until the active scene is no longer Default, or until game
        // time reaches 10 s, so a splash that never moves on still ends the run.
        Host.LoadScene("Default");
        while (SceneManager.GetActiveScene().name == "Default" && Time.time < 10) Host.Step();

        Host.Step(2);
        Console.WriteLine($"[{Time.time:0.00}s] tap on the boy");
        // Converts the boy's world position to screen space, so the tap lands inside his 2 by 4
        // collider.
        Host.Tap(UnityEngine.Camera.main.WorldToScreenPoint(home.boy.position));
        // Printed before the wait, so it can be compared with the value printed once Home is left
        // or game time reaches 20 s.
        Console.WriteLine($"[{Time.time:0.00}s] GameData.sex = {GameData.instance.sex}");
        while (SceneManager.GetActiveScene().name == "Home" && Time.time < 20) Host.Step();
        Console.WriteLine($"[{Time.time:0.00}s] GameData.sex = {GameData.instance.sex}");
        // Prints the messages of the exceptions Host collected during the run.
        foreach (var e in Host.exceptions) Console.WriteLine("error: " + e.Message);
    }
}

/// <summary>The host's wiring of the splash's animation events: the clips' end events reach Default.</summary>
class DefaultRelay : MonoBehaviour
{
    /// <summary>
    /// Set by BuildDefault before the splash is activated. An event arriving with no target would
    /// throw.
    /// </summary>
    public Default target;
    void OnAnimationEnd(AnimationEvent ae) { target.OnAnimationEnd(ae); }
}
