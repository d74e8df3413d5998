// Stand-in for Unity's LayerMask struct.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get => m_Mask;
            // The setter is internal here, while Unity's value setter is public.
            internal set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
    }
}
