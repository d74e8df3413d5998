// Stand-in for Unity's GameObject: components, activation and the hierarchy root.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal readonly List<Component> components = new List<Component>();
        [NonSerialized]
        internal Transform m_transform;
        [NonSerialized]
        internal bool m_activeSelf = true;

        /// <summary>
        /// Any int is accepted, whereas Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            Attach(m_transform);
            EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        /// <summary>
        /// Host read-back: the object's own active flag.
        /// </summary>
        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        /// <summary>
        /// Host read-back: active itself and under active parents.
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf)
                    return false;
                Transform parent = m_transform.m_parent;
                return ReferenceEquals(parent, null) || parent.m_gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            EngineLoop.ChangeActivation(this, () => m_activeSelf = value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                Debug.LogError($"AddComponent asking for invalid type {type.FullName}");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return m_transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added, whereas Unity also adds
                // its second and third types.
                Type required = require.m_Type0;
                if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    AddComponent(required);
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            components.Add(component);
        }

        private void ReplaceTransform(Transform replacement)
        {
            Transform old = m_transform;
            replacement.CopyPose(old);
            replacement.m_gameObject = this;
            replacement.m_parent = old.m_parent;
            if (!ReferenceEquals(old.m_parent, null))
                old.m_parent.children[old.m_parent.children.IndexOf(old)] = replacement;
            foreach (Transform child in old.children)
            {
                child.m_parent = replacement;
                replacement.children.Add(child);
            }
            old.children.Clear();
            components[components.IndexOf(old)] = replacement;
            m_transform = replacement;
            old.m_destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found && !component.m_destroyed)
                    return found;
            }
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                    return component;
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default;
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in m_transform.children)
            {
                T found = child.m_gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        internal void CollectInChildren<T>(List<T> results)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component component in components)
            {
                if (component is T found && !component.m_destroyed)
                    results.Add(found);
            }
            foreach (Transform child in m_transform.children)
                child.m_gameObject.CollectInChildren(results);
        }
    }
}
