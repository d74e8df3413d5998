/*
 * Shows and runs its control when the action starts, while Initialize and Deinitialize stop and
 * hide it. When the action stops, the control is hidden again only if hideOnStop is set; otherwise
 * it stays shown.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    public class ShowComponent : ActionComponent
    {
        [DefaultValue(false)]
        public bool hideOnStop = false;

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "hideOnStop":
                    {
                        // bool.TryParse writes false on failure, so the control stays shown after
                        // stop.
                        bool.TryParse(value, out hideOnStop);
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
            if (!this.control) return;

            // Hiding at Initialize keeps the control hidden until the action first starts.
            StopAndHide();
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            if (!control) return;
            StopAndHide();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (control)
            {
                control.Show(true);
                control.Run();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (hideOnStop && control)
            {
                StopAndHide();
            }
        }

        private void StopAndHide()
        {
            control.Stop();
            control.Hide();
        }
    }
}
