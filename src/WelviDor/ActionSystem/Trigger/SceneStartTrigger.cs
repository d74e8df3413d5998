/*
 * Fires when the scene above the control, found through GetParent<SceneControl, StoryControl>,
 * raises onStart. CanRun is redirected to that scene, so the scene's run state gates this trigger
 * in place of the control's.
 */
using System;
using UnityEngine;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Trigger
{
    public class SceneStartTrigger : ActionTrigger
    {
        SceneControl scene;
        IRunable canRun;

        public override void Initialize(ObjectControl control, Action onTriggered, Func<bool> isSuppressed, Action desuppress)
        {
            base.Initialize(control, onTriggered, isSuppressed, desuppress);
            if (!control) return;

            scene = control.GetParent<SceneControl, StoryControl>();
            canRun = scene;
        }

        public override void Enable()
        {
            Disable();
            if (scene) scene.onStart += OnSceneStart;
        }

        public override void Disable()
        {
            if (scene) scene.onStart -= OnSceneStart;
        }

        protected override bool CanRun()
        {
            return canRun != null && canRun.CanRun();
        }

        private void OnSceneStart(SceneControl scene)
        {
            // A start reported for any other scene is ignored, and nothing happens once the stored
            // scene is gone.
            if (!this.scene || this.scene != scene || !CanRun()) return;

            onTriggered?.Invoke();
        }
    }
}
