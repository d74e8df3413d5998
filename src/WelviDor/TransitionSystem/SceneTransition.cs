/*
 * Base class for scene transitions. Run stores the size, scenes and callback, then either
 * completes at once for zero duration, waits out duration with an empty sequence when there are no
 * scenes, or calls the subclass's OnRun. Subclasses build tweens and pass them to Init, which
 * attaches Complete so that the callback and then OnCompleted run when the tween ends. Settings
 * come from JSON or from SetProperty key/value pairs, and type records the runtime class for
 * serialization.
 */
using System;
using System.ComponentModel;
using WelviDor.UI;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

namespace WelviDor.TransitionSystem
{
    [Serializable]
    public class SceneTransition
    {
        [JsonProperty(Order = -10), JsonConverter(typeof(Newtonsoft.Json.TypeConverter))]
        public Type type { get; protected set; }
        protected Vector2 sizeDelta { get; private set; }
        protected SceneUI toScene { get; private set; }
        protected SceneUI fromScene { get; private set; }

        private Action onCompleted;

        [DefaultValue(0.0f)]
        public float duration = 0.0f;
        
        public SceneTransition()
        {
            // Records the concrete subclass, so the serialized type matches the actual object.
            type = GetType();
        }

        public void Run(
            Vector2 sizeDelta,
            SceneUI toScene, 
            SceneUI fromScene = null, 
            Action onCompleted = null)
        {
            this.sizeDelta = sizeDelta;
            this.toScene = toScene;
            this.fromScene = fromScene;
            this.onCompleted = onCompleted;

            // Zero duration invokes only the callback, not OnCompleted, and starts no tween.
            if (Mathf.Approximately(duration, 0.0f))
                this.onCompleted?.Invoke();
            else if (!this.toScene && !this.fromScene)
                OnRunDefault();
            else
                OnRun();
        }

        /// <summary>
        /// A copy of the same type with the same settings.
        /// </summary>
        public SceneTransition Clone() => (SceneTransition)MemberwiseClone();

        public void Clear()
        {
            // Drops the size, scenes and callback from the last Run; settings such as duration are
            // kept.
            sizeDelta = Vector2.zero;
            toScene = null;
            fromScene = null;
            onCompleted = null;
        }

        public virtual void SetProperty(ref string key, ref string value)
        {
            // Keys not handled here are ignored.
            switch (key)
            {
                case nameof(duration):
                    KeyValueSetter.Set(ref duration, value);
                    break;
            }
        }

        protected virtual void OnRun()
        {
            // With scenes present, the base class completes synchronously, so the callback runs
            // inside Run.
            Complete();
        }

        protected void OnRunDefault()
        {
            Init(DOTween.Sequence().SetDelay(duration));
        }

        protected T Init<T>(T tween) where T : Tween
        {
            // Returns the same tween so callers can chain further settings.
            return tween.OnComplete(Complete).SetUp();
        }

        protected virtual void OnCompleted()
        {
        }

        void Complete()
        {
            // The callback runs before the OnCompleted hook.
            onCompleted?.Invoke();
            OnCompleted();
        }
    }
}
