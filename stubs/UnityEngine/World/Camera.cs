// Stand-in for UnityEngine's Camera (Unity is not available here): screen <-> world maths from the camera's
// position (rotation ignored) and the Screen size; orthographic by default; Render draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;
        float aspectOverride = -1f;

        /// <summary>How many times Render() was called.</summary>
        public int renderCount { get; private set; }

        /// <summary>The enabled camera on an active object tagged "MainCamera", else the first enabled camera on an active object.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var cam in allCameras)
                {
                    if (cam.gameObject.tag == "MainCamera") return cam;
                    if (first == null) first = cam;
                }
                return first;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                var l = new List<Camera>();
                foreach (var c in World.SceneComponents<Camera>(true)) if (c.enabled) l.Add(c);
                return l.ToArray();
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect
        {
            get { return aspectOverride > 0 ? aspectOverride : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { aspectOverride = value; }
        }
        public void Render() { renderCount++; }

        Vector3 Eye { get { return transform != null ? transform.position : Vector3.zero; } }
        // half height / half width of the view in world units at a distance in front of the camera
        float HalfHeight(float dist) { return orthographic ? orthographicSize : Math.Abs(dist) * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z), hw = hh * aspect;
            Vector3 e = Eye;
            return new Vector3(e.x + (v.x * 2f - 1f) * hw, e.y + (v.y * 2f - 1f) * hh, e.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 e = Eye;
            float dist = p.z - e.z;
            float hh = HalfHeight(dist), hw = hh * aspect;
            return new Vector3((p.x - e.x) / hw * 0.5f + 0.5f, (p.y - e.y) / hh * 0.5f + 0.5f, dist);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
    }
}
