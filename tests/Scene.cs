// The host's part for the tests: builds the objects a scene or prefab would hold and resets the
// engine and the game's own singletons between tests.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Bones2D;
using Xunit;

// The engine is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The level's "Game" object where a test only needs to hear the "LevelUp" messages.</summary>
public class GameProbe : MonoBehaviour
{
    public int levelUps;
    void LevelUp() { levelUps++; }
}

public static class Scene
{
    /// <summary>Slots the character armature carries (SexAndSkinSelect and AnimationEventUtil look them up).</summary>
    public static readonly string[] CharacterSlots = {
        "white", "hair_boy", "hair_girl_1", "hairs_girl_2", "hairs_girl_3", "bro_hairs_g_3", "bro_hairs_g_2",
        "hair_girl_2", "body_close", "lower_limbs_close", "forearm_l_close", "forearm_r_close" };

    public static void Reset()
    {
        Host.Reset();
        typeof(GameData).GetField("inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UnityEngine.Random.InitState(1);
    }

    public static Camera Camera()
    {
        var cam = Go("Main Camera", null, new Vector3(0, 0, -10)).AddComponent<UnityEngine.Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.orthographic = true;
        return cam;
    }

    /// <summary>A mini game's stage: the camera, the particle prefabs it shows and the "Game" object.</summary>
    public static GameProbe Stage(params string[] particles)
    {
        Camera();
        foreach (var p in particles.Length > 0 ? particles : new[] { "InLevel" })
            Host.Prefab("Particle/Prefab/" + p, () => Add<Particle2DSystem>(p).gameObject);
        return Add<GameProbe>("Game");
    }

    public static GameObject Go(string name, Transform parent = null, Vector3 localPos = default(Vector3))
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPos;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, Vector3 localPos = default(Vector3)) where T : Component
    {
        return Go(name, parent, localPos).AddComponent<T>();
    }

    /// <summary>A UI object with a RectTransform of the given size.</summary>
    public static RectTransform UI(string name, Transform parent = null, float w = 100, float h = 100)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>Builds the UI nodes of a path under root; a node's name gives its component (btn_ a Button with
    /// an Image, txt/Text/Price a Text, toggle_/Model/..minutes a Toggle that is on).</summary>
    public static Transform Node(Transform root, string path)
    {
        Transform t = root;
        foreach (var n in path.Split('/'))
        {
            var c = t.Find(n);
            if (c == null)
            {
                c = UI(n, t);
                if (n.StartsWith("btn_")) { c.gameObject.AddComponent<Image>(); c.gameObject.AddComponent<Button>(); }
                else if (n.StartsWith("txt") || n == "Price" || n == "Text") c.gameObject.AddComponent<Text>();
                else if (n.StartsWith("toggle_") || n == "Model" || n.EndsWith("minutes")) c.gameObject.AddComponent<Toggle>().isOn = true;
            }
            t = c;
        }
        return t;
    }

    /// <summary>A screen-sized overlay canvas, with an EventSystem in the scene.</summary>
    public static RectTransform Canvas(string name = "Canvas")
    {
        var rt = UI(name, null, Screen.width, Screen.height);
        rt.gameObject.AddComponent<Canvas>();
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        if (UnityEngine.Object.FindObjectOfType<EventSystem>() == null) Add<EventSystem>("EventSystem");
        return rt;
    }

    public static AnimationClip Clip(string name, float length = 1f, bool loop = false)
    {
        return new AnimationClip(name, length, loop);
    }

    /// <summary>
    /// The boy/girl figure: root (tappable, with SpriteTouch) / "Armature" (Armature, Animator with the clips,
    /// AnimationEventUtil, SexAndSkinSelect) / "slots" with every character slot. The first clip is the idle one.
    /// </summary>
    public static Transform Character(string name, Transform parent, Vector3 pos, params string[] clips)
    {
        var root = Go(name, parent, pos);
        root.SetActive(false);
        root.AddComponent<BoxCollider2D>().size = new Vector2(2, 4);
        var arm = Go("Armature", root.transform);
        arm.AddComponent<Armature>();
        var anim = arm.AddComponent<Animator>();
        var list = new AnimationClip[clips.Length];
        for (int i = 0; i < clips.Length; i++) list[i] = Clip(clips[i]);
        anim.runtimeAnimatorController = new RuntimeAnimatorController(list);
        anim.runtimeAnimatorController.defaultState = null;
        var slots = Go("slots", arm.transform);
        foreach (var s in CharacterSlots) Go(s, slots.transform).AddComponent<Slot>();
        arm.AddComponent<AnimationEventUtil>();
        arm.AddComponent<SexAndSkinSelect>();
        root.SetActive(true);
        return root.transform;
    }

    /// <summary>The level-up celebration prefab (LevelUp2 with one balloon) and its particle.</summary>
    public static void LevelUpAssets()
    {
        Host.Prefab("Particle/Prefab/InLevel", () => Scene.Go("InLevel")).AddComponent<Particle2DSystem>().playOnAwake = false;
        Host.Prefab("Prefabs/LevelUp2/LevelUp2", () =>
        {
            var root = Scene.Go("LevelUp2");
            var lu = root.AddComponent<LevelUp2>();
            var balloons = Scene.Go("balloons", root.transform);
            var b = Scene.Add<SpriteRenderer>("balloon", balloons.transform, new Vector3(0, 6, 0));
            b.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            b.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
            b.gameObject.AddComponent<SpriteTouch>();
            lu.bubblePrefab = b.transform;
            lu.koala = Scene.Add<SpriteRenderer>("koala", root.transform);
            return root;
        });
    }

    /// <summary>The lock overlay prefab the locks instantiate.</summary>
    public static void LockPrefab()
    {
        Host.Prefab("Prefabs/Lock", () => Go("Lock"));
    }

    /// <summary>Taps the world point of a transform through the mouse (press one frame, release the next).</summary>
    public static void Tap(Transform t)
    {
        Host.Tap(UnityEngine.Camera.main.WorldToScreenPoint(t.position));
    }

    public static void NoErrors()
    {
        if (Host.exceptions.Count > 0) throw new Exception("game code threw", Host.exceptions[0]);
    }
}
