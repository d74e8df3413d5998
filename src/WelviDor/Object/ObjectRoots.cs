/*
 * Holds serialized references to the 2D canvas, 3D canvas and 3D object roots, and can remove the
 * GraphicRaycaster from both canvases so they stop taking UI raycasts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.Object
{
    [Serializable]
    public class ObjectRoots
    {
        public RectTransform canvas2D;
        public RectTransform canvas3D;
        public Transform object3D;

        public void DestroyUnneedComponents()
        {
            var graphicRayCaster = canvas2D.GetComponent<GraphicRaycaster>();
            if (graphicRayCaster)
                GameObject.Destroy(graphicRayCaster);

            graphicRayCaster = canvas3D.GetComponent<GraphicRaycaster>();
            if (graphicRayCaster)
                GameObject.Destroy(graphicRayCaster);
        }
    }
}
