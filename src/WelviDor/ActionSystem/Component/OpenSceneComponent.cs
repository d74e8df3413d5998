/*
 * Switches the story's scene when the action starts: a positive direction goes to the next scene,
 * a negative one to the previous, and zero goes to the scene whose id is in customTargetId.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public class OpenSceneComponent : ActionComponent
    {
        [DefaultValue(0)]
        public int direction = 0;

        private StoryControl story;

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "direction":
                    {
                        // int.TryParse writes 0 on failure, which selects the custom scene.
                        int.TryParse(value, out direction);
                        break;
                    }
                default:
                    {
                        base.SetProperty(ref key, ref value);
                        break;
                    }
            }
        }

        public override void Initialize(ObjectControl control)
        {
            base.Initialize(control);
            // customTargetId names a scene, not a control, so the story comes from the own control.
            if (!control) return;
            story = control.GetParent<StoryControl>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!story) return;
            if (direction == 0)
            {
                // With direction 0 and no target id, starting the action changes nothing.
                if (customTargetId != null) story.toCustomScene?.Invoke(customTargetId.Value);
            }
            else if (direction > 0) story.toNextScene?.Invoke();
            else story.toPreviousScene?.Invoke();
        }
    }
}
