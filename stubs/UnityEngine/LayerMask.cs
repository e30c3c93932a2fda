// Stand-in for the Unity engine (UnityEngine.LayerMask): layer names come from the host's project settings.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        internal static readonly string[] sNames = new string[32];

        static LayerMask() { ResetNames(); }

        internal static void ResetNames()
        {
            for (int i = 0; i < 32; i++) sNames[i] = "";
            sNames[0] = "Default";
            sNames[1] = "TransparentFX";
            sNames[2] = "Ignore Raycast";
            sNames[4] = "Water";
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (sNames[i] == layerName && layerName != "") return i;
            return -1;
        }
    }
}
