/*
 * For a world-space canvas with a camera, sizes the canvas once in Awake to cover the screen. It
 * then keeps the canvas scaled in proportion to the camera's orthographic size. Awake records the
 * starting size and local scale, and a UniRx observer polls orthographicSize and passes each
 * change to Scale. Other render modes, or a missing camera, leave the canvas untouched.
 */
using System;
using UnityEngine;
using UniRx;

namespace WelviDor.UI
{
    [RequireComponent(typeof(Canvas))]
    public class WorldspaceCanvasResizer : UIBehaviour
    {
        private float orthographicSize = 5f;

        private Canvas m_canvas;

        public Canvas canvas
        {
            get
            {
                if (!m_canvas) m_canvas = GetComponent<Canvas>();
                return m_canvas;
            }
        }
        private Vector3 scale;

        private void Awake()
        {
            if (!IsWorldSpace()) return;

            Resize();

            orthographicSize = canvas.worldCamera.orthographicSize;
            scale = canvas.transform.localScale;
            // AddTo(this) ends the observation when this component's GameObject is destroyed.
            canvas.worldCamera
                .ObserveEveryValueChanged(x => x.orthographicSize)
                .Subscribe(Scale)
                .AddTo(this);
        }

        private void Scale(float newOrthographicSize)
        {
            // For example, a starting size of 5 and a new size of 10 give a ratio of 2, doubling
            // the recorded scale; a starting size of zero keeps the ratio at 1.
            float ratio = Mathf.Approximately(orthographicSize, 0f) ? 1f : newOrthographicSize / orthographicSize;
            canvas.transform.localScale = scale * ratio;
        }

        private void Resize()
        {
            Camera renderCamera = canvas.worldCamera;
            Vector3 distance = canvas.transform.position - renderCamera.transform.position;
            Vector3 screenCorner = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, distance.z);
            // With the camera centred at x=y=0, the top-right screen corner at the canvas depth
            // lies at half the visible width and height, so doubling gives the full size.
            rectTransform.sizeDelta = renderCamera.ScreenToWorldPoint(screenCorner) * 2f;
        }

        private bool IsWorldSpace()
        {
            return canvas.renderMode == RenderMode.WorldSpace && canvas.worldCamera;
        }
    }
}
