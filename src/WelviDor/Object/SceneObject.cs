/*
 * Holds a scene's background root, image and camera, its main camera object, object roots and
 * gestures. SetLayers and SetTexture configure both cameras together, and DoUpdate polls every
 * gesture.
 */
using UnityEngine;

namespace WelviDor.Object
{
    public class SceneObject : MonoObject
    {
        [SerializeField]
        private Transform  m_backgroundRoot;
        [SerializeField]
        private ImageObject m_backgroundImage;
        [SerializeField]
        private Camera     m_backgroundCamera;
        [SerializeField]
        private CameraObject m_camera;
        [SerializeField]
        private ObjectRoots  m_roots     = new ObjectRoots();
        [SerializeField]
        private Gestures.Gesture[] m_gestures;

        public Transform   backgroundRoot  => m_backgroundRoot;
        public ImageObject backgroundImage => m_backgroundImage;
        public Camera      backgroundCamera=> m_backgroundCamera;
        public CameraObject camera         => m_camera;

        public ObjectRoots roots       => m_roots;
        public Gestures.Gesture[] gestures => m_gestures;

        /// <summary>
        /// Extends the layer change to the three root objects only; SetLayers handles the
        /// background.
        /// </summary>
        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);

            SetLayer(layer, roots.object3D, roots.canvas3D, roots.canvas2D);
        }

        /// <summary>
        /// layers.background serves twice: cast to int as the background camera's culling mask, and
        /// turned by ToLayer into the layer of the background root and image. The main camera gets
        /// layers.cullingMask.
        /// </summary>
        public void SetLayers(SceneLayers layers)
        {
            backgroundCamera.cullingMask = (int)layers.background;
            var layer = layers.background.ToLayer();
            backgroundRoot.gameObject.layer = layer;
            backgroundImage.SetLayer(layer);
            camera.camera.cullingMask = (int)layers.cullingMask;
        }

        /// <summary>
        /// Both cameras render into the same texture.
        /// </summary>
        public void SetTexture(RenderTexture texture)
        {
            backgroundCamera.targetTexture = texture;
            camera.camera.targetTexture     = texture;
        }

        public override void DoUpdate()
        {

            for (int i = 0; i < m_gestures.Length; i++)
            {
                // do update to get gesture info: ex, position, direction, ...
                m_gestures[i].DoUpdate();
            }
        }
    }
}
