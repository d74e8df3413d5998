// Stand-in for Unity's Instantiate: copies a hierarchy and its serialized fields, remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        public static Object Clone(Object original)
        {
            switch (original)
            {
                case GameObject gameObject:
                    return CloneHierarchy(gameObject, out _);
                case Component component:
                    CloneHierarchy(component.m_gameObject, out Dictionary<object, object> map);
                    return (Object)map[component];
                default:
                    return original.CloneObject();
            }
        }

        /// <summary>
        /// Builds the copy inactive, copies the fields, then activates it, so Awake and OnEnable
        /// see a complete copy.
        /// </summary>
        private static GameObject CloneHierarchy(GameObject source, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CreateCopy(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
                CopyFields(from, to, from.GetType(), map);
            if (source.m_activeSelf)
                root.SetActive(true);
            return root;
        }

        private static GameObject CreateCopy(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.m_activeSelf = ReferenceEquals(parent, null) ? false : source.m_activeSelf;
            if (source.m_transform is RectTransform)
                copy.AddComponent(typeof(RectTransform));
            map[source] = copy;
            if (!ReferenceEquals(parent, null))
            {
                copy.m_transform.m_parent = parent;
                parent.children.Add(copy.m_transform);
            }
            foreach (Component component in source.components)
            {
                if (component.m_destroyed)
                    continue;
                Component copied;
                if (component is Transform)
                {
                    copied = copy.m_transform;
                }
                else
                {
                    copied = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.Attach(copied);
                    EngineLoop.ComponentAdded(copied);
                }
                map[component] = copied;
                pairs.Add((component, copied));
            }
            foreach (Transform child in source.m_transform.children)
                CreateCopy(child.m_gameObject, copy.m_transform, map, pairs);
            return copy;
        }

        private static bool IsStubType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        /// <summary>
        /// Copies what Unity would serialize: public or [SerializeField] fields of script types,
        /// and every field of the stand-in's own types, except [NonSerialized] ones.
        /// </summary>
        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool stub = IsStubType(t);
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    if (!stub && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true))))
                        continue;
                    object value = CopyValue(field.GetValue(from), map, stub);
                    if (!ReferenceEquals(value, Skip))
                        field.SetValue(to, value);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool stub)
        {
            if (value == null)
                return null;
            if (value is Object unityObject)
                return map.TryGetValue(unityObject, out object mapped) ? mapped : unityObject;
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            if (map.TryGetValue(value, out object done))
                return done;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Unskip(CopyValue(array.GetValue(i), map, stub)), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                    copy.Add(Unskip(CopyValue(item, map, stub)));
                return copy;
            }
            if (IsStubType(type) || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            return stub ? value : Skip;
        }

        private static object Unskip(object value)
        {
            return ReferenceEquals(value, Skip) ? null : value;
        }
    }
}
