// Stand-in for Unity's LayerMask (UnityEngine): a bit mask of layers, with Unity's built-in layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (!string.IsNullOrEmpty(layerName))
                for (int i = 0; i < s_Names.Length; i++) if (s_Names[i] == layerName) return i;
            return -1;
        }
    }
}
