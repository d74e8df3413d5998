/*
 * Serializable bundle of the layer masks a scene uses for camera culling, background and controls.
 */
using System;
using UnityEngine;

namespace WelviDor
{
    [Serializable]
    public struct SceneLayers
    {
        public LayerMask cullingMask;
        public LayerMask background;
        public LayerMask controls;
    }
}
