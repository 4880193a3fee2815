// Stand-in for UnityEngine.LayerMask (Unity engine, not available here): the members the game's scripts use.
namespace UnityEngine
{
    // A 32-bit mask of layers. Layer names come from a static table with Unity's built-in layers;
    // the host registers the game's own layers with DefineLayer.
    public struct LayerMask
    {
        private static readonly string[] s_Names = CreateTable();

        private int m_Mask;

        private static string[] CreateTable()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public static void DefineLayer(int index, string name)
        {
            if (index < 0 || index > 31)
            {
                throw new System.ArgumentOutOfRangeException("index", "Layer index must be between 0 and 31.");
            }
            s_Names[index] = string.IsNullOrEmpty(name) ? null : name;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer index for a name, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] != null && s_Names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // The mask with the bits of every named layer set; unknown names are ignored.
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new System.ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
