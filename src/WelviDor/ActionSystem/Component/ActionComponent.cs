/*
 * Base for actions that run on an ObjectControl: string properties arrive through SetProperty,
 * Initialize binds the action to its own control or to one found by customTargetId, and Start,
 * Pause, Stop and Update drive a progress state that subclasses hook through OnStart, OnStop,
 * OnPause and OnUpdate. Once elapsed time reaches delay plus duration, the action stops and passes
 * its index to the callback given to Start. While a non-default action plays, its control's
 * default action is stopped, and that default action runs again when the action stops.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public abstract class ActionComponent
    {
        public enum PlayMode
        {
            Once,
            Loop,
            CustomDuration,
            LoopOnce
        }
        [JsonConverter(typeof(Newtonsoft.Json.TypeConverter))]
        [JsonProperty(Order = -11)] public System.Type type { get; protected set; }

        [DefaultValue(typeof(System.Guid), Default.Guid)]
        [JsonProperty(Order = -10)] public System.Guid id { get; private set; } = System.Guid.NewGuid();

        [DefaultValue(false)]
        [JsonProperty(Order = -9)] public bool main = false;

        [DefaultValue(0f)]
        [JsonProperty(Order = -8)] public float delay = 0f;

        [DefaultValue(-1f)]
        [JsonProperty(Order = -7)] public float duration = -1f;

        [JsonProperty(Order = -6)] public System.Guid? customTargetId = null;

        [JsonIgnore] public bool isCompleted => totalDuration >= 0 && elapsedTime >= totalDuration;
        public ActionProgress propgress { get; private set; }

        [JsonIgnore] public bool isDefault { get; private set; }
        private int index;
        private System.Action<int> onComplete;
        protected ObjectControl control { get; private set; }
        protected IDefaultTrigger defaultTrigger { get; private set; }

        protected float elapsedTime { get; private set; }
        /// <summary>
        /// Caches delay plus duration, so delay 0.5 and duration 2 give 2.5; Reset clears the
        /// cache, so a duration set after base.Initialize, as AudioComponent does, is picked up on
        /// first read.
        /// </summary>
        protected virtual float totalDuration
        {
            get
            {
                if (!m_totalDuration.HasValue)
                {
                    m_totalDuration = duration < 0 ? -1 : duration + delay;
                }
                return m_totalDuration.Value;
            }
        }
        protected float? m_totalDuration;

        public ActionComponent()
        {
            type = GetType();
        }

        public virtual void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "main":
                    {
                        bool.TryParse(value, out main);
                        break;
                    }
                case "delay":
                    {
                        KeyValueSetter.Set(ref delay, value);
                        break;
                    }
                case "duration":
                    {
                        KeyValueSetter.Set(ref duration, value);
                        break;
                    }
                case "customTargetId":
                    {
                        if (System.Guid.TryParse(value, out var guid))
                        {
                            // An empty guid clears the target so the action uses its own control;
                            // a value that does not parse leaves the old target.
                            if (guid == System.Guid.Empty) customTargetId = null;
                            else customTargetId = guid;
                        }
                        break;
                    }
            }
        }

        public void Initialize(ObjectControl control, bool isDefault)
        {
            this.isDefault = isDefault;
            Initialize(control);
        }

        public virtual void Initialize(ObjectControl control)
        {
            if (customTargetId == null)
            {
                this.control = control;
            }
            else if (control)
            {
                // With a target id, control is null unless the scene reached from the given
                // control holds a matching control that ActionFactory accepts for this component.
                this.control = null;
                var scene = control.GetParent<SceneControl, StoryControl>();
                if (scene)
                {
                    var targetControl = scene.GetControl<ObjectControl>(customTargetId.Value);
                    if (ActionFactory.IsSupportedComponent(targetControl, this))
                    {
                        this.control = targetControl;
                    }
                }
            }
            
            if (this.control && this.control is IDefaultTrigger t)
            {
                defaultTrigger = t;
            }
            // Reset stops any run still in progress and clears elapsed time and the cached total,
            // so re-initializing starts clean.
            Reset();
        }

        public virtual void Deinitialize()
        {
            Reset();
        }

        public void Start(int index, System.Action<int> onComplete)
        {
            // Start from Pause or Stop passes this check and goes through OnStart again, so
            // subclasses treat OnStart as both begin and resume.
            if (propgress == ActionProgress.Playing) return;
            if (!isDefault)
            {
                defaultTrigger?.defaultAction?.Stop(this);
            }

            this.index = index;
            this.onComplete = onComplete;
            propgress = ActionProgress.Playing;
            // A zero duration completes right away without OnStart, so subclass start code never
            // runs for it.
            if (Mathf.Approximately(duration, 0f)) Complete();
            else OnStart();
        }

        public void Stop()
        {
            if (propgress == ActionProgress.Stop) return;
            // Progress is set to Stop before OnStop, so any Stop reached again during OnStop or
            // afterwards returns early and OnStop runs once per run.
            propgress = ActionProgress.Stop;
            OnStop();
            elapsedTime = 0f;
            if (!isDefault)
            {
                defaultTrigger?.defaultAction?.Run(this);
            }
        }

        public void Pause()
        {
            if (propgress == ActionProgress.Pause) return;
            propgress = ActionProgress.Pause;
            OnPause();
        }

        public void Update(float deltaTime)
        {
            if (propgress != ActionProgress.Playing) return;
            elapsedTime += deltaTime;
            // Time within the delay is counted, but OnUpdate is skipped; with delay 0.5, the first
            // 0.5 seconds of updates only advance elapsedTime.
            if (delay > 0 && elapsedTime <= delay) return;
            OnUpdate(ref deltaTime);
            if (isCompleted)
            {
                Complete();
            }
        }

        protected void Complete()
        {
            Stop();
            onComplete?.Invoke(index);
        }

        protected virtual void OnStart()
        {

        }

        protected virtual void OnStop()
        {

        }

        protected virtual void OnPause()
        {

        }

        protected virtual void OnUpdate(ref float deltaTime)
        {

        }

        private void Reset()
        {
            if (propgress != ActionProgress.Stop) Stop();
            elapsedTime = 0f;
            m_totalDuration = null;
        }
    }
}
