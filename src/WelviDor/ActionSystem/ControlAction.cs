/*
 * Runs an action as an ordered sequence of states, started by a trigger that is chosen by the
 * trigger type. Initialize stops any run in progress, reuses or creates the trigger, and hands it
 * the private Start callback along with the suppression checks; it then initializes every state.
 * Start runs the state at the current index and passes ToNextState as its completion callback, so
 * each finished state starts the next one until the list ends and Stop resets the index. Run,
 * Pause and Update act only on the state that is running. The component and id lookups search
 * every state.
 */
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WelviDor.ActionSystem
{
    [Serializable]
    public class ControlAction
    {
        /// <summary>
        /// The Order values make JSON write id, then triggerType, then states.
        /// </summary>
        [JsonProperty(Order = -4), DefaultValue(typeof(Guid),Default.Guid)]
        public Guid id { get; private set; }
        /// <summary>
        /// The enum is stored in a private field so that SetProperty can overwrite it through an
        /// out argument.
        /// </summary>
        [JsonProperty("triggerType", Order = -3), DefaultValue(typeof(TriggerType), "None"), JsonConverter(typeof(EnumConverter<TriggerType>))]
        private TriggerType m_triggerType;
        [JsonIgnore]
        public TriggerType triggerType => m_triggerType;
        [JsonProperty(Order = -2)]
        protected List<ActionState> states { get; private set; }

        /// <summary>
        /// Set by Start when a non-null state begins, and cleared by Stop.
        /// </summary>
        [JsonIgnore]
        public bool isRunning { get; private set; }

        /// <summary>
        /// Kept across Initialize calls and replaced only when it no longer matches triggerType.
        /// </summary>
        private ActionTrigger trigger;

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public ActionState this[int index]
        {
            get
            {
                if (index < 0 || index >= states.Count) return null;
                return states[index];
            }
        }

        public int count => states.Count;

        public ControlAction() : this(TriggerType.None)
        {
        }

        public ControlAction(TriggerType triggerType, params ActionState[] states) : this(Guid.NewGuid(), triggerType, states)
        {
        }

        public ControlAction(Guid id, TriggerType triggerType, params ActionState[] states)
        {
            this.id = id;
            m_triggerType = triggerType;
            // A null params array still leaves an empty list, so the other members never need to
            // check states for null.
            if (states == null) this.states = new List<ActionState>();
            else this.states = new List<ActionState>(states);
        }

        public void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "triggerType":
                    // If the text does not parse, TryParse writes the enum's zero value into the
                    // field. The trigger in use is replaced only on the next Initialize.
                    Enum.TryParse<TriggerType>(value, out m_triggerType);
                    break;
            }
        }

        public void Initialize(ObjectControl control)
        {
            // Stop comes first, so a repeated Initialize ends any sequence in progress, even when
            // control is null.
            Stop();
            if (control == null) return;
            if (trigger == null || !TriggerFactory.Is(trigger, triggerType))
            {
                trigger = TriggerFactory.Create(triggerType);
            }
            // Start is the trigger's way to begin the sequence, because it has no public
            // equivalent. The trigger can query the suppressed flag and clear it through
            // Desuppress.
            trigger.Initialize(control, Start, IsSuppressed, Desuppress);
            for (int i = 0; i < states.Count; i++)
            {
                states[i]?.Initialize(control);
            }
        }

        public void Deinitialize()
        {
            trigger?.Deinitialize();
            // Only the state that is running is stopped and deinitialized here. After this the
            // index is back at 0 and no state is current.
            currentState?.Stop();
            currentState?.Deinitialize();
            Stop();
            current = 0;
            currentState = null;
        }

        public void Suppress()
        {
            suppressed = true;
        }

        public bool IsSuppressed()
        {
            return suppressed;
        }

        /// <summary>
        /// Null is ignored, and so is a state already in the list (compared with List.Contains), so
        /// each state is stored at most once.
        /// </summary>
        public void Add(ActionState state)
        {
            if (state == null) return;
            if (states.Contains(state)) return;
            states.Add(state);
        }

        /// <summary>
        /// Removes only the first direct state with a matching id; nested items are left alone.
        /// </summary>
        public bool Remove(ref Guid id)
        {
            int index = -1;
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].id == id)
                {
                    index = i;
                    break;
                }
            }
            if (index < 0) return false;
            states.RemoveAt(index);
            return true;
        }

        public bool Remove(ActionState state)
        {
            if (state == null) return false;
            var id = state.id;
            return Remove(ref id);
        }

        public ActionState GetState(ref Guid id)
        {
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].id == id)
                    return states[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the first match, searching states in list order, or null when no state holds
        /// one.
        /// </summary>
        public T GetComponent<T>() where T : ActionComponent
        {
            for (int i = 0; i < states.Count; i++)
            {
                T component = states[i].GetComponent<T>();
                if (component != null) return component;
            }
            return null;
        }

        public T GetComponent<T>(Func<T, bool> prediction) where T : ActionComponent
        {
            if (prediction == null) throw new ArgumentNullException(nameof(prediction));
            for (int i = 0; i < states.Count; i++)
            {
                T component = states[i].GetComponent<T>(prediction);
                if (component != null) return component;
            }
            return null;
        }

        /// <summary>
        /// Gathers the matches from every state in list order; the result is an empty list when
        /// none match.
        /// </summary>
        public List<T> GetComponents<T>() where T : ActionComponent
        {
            List<T> lst = new List<T>();
            for (int i = 0; i < states.Count; i++)
            {
                lst.AddRange(states[i].GetComponents<T>());
            }
            return lst;
        }

        public bool HasComponent<T>() where T : ActionComponent
        {
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].HasComponent<T>()) return true;
            }
            return false;
        }

        public bool HasComponent<T>(Func<T, bool> prediction) where T : ActionComponent
        {
            if (prediction == null) throw new ArgumentNullException(nameof(prediction));
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].HasComponent(prediction)) return true;
            }
            return false;
        }

        public bool HasComponentPlaying<T>() where T : ActionComponent
        {
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].HasComponentPlaying<T>())
                    return true;
            }
            return false;
        }

        public void Enable()
        {
            trigger?.Enable();
        }

        public void Disable()
        {
            trigger?.Disable();
        }

        /// <summary>
        /// Resumes only the current state. A new sequence is begun only by the trigger through
        /// Start.
        /// </summary>
        public void Run()
        {
            canExecute = true;
            currentState?.Run();
        }

        public void Pause()
        {
            canExecute = false;
            currentState?.Pause();
        }

        public void Stop()
        {
            canExecute = false;
            currentState?.Stop();
            currentState = null;
            current = 0;
            isRunning = false;
        }

        /// <summary>
        /// Pause and Stop clear canExecute, which stops updates from reaching the current state.
        /// </summary>
        public void Update()
        {
            if (!canExecute) return;
            currentState?.Update();
        }

        /// <summary>
        /// Walks the list from the end. At each state it either removes that state when its id
        /// matches, or lets the state destroy a matching nested item. It stops at the first
        /// success.
        /// </summary>
        public bool Destroy(ref Guid id)
        {
            for (int i = states.Count - 1; i >= 0; i--)
            {
                if (states[i].id == id)
                {
                    states.RemoveAt(i);
                    return true;
                }
                if (states[i].Destroy(ref id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches this action's own id first, then returns the first non-null result from the
        /// states.
        /// </summary>
        public object Find(ref Guid id)
        {
            if (this.id == id) return this;

            for (int i = 0; i < states.Count; i++)
            {
                var result = states[i].Find(ref id);
                if (result != null) return result;
            }

            return null;
        }

        private void Start()
        {
            // An empty list ends the run at once.
            if (!(states.Count > 0))
            {
                Stop();
                return;
            }
            if (currentState != states[current])
            {
                currentState = states[current];
            }
            canExecute = true;
            // A null entry is skipped by moving on to the next index. For example, with three
            // states where index 1 is null, states 0 and 2 run, and finishing state 2 raises the
            // index to 3, which calls Stop.
            if (currentState == null) ToNextState();
            else
            {
                isRunning = true;
                currentState.Start(ToNextState);
            }
        }

        /// <summary>
        /// Reached when a state completes. Stop resets the index to 0, so the next trigger starts
        /// the sequence from the beginning again.
        /// </summary>
        private void ToNextState()
        {
            current++;
            if (current < states.Count) Start();
            else Stop();
        }

        private void Desuppress()
        {
            suppressed = false;
        }

        /// <summary>
        /// The index of the state in the sequence; it is advanced by ToNextState and reset to 0 by
        /// Stop.
        /// </summary>
        private int current = 0;
        /// <summary>
        /// Gates Update. It is set by Start and Run and cleared by Pause and Stop.
        /// </summary>
        private bool canExecute = false;
        private ActionState currentState = null;
        /// <summary>
        /// Raised by Suppress, read by the trigger through IsSuppressed, and cleared by the trigger
        /// through Desuppress.
        /// </summary>
        private bool suppressed = false;
    }
}
