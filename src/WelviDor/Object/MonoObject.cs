/*
 * Base behaviour for scene objects: layer helpers plus empty virtual hooks for showing, hiding,
 * cleaning, enabling and updating that subclasses override as needed.
 */
using Unity.Linq;
using UnityEngine;

namespace WelviDor.Object
{
    public class MonoObject : MonoBehaviour
    {
        public virtual void SetLayer(int layer)
        {
            gameObject.layer = layer;
        }

        /// <summary>
        /// Uses Unity.Linq's Descendants to set the layer on everything below this object.
        /// </summary>
        protected void SetLayerDescendants(int layer)
        {
            foreach (var go in gameObject.Descendants())
            {
                go.layer = layer;
            }
        }

        /// <summary>
        /// Both overloads skip a null array and null or destroyed entries; the Component overload
        /// sets the layer of each component's game object.
        /// </summary>
        protected void SetLayer(int layer, params GameObject[] objects)
        {
            if (objects == null) return;
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i])
                {
                    objects[i].layer = layer;
                }
            }
        }

        protected void SetLayer(int layer, params Component[] components)
        {
            if (components == null) return;
            for (int i = 0; i < components.Length; i++)
            {
                if (components[i] && components[i].gameObject) components[i].gameObject.layer = layer;
            }
        }

        public virtual void Show() {}
        public virtual void Hide() {}

        public virtual void Clean() {}

        public virtual void Enable() {}
        public virtual void Disable() {}

        public virtual void DoUpdate() {}
        public virtual void DoLateUpdate() {}
        public virtual void DoFixedUpdate() {}
    }
}
