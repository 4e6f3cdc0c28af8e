// Stand-in for Unity's LayerMask: a bit mask of layers, convertible to int.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
    }
}
