// Stand-in for Unity's Renderer family (UnityEngine): materials, enabled, visibility against the cameras; no drawing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        private bool m_WasVisible;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>True while enabled on an active object whose position lies inside the view of an enabled camera that renders its layer.</summary>
        public bool isVisible
        {
            get
            {
                // Unity tests the renderer's bounds against each camera's view, scene cameras
                // included; this stub tests only the transform position against Camera.allCameras,
                // so a large object whose pivot lies off screen reads as invisible.
                if (!m_Enabled || !gameObject.activeInHierarchy) return false;
                Vector3 p = transform.position;
                foreach (Camera cam in Camera.allCameras)
                {
                    if (cam == null || !cam.enabled || (cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
                    Vector3 v = cam.WorldToViewportPoint(p);
                    if (v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane) return true;
                }
                return false;
            }
        }

        // Arrays are replaced, never changed in place, so copies made by Instantiate do not share edits.
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { Material[] m = CopyMaterials(Math.Max(1, m_Materials.Length)); m[0] = value; m_Materials = m; }
        }

        public Material[] sharedMaterials
        {
            get { return CopyMaterials(m_Materials.Length); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The first material, copied into an instance owned by this renderer on first use (as Unity does).</summary>
        public Material material
        {
            get { InstanceSlots(1); return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { InstanceSlots(m_Materials.Length); return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        private Material[] CopyMaterials(int length)
        {
            Material[] m = new Material[length];
            Array.Copy(m_Materials, m, Math.Min(length, m_Materials.Length));
            return m;
        }

        private void InstanceSlots(int count)
        {
            Material[] m = null;
            for (int i = 0; i < count && i < m_Materials.Length; i++)
            {
                Material src = m_Materials[i];
                if (src == null || ReferenceEquals(src.m_Owner, this)) continue;
                if (m == null) m = CopyMaterials(m_Materials.Length);
                m[i] = new Material(src) { name = src.name + " (Instance)", m_Owner = this };
            }
            if (m != null) m_Materials = m;
        }

        internal override void OnActiveChanged(bool active) { if (!active) m_WasVisible = false; }

        internal override void InternalUpdate(float deltaTime)
        {
            bool visible = isVisible;
            if (visible == m_WasVisible) return;
            m_WasVisible = visible;
            SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        private float m_Time = 5f, m_StartWidth = 1f, m_EndWidth = 1f;
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
    }
}
