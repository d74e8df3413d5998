/*
 * A UniRx ObjectPool that clones one prefab as a child of a fixed parent GameObject whenever it
 * needs a new SceneUI, and hides each instance both on rent and on return, so a rented one starts
 * hidden.
 */
using UniRx.Toolkit;
using UnityEngine;
using Unity.Linq;

namespace WelviDor.UI
{
    /// <summary>
    /// The pool part of the SceneUIFactory singleton (SceneUIFactory.cs).
    /// </summary>
    public partial class SceneUIFactory
    {
        class SceneUIPool : ObjectPool<SceneUI>
        {
            readonly SceneUI prefab;
            readonly GameObject parent;

            public SceneUIPool(SceneUI prefab, GameObject parent)
            {
                this.prefab = prefab;
                this.parent = parent;
            }


            protected override void OnBeforeRent(SceneUI instance) => instance.Hide();

            protected override void OnBeforeReturn(SceneUI instance) => instance.Hide();

            protected override SceneUI CreateInstance()
                    => parent.Add(prefab);
        }
    }
}
