// Stand-in for the Unity engine's own per-frame world work (Unity is not available here): the host's input,
// layer and web cam setters, a live-texture count, and the hook that advances input edges, animators,
// bodies and triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Mouse (button 0) state for the following frames; Down/Up edges show on the first frame that sees a change.</summary>
        public static void SetMouse(Vector3 screenPos, bool held) { World.Hook(); Input.hostMouse = screenPos; Input.hostButtons[0] = held; }
        /// <summary>Press at screenPos for one frame and release it the next (steps 2 frames).</summary>
        public static void Tap(Vector3 screenPos)
        {
            SetMouse(screenPos, true);
            Step(1);
            SetMouse(screenPos, false);
            Step(1);
        }
        public static void SetKey(KeyCode key, bool held) { World.Hook(); if (held) Input.hostKeys.Add(key); else Input.hostKeys.Remove(key); }
        /// <summary>Layer table for LayerMask.NameToLayer/LayerToName: index = layer number (up to 32).</summary>
        public static void SetLayers(params string[] names)
        {
            World.Hook();
            LayerMask.layerNames = new string[32];
            for (int i = 0; i < names.Length && i < 32; i++) LayerMask.layerNames[i] = names[i] ?? "";
        }
        /// <summary>The camera devices WebCamTexture.devices lists.</summary>
        public static void SetWebCams(params WebCamDevice[] devices) { World.Hook(); WebCamTexture.hostDevices = devices ?? new WebCamDevice[0]; }
        /// <summary>How many textures of type T made since the last reset are not destroyed.</summary>
        public static int LiveTextures<T>() where T : Texture { return Texture.made.FindAll(t => t is T && Object.IsAlive(t)).Count; }
    }

    /// <summary>Subscribes once to the host's frame events and does the engine's world work in them.</summary>
    internal static class World
    {
        static bool hooked;

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Host.OnFrameStart += Input.FrameStart;
            Host.OnAnimate += Animator.AnimateAll;
            Host.OnPhysics += Physics2D.Simulate;
            Host.OnReset += ResetAll;
        }

        static void ResetAll()
        {
            Input.ResetState();
            Screen.width = 1334; Screen.height = 750; Screen.dpi = 160f;
            LayerMask.layerNames = LayerMask.DefaultLayers();
            Physics2D.ResetState();
            WebCamTexture.hostDevices = new WebCamDevice[0];
            RenderTexture.active = null;
            Texture.made.Clear();
        }

        /// <summary>Every component of type T on live scene (non-asset) objects, inactive ones included.</summary>
        internal static List<T> SceneComponents<T>(bool activeOnly) where T : Component
        {
            var list = new List<T>();
            foreach (var go in Host.AllSceneObjects())
            {
                if (!Object.IsAlive(go) || (activeOnly && !go.activeInHierarchy)) continue;
                foreach (var c in go.GetComponents<T>()) list.Add(c);
            }
            return list;
        }
    }
}
