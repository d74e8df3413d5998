// Stand-in for LINQ to GameObject's (Unity.Linq) GameObjectExtensions: Add and Descendants.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Instantiates <paramref name="childOriginal"/> (a GameObject or a component of one) and parents
        /// the clone under <paramref name="parent"/>; see <paramref name="cloneType"/> for its pose. When
        /// given, <paramref name="specifiedName"/> renames the clone's GameObject and
        /// <paramref name="setActive"/> activates or deactivates it; <paramref name="setLayer"/> gives it
        /// the parent's layer. Returns the clone (the same type as the original).
        /// </summary>
        public static T Add<T>(this GameObject parent, T childOriginal,
            TransformCloneType cloneType = TransformCloneType.KeepOriginal, bool? setActive = null,
            string specifiedName = null, bool setLayer = false)
            where T : UnityEngine.Object
        {
            return AddClone(parent, childOriginal, cloneType, setActive, specifiedName, setLayer);
        }

        /// <summary>
        /// The same as the other Add, for callers that pass the new name as <c>name:</c>
        /// (Checkerboard) rather than <c>specifiedName:</c> (TextButtonListScreen).
        /// </summary>
        public static T Add<T>(this GameObject parent, T childOriginal, string name,
            TransformCloneType cloneType = TransformCloneType.KeepOriginal, bool? setActive = null,
            bool setLayer = false)
            where T : UnityEngine.Object
        {
            return AddClone(parent, childOriginal, cloneType, setActive, name, setLayer);
        }

        /// <summary>
        /// Every GameObject below <paramref name="origin"/>, depth-first in sibling order, origin itself
        /// excluded. When <paramref name="descendIntoChildren"/> returns false for a descendant, that
        /// descendant is still listed but its children are not.
        /// </summary>
        public static IEnumerable<GameObject> Descendants(this GameObject origin,
            Func<Transform, bool> descendIntoChildren = null)
        {
            if (origin == null)
            {
                throw new ArgumentNullException(nameof(origin));
            }

            return Walk(origin.transform, descendIntoChildren);
        }

        private static IEnumerable<GameObject> Walk(Transform root, Func<Transform, bool> descendIntoChildren)
        {
            // Children are copied before each level is visited, so callers may reparent or add while
            // they iterate.
            var pending = new Stack<Transform>();
            PushChildren(pending, root);
            while (pending.Count > 0)
            {
                Transform current = pending.Pop();
                if (current == null)
                {
                    continue;
                }

                yield return current.gameObject;
                if (descendIntoChildren == null || descendIntoChildren(current))
                {
                    PushChildren(pending, current);
                }
            }
        }

        private static void PushChildren(Stack<Transform> pending, Transform parent)
        {
            List<Transform> children = parent.children;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                pending.Push(children[i]);
            }
        }

        private static T AddClone<T>(GameObject parent, T childOriginal, TransformCloneType cloneType,
            bool? setActive, string newName, bool setLayer)
            where T : UnityEngine.Object
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (childOriginal == null)
            {
                throw new ArgumentNullException(nameof(childOriginal));
            }

            GameObject originalObject = GameObjectOf(childOriginal);
            Transform original = originalObject.transform;
            Vector3 localPosition = original.localPosition;
            Quaternion localRotation = original.localRotation;
            Vector3 localScale = original.localScale;

            T clone = UnityEngine.Object.Instantiate(childOriginal);
            GameObject cloneObject = GameObjectOf(clone);
            Transform child = cloneObject.transform;
            Transform parentTransform = parent.transform;

            // Local values are kept through the reparenting; a RectTransform thereby keeps its anchors,
            // size and anchored position as well.
            child.SetParent(parentTransform, false);
            bool isRect = child is RectTransform;
            switch (cloneType)
            {
                case TransformCloneType.KeepOriginal:
                    if (!isRect)
                    {
                        child.localPosition = localPosition;
                    }

                    child.localRotation = localRotation;
                    child.localScale = localScale;
                    break;
                case TransformCloneType.FollowParent:
                    child.localPosition = parentTransform.localPosition;
                    child.localRotation = parentTransform.localRotation;
                    child.localScale = parentTransform.localScale;
                    break;
                case TransformCloneType.Origin:
                    child.localPosition = Vector3.zero;
                    child.localRotation = Quaternion.identity;
                    child.localScale = Vector3.one;
                    break;
            }

            if (newName != null)
            {
                cloneObject.name = newName;
            }

            if (setLayer)
            {
                cloneObject.layer = parent.layer;
            }

            if (setActive.HasValue)
            {
                cloneObject.SetActive(setActive.Value);
            }

            return clone;
        }

        private static GameObject GameObjectOf(UnityEngine.Object obj)
        {
            if (obj is GameObject gameObject)
            {
                return gameObject;
            }

            if (obj is Component component)
            {
                return component.gameObject;
            }

            throw new ArgumentException("Add needs a GameObject or a Component, got " + obj.GetType().Name + ".");
        }
    }
}
