// Stand-in for the Bones2D plug-in (a DragonBones armature renderer, not available here): Armature,
// Slot, SpriteFrame and its texture frames. The armature's animation is the Unity Animator on it; slots
// show one of their child displays; a sprite frame shows a named frame of its texture atlas.
// (Bones2D.AnimEvent / EventData are the project's own, in src/Bones2D/AnimEvent.cs.)
using System;
using UnityEngine;

namespace Bones2D
{
    /// <summary>The armature root: its Animator plays the clips; sorting applies to every renderer under it.</summary>
    [DisallowMultipleComponent]
    public class Armature : MonoBehaviour
    {
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;

        /// <summary>The Animator on this object (or else the first under it).</summary>
        public Animator animator
        {
            get
            {
                Animator a = GetComponent<Animator>();
                if (a == null) a = GetComponentInChildren<Animator>(true);
                return a;
            }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set
            {
                m_SortingLayerName = value;
                foreach (var r in GetComponentsInChildren<Renderer>(true)) r.sortingLayerName = value;
            }
        }

        /// <summary>Moves every renderer under the armature by the change, keeping their order among themselves.</summary>
        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set
            {
                int delta = value - m_SortingOrder;
                m_SortingOrder = value;
                if (delta != 0) foreach (var r in GetComponentsInChildren<Renderer>(true)) r.sortingOrder += delta;
            }
        }
    }

    /// <summary>A slot of the armature: its child objects are its displays, and displayIndex picks the one
    /// shown (-1 shows none).</summary>
    public class Slot : MonoBehaviour
    {
        [SerializeField] int m_DisplayIndex;

        public int displayIndex
        {
            get { return m_DisplayIndex; }
            set { m_DisplayIndex = value; UpdateDisplay(); }
        }

        /// <summary>Shows the display at displayIndex again (after the index was changed behind its back).</summary>
        public void UpdateSlot() { UpdateDisplay(); }

        void UpdateDisplay()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                bool show = i == m_DisplayIndex;
                if (child.activeSelf != show) child.SetActive(show);
            }
        }
    }

    /// <summary>One picture of a texture atlas, by name (the stand-in carries the Sprite it stands for).</summary>
    [Serializable]
    public class TextureFrame
    {
        public string name;
        public Sprite sprite;

        public TextureFrame(string name, Sprite sprite = null) { this.name = name; this.sprite = sprite; }
    }

    /// <summary>The frames of an atlas, looked up by name.</summary>
    public class TextureFrames : UnityEngine.Object
    {
        public TextureFrame[] frames = new TextureFrame[0];

        public TextureFrames(params TextureFrame[] frames) { this.frames = frames ?? new TextureFrame[0]; }

        /// <summary>The frame of that name, or null.</summary>
        public TextureFrame GetTextureFrame(string name)
        {
            if (frames == null) return null;
            foreach (var f in frames) if (f != null && f.name == name) return f;
            return null;
        }
    }

    /// <summary>A display showing one frame of its atlas; setting frame shows that picture (on the
    /// SpriteRenderer of the same object, when there is one).</summary>
    public class SpriteFrame : MonoBehaviour
    {
        public TextureFrames textureFrames;
        [SerializeField] TextureFrame m_Frame;

        public TextureFrame frame
        {
            get { return m_Frame; }
            set { m_Frame = value; UpdateFrame(); }
        }

        void UpdateFrame()
        {
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null && m_Frame != null && m_Frame.sprite != null) sr.sprite = m_Frame.sprite;
        }
    }
}
