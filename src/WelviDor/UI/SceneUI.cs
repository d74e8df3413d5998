/*
 * Displays a scene's render material on an Image and exposes its alpha. The color lives in the
 * material's _Color property when it has one, and in the Image color otherwise. The alpha
 * property, DOFade and Initialize all go through the same GetColor/SetColor pair.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WelviDor.ControlSystem;

namespace WelviDor.UI
{
    public class SceneUI : Panel
    {
        [SerializeField]
        private Image image;

        public SceneControl scene { get; private set; }

        public float alpha
        {
            get
            {
                return GetColor().a;
            }
            set
            {
                var color = GetColor();
                color.a = value;
                SetColor(color);
            }
        }

        public void Initialize(SceneControl scene, Material material)
        {
            this.scene = scene;
            // The GameObject is named after the scene id; Clear restores a fixed name.
            name = this.scene.id.ToString();
            image.material = material;
            alpha = 1.0f;
        }

        public void Clear()
        {
            image.material = null;
            scene = null;
            name = "SceneUI";
        }

        public Tweener DOFade(float endValue, float duration)
        {
            // SetTarget(this) ties the tween to this panel, so DOTween calls keyed on the panel
            // can find and kill it.
            return DOTween.ToAlpha(() => GetColor(), value => SetColor(value), endValue, duration).SetTarget(this);
        }

        private Color GetColor()
        {
            var m = image.material;
            if (m && m.HasProperty("_Color"))
            {
                return m.GetColor("_Color");
            }
            else return image.color;
        }

        private void SetColor(Color value)
        {
            var m = image.material;
            if (m && m.HasProperty("_Color"))
            {
                // Writing here changes the material object itself, so everything rendering with it
                // picks up the new color.
                m.SetColor("_Color", value);
            }
            else
            {
                image.color = value;
            }
        }
    }
}
