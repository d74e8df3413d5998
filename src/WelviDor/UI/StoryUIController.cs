/*
 * Shows a scene change with two SceneUI slots. sceneB gets the incoming scene, offset by the
 * canvas size, and sceneA gets the outgoing scene at the origin; each takes its layers, material
 * and render texture from SceneUIFactory. The incoming scene's transition then animates both and
 * calls Complete. Complete resets both scenes to the default layers, drops their textures, hides
 * and clears both slots, and raises onShowCompleted. Without an incoming scene, Complete runs at
 * once.
 */
using UnityEngine;

using WelviDor.ControlSystem;
using WelviDor.TransitionSystem;

namespace WelviDor.UI
{
    public class StoryUIController : Singleton<StoryUIController>
    {
        [SerializeField] private RectTransform canvas;
        [SerializeField] private SceneUI sceneA;
        [SerializeField] private SceneUI sceneB;

        public System.Action onShowCompleted;


        public void ShowScene(SceneControl to, SceneControl from)
        {
            DevLogger.Log($"{nameof(StoryUIController)}.{nameof(ShowScene)}() : to={to?.name} from={from?.name}");
            
            // Offset by the canvas size, so a 1920x1080 canvas places the slot at (1920, 1080, 0)
            // before the transition moves it.
            SceneUI sceneUIForTo = InitScene(
                to, sceneB, canvas.sizeDelta,
                SceneUIFactory.Instance.nextSceneLayers,
                SceneUIFactory.Instance.nextMaterial,
                SceneUIFactory.Instance.nextTexture
            );

            SceneUI sceneUIForFrom = InitScene(
                from, sceneA, Vector2.zero,
                SceneUIFactory.Instance.currentSceneLayers,
                SceneUIFactory.Instance.currentMaterial,
                SceneUIFactory.Instance.currentTexture
            );

            // A missing from scene is allowed and passes a null slot to the transition; a missing
            // to scene skips the transition.
            if (sceneUIForTo == null)
            {
                Complete();
                return;
            }
            
            to.transition.Run(canvas.sizeDelta, sceneUIForTo, sceneUIForFrom, Complete);
        }

        private SceneUI InitScene(
            SceneControl scene, SceneUI sceneUI, Vector2 position, 
            SceneLayers layers, Material material, RenderTexture texture)
        {
            // Unity's bool check, so a destroyed scene counts as missing too.
            if(!scene) return null;
            
            scene.SetLayers(layers);
            scene.SetTexture(texture);
            scene.Show(false);
            sceneUI.rectTransform.anchoredPosition3D = position;
            sceneUI.Initialize(scene, material);
            sceneUI.Show();
            return sceneUI;
        }

        private void Clear(SceneUI sceneUI)
        {
            // A slot that never received a scene is still cleared and hidden.
            if(sceneUI.scene)
            {
                sceneUI.scene.SetLayers(SceneUIFactory.Instance.defaultLayers);
                sceneUI.scene.SetTexture(null);
                sceneUI.scene.Hide();
            }

            sceneUI.Clear();
            sceneUI.Hide();
        }

        private void Complete()
        {
            Clear(sceneA);
            Clear(sceneB);
            onShowCompleted?.Invoke();
        }
    }
}
