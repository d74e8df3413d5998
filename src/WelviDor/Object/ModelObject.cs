/*
 * Shows and hides a model by enabling or disabling the Renderer and Collider on every descendant
 * GameObject, and applies layer changes to all descendants as well.
 */
using Unity.Linq;
using UnityEngine;

namespace WelviDor.Object
{
    public class ModelObject : MonoObject
    {
        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            SetLayerDescendants(layer);
        }

        public override void Show()
        {
            Toggle(true);
        }

        public override void Hide()
        {
            Toggle(false);
        }

        private void Toggle(bool value)
        {
            foreach (var child in gameObject.Descendants())
            {
                // Expects every descendant to carry both a Renderer and a Collider.
                child.GetComponent<Renderer>().enabled = value;
                child.GetComponent<Collider>().enabled = value;
            }
        }
    }
}
