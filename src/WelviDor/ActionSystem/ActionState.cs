using WelviDor.ActionSystem.Component;
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WelviDor.ActionSystem
{
    [Serializable]
    // Summary:
    //     상태를 표현하는 단일 클래스 단위입니다.
    public class ActionState
    {
        [JsonProperty(Order = -3), DefaultValue(typeof(System.Guid), Default.Guid)]
        public Guid id { get; private set; }
        // ActionState 이벤트실행이 종료되면 onComplete에 등록된 이벤트를 호출합니다.
        [JsonIgnore] protected System.Action onComplete;

        [JsonProperty(Order = -2)] public List<ActionComponent> components { get; private set; }

        public ActionComponent this[int index]
        {
            // Out-of-range indexes return null instead of throwing.
            get { if (index < 0 || index >= components.Count) return null; return components[index]; }
        }

        public int count { get { return components.Count; } }

        public ActionState() : this(null) { }

        public ActionState(params ActionComponent[] components) : this(Guid.NewGuid(), components)
        { }

        [JsonIgnore] protected ActionProgress progress = ActionProgress.Stop;
        [JsonIgnore] protected readonly List<int> nullList = new List<int>();
        [JsonIgnore] protected readonly List<bool> completed = new List<bool>();

        /// <summary>
        /// A null components array gives an empty list, so components is never null after
        /// construction.
        /// </summary>
        public ActionState(Guid id, params ActionComponent[] components)
        {
            this.id = id;
            if (components == null)
                this.components = new List<ActionComponent>();
            else
                this.components = new List<ActionComponent>(components);
        }

        // State안에 있는 컴포넌트들의 참조를 모두 초기화함
        public virtual void Initialize(ObjectControl control)
        {
            progress = ActionProgress.Stop;
            nullList.Clear();
            completed.Clear();

            // Null entries, which can come from deserialized data, are recorded here and removed
            // below, so later loops can index components without null checks.
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i] == null)
                {
                    nullList.Add(i);
                    continue;
                }

                components[i].Initialize(control);
            }

            // Removing from the highest index down keeps the recorded indexes valid; for nulls at
            // 1 and 3, removing 3 first leaves 1 pointing at the same entry.
            for (int i = nullList.Count - 1; i >= 0; --i)
            {
                components.RemoveAt(nullList[i]);
            }
        }

        public void Deinitialize()
        {
            for (int i = 0; i < components.Count; ++i)
            {
                components[i].Deinitialize();
            }

            progress = ActionProgress.Stop;
        }

        /// <summary>
        /// ActionState 이벤트를 실행합니다.
        /// </summary>
        public void Start(System.Action onComplete)
        {
            // A state that is already playing ignores Start and keeps its current completion
            // callback.
            if (progress == ActionProgress.Playing) return;

            this.onComplete = onComplete;

            completed.Clear();

            // Run only proceeds from Pause, so the state is set to Pause here to let Run start the
            // components.
            progress = ActionProgress.Pause;

            if (components.Count > 0)
            {
                Run();
            }
            else
            {
                // 사용할 컴포넌트가 없으므로 state를 강제로 끄고 onComplete를 실행한다.
                Stop();
                // An empty state completes at once, so a chain of states does not stall on it.
                this.onComplete?.Invoke();
            }
        }

        /// <summary>
        /// ActionState 이벤트를 계속 실행합니다.
        /// </summary>
        public virtual void Run()
        {
            if (progress == ActionProgress.Playing || progress == ActionProgress.Stop) return;

            for (int i = 0; i < components.Count; ++i)
            {
                // Each component gets its own index, so OnComponentComplete can look up its main
                // flag.
                components[i].Start(i, OnComponentComplete);
            }

            progress = ActionProgress.Playing;
        }

        /// <summary>
        /// ActionState 이벤트를 정지합니다.
        /// </summary>
        public virtual void Stop()
        {
            if (progress == ActionProgress.Stop) return;

            for (int i = 0; i < components.Count; ++i)
            {
                components[i].Stop();
            }

            progress = ActionProgress.Stop;
        }

        /// <summary>
        /// ActionState 이벤트를 일시정지 합니다.
        /// </summary>
        public virtual void Pause()
        {
            if (progress == ActionProgress.Pause) return;

            for (int i = 0; i < components.Count; ++i)
            {
                components[i].Pause();
            }

            progress = ActionProgress.Pause;
        }

        public void Update()
        {
            if (progress != ActionProgress.Playing) return;

            float deltaTime = UnityEngine.Time.deltaTime;
            // The count is taken once, so components added during this update are not updated
            // until the next frame.
            int count = components.Count;
            for (int i = 0; i < count; ++i)
            {
                components[i].Update(deltaTime);
            }
        }

        /// <summary>
        /// 인자로 전달된 액션을 추가합니다.
        /// </summary>
        public void Add(ActionComponent component)
        {
            if (component == null)
                return;

            // 이미 할당한 컴포넌트는 건너뜀
            if (components.Contains(component))
                return;

            components.Add(component);
        }

        /// <summary>
        /// 지정된 Guid와 일치하는 컴포넌트를 제거합니다.
        /// </summary>
        public bool Remove(ref Guid id)
        {
            int removeIndex = -1;
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i].id == id)
                {
                    removeIndex = i;
                    break;
                }
            }

            if (removeIndex < 0) return false;

            components.RemoveAt(removeIndex);
            return true;
        }

        public bool Remove(ActionComponent component)
        {
            if (component == null) return false;
            var id = component.id;
            return Remove(ref id);
        }

        //
        // Summary:
        //     지정된 Guid와 일치하는 컴포넌트을 하위 오브젝트들까지 뒤져 제거합니다.
        //
        // Parameters:
        //   id:
        //     찾을 요소의 Guid입니다.
        //
        // Returns:
        //     System.Collections.Generic.List`1.RemoveAt(System.Int32)를 기반으로 한 반환값을 재귀적으로 반환합니다..
        public bool Destroy(ref Guid id)
        {
            for (int i = components.Count - 1; i >= 0; --i)
            {
                if (components[i].id == id)
                {
                    components.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        //
        // Summary:
        //     지정된 Guid와 일치하는 컴포넌트을 하위 오브젝트들까지 뒤져 찾습니다.
        //
        // Parameters:
        //   id:
        //     찾을 요소의 Guid입니다.
        //
        // Returns:
        //     찾은 결과를 반환합니다.
        public object Find(ref Guid id)
        {
            // The state's own id matches before any component id.
            if (this.id == id) return this;

            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i].id == id) return components[i];
            }

            return null;
        }

        // 전달된 아이디에 해당하는 컴포넌트를 반환한다.
        public ActionComponent GetComponent(ref Guid id)
        {
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i].id == id)
                {
                    return components[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 전달된 식에 맞는 <see cref="ActionComponent"/>를 강제로 찾아 반환합니다. is을 통해 타입검사를 하기 때문에 상속관계가 아니더라도 적용가능
        /// </summary>
        /// <typeparam name="T">찾을 <see cref="ActionComponent"/>의 타입입니다.</typeparam>
        /// <returns>찾은 타입의 컴포넌트가 없을 경우 null을 반환합니다.</returns>
        public T GetComponent<T>() where T : ActionComponent
        {
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i] is T component) return component;
            }
            return null;
        }

        /// <summary>
        /// 전달된 식에 맞는 <see cref="ActionComponent"/>를 찾아 반환합니다. is을 통해 타입검사를 하기 때문에 상속관계가 아니더라도 적용가능
        /// </summary>
        /// <typeparam name="T">찾을 <see cref="ActionComponent"/>의 타입입니다.</typeparam>
        /// <param name="prediction">찾은 컴포넌트의 검증을 위해 사용할 식입니다.</param>
        /// <returns>식에 대입후 참을 반환할 경우 해당 <see cref="ActionComponent"/>를 반환합니다.</returns>
        public T GetComponent<T>(Func<T, bool> prediction) where T : ActionComponent
        {
            if (prediction == null) throw new ArgumentNullException(nameof(prediction));

            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i] is T component)
                {
                    if (prediction(component)) return component;
                }
            }

            return null;
        }

        /// <summary>
        /// 전달 가능한 모든 <see cref="ActionComponent"/>을 반환합니다.
        /// </summary>
        public List<T> GetComponents<T>() where T : ActionComponent
        {
            List<T> result = new List<T>();
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i] is T component) result.Add(component);
            }
            return result;
        }

        /// <summary>
        /// 전달된 <see cref="ActionComponent"/>의 보유여부를 검사합니다.
        /// </summary>
        public bool HasComponent<T>() where T : ActionComponent
        {
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i] is T) return true;
            }
            return false;
        }

        /// <summary>
        /// 전달된 <see cref="ActionComponent"/>의 보유여부를 검사합니다.
        /// </summary>
        public bool HasComponent<T>(Func<T, bool> prediction) where T : ActionComponent
        {
            if (prediction == null) throw new ArgumentNullException(nameof(prediction));
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i] is T component && prediction(component)) return true;
            }
            return false;
        }

        public bool HasComponentPlaying<T>() where T : ActionComponent
        {
            for (int i = 0; i < components.Count; ++i)
            {
                if (components[i] is T && components[i].propgress == ActionProgress.Playing) return true;
            }
            return false;
        }

        /// <summary>
        /// The index must still match the component's position, because removing components while
        /// playing would shift the list.
        /// </summary>
        protected virtual void OnComponentComplete(int index)
        {
            // 컴포넌트의 메인 플래그가 true면, 해당 컴포넌트의 완료시점에 State를 종료함.
            if (components[index].main)
            {
                Stop();
                onComplete?.Invoke();
            }
            else
            {
                // 완료 컴포넌트 카운트 증가
                completed.Add(true);

                // 모든 컴포넌트 처리 완료 시점에서 액션 종료
                if (completed.Count == components.Count)
                {
                    // Unlike the main path, this path sets the state to Stop without calling Stop
                    // on the components.
                    progress = ActionProgress.Stop;
                    onComplete?.Invoke();
                }
            }
        }
    }
}
