/*
 * Drives an image object from stored image properties. Setting a texture builds a centered sprite
 * for the ImageObject and refreshes the collider. Properties flow both ways: ApplyProperties and
 * SetProperty push them onto the image and its gradient, and UpdateProperties reads them back.
 * Textures can be kept per language in a dictionary; AddImage and ChangeLanguage choose the
 * texture to show, and RemoveImage drops every language entry that shares the current texture. The
 * fit mode drives the image's AspectRatioFitter and, for no fit or stretch, the control's size.
 */
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using WelviDor.Object;
using Polyglot;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.ControlSystem
{
    [RequireComponent(typeof(ImageObject))]
    public class ImageControl : WorldSpace2DControl
    {
        /// <summary>
        /// Cached on first use; GetComponent runs again only while the cached value is falsy.
        /// </summary>
        private ImageObject m_image;
        public ImageObject image
        {
            get
            {
                if (!m_image) m_image = GetComponent<ImageObject>();
                return m_image;
            }
        }
        /// <summary>
        /// Null when the stored properties are not ImageProperties.
        /// </summary>
        public ImageProperties imageProperties => m_data.properties as ImageProperties;
        /// <summary>
        /// When this is false, KeepRatio does nothing.
        /// </summary>
        public bool keepRatio
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Runtime textures by language. The stored asset entries are kept in
        /// objectProperties.assetDictionary.
        /// </summary>
        private readonly StringKeyDictionary<Texture2D> textureDictionary = new StringKeyDictionary<Texture2D>();
        /// <summary>
        /// Reusable buffer of the language keys that RemoveImage takes out.
        /// </summary>
        private readonly List<string> langs = new List<string>();
        /// <summary>
        /// The texture most recently passed to SetImage; null after RemoveImage.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// Sets up the data with ImageProperties through the Initialize override below, which pairs
        /// them with ImageValueSets.
        /// </summary>
        public ImageControl() : base()
        {
            Initialize<ImageProperties>();
        }

        protected override void Initialize<TProperties>()
        {
            Initialize<ImageValueSets, TProperties>();
        }

        public void AddImage(Texture2D texture)
        {
            SetImage(texture);
        }

        /// <summary>
        /// 딕셔너리에 텍스처를 등록합니다. 등록과 동시에 설정한 언어와 동일하다면 즉시 적용됩니다.
        /// </summary>
        /// <param name="language"></param>
        /// <param name="texture"></param>
        public void AddImage(string language, Texture2D texture)
        {
            // Without the dictionary the texture is shown right away and no language is recorded.
            if (objectProperties.useDictionary)
            {
                textureDictionary[language] = texture;

                // A default-language entry is also applied at once while the current language has
                // none, so the image is not blank until a real translation arrives.
                if (ShowsNow(language, textureDictionary))
                {
                    AddImage(texture);
                }
            }
            else
            {
                AddImage(texture);
            }
        }

        /// <summary>
        /// Clears the sprite first. In dictionary mode it then removes, from both the runtime and
        /// the stored dictionary, every language mapped to the current texture; with no current
        /// texture, both dictionaries are emptied. For example, if en and fr share texture A and A
        /// is current, both keys go, while a de entry with texture B stays.
        /// </summary>
        public void RemoveImage()
        {
            image.ResetSprite();
            if (objectProperties.useDictionary)
            {
                if (!texture)
                {
                    textureDictionary.Clear();
                    objectProperties.assetDictionary.Clear();
                    return;
                }

                // Keys are gathered first and removed after the loop, so the dictionary is not
                // changed while it is being enumerated.
                langs.Clear();
                foreach (var pair in textureDictionary)
                {
                    if (pair.Value == texture) langs.Add(pair.Key);
                }

                textureDictionary.Remove(langs);
                objectProperties.assetDictionary.Remove(langs);
                langs.Clear();
            }
            else
            {
                // Outside dictionary mode, the single stored asset is dropped.
                objectProperties.assetObject = null;
            }
            texture = null;
        }

        public void ResetColor()
        {
            // Both gradient ends get the same color, which gives a flat fill.
            SetColor(Settings.DefaultColor, Settings.DefaultColor, global::UnityEngine.UI.Extensions.GradientDir.Vertical);
        }

        public void RemoveColor()
        {
            SetColor(Color.white, Color.white, global::UnityEngine.UI.Extensions.GradientDir.Vertical);
        }

        /// <summary>
        /// Applies the fit to the image, then records it in the properties.
        /// </summary>
        public void SetImageFit(ImageFit fit)
        {
            ApplyImageFit(fit);
            imageProperties.imageFit = fit;
        }

        /// <summary>
        /// Each color is written to the gradient and to the properties in one chained assignment,
        /// so both hold the same value.
        /// </summary>
        private void SetColor(Color color, Color color2, global::UnityEngine.UI.Extensions.GradientDir gradientDir = global::UnityEngine.UI.Extensions.GradientDir.Vertical)
        {
            var p = imageProperties;
            var g = image.gradient;
            g.Vertex1 = p.color = color;
            g.Vertex2 = p.color2 = color2;
            p.gradientDirection = g.GradientDir = global::UnityEngine.UI.Extensions.GradientDir.Vertical;
        }

        public override void ChangeLanguage(string language, string defaultLanguage)
        {
            base.ChangeLanguage(language, defaultLanguage);
            if (!objectProperties.useDictionary) return;

            // If the lookup finds no texture, the image shown before stays.
            var texture = textureDictionary.GetValue(language, defaultLanguage);
            if (texture) SetImage(texture);
           
        }

        public void KeepRatio()
        {
            if (!keepRatio) return;
            image.KeepRatio();
        }

        /// <summary>
        /// A null texture is stored but leaves the sprite as it is. Otherwise a sprite covering the
        /// whole texture is built with a centered pivot at 100 pixels per unit, so a 200×100
        /// texture gives a 2×1 unit sprite, and the collider is then refreshed.
        /// </summary>
        private void SetImage(Texture2D texture)
        {
            if (this.texture != texture) this.texture = texture;
            if (!this.texture) return;

            var rect = new Rect(0, 0, this.texture.width, this.texture.height);
            image.SetSprite(Sprite.Create(this.texture, rect, new Vector2(0.5f, 0.5f), 100f));
            UpdateCollider();
        }

        /// <summary>
        /// When the stored asset dictionary is missing or empty, the runtime textures are cleared
        /// too and the sprite is reset, so no image from a dropped list stays on screen.
        /// </summary>
        public override void UpdateLanguageList(List<string> languages)
        {
            base.UpdateLanguageList(languages);
            if (objectProperties.useDictionary)
            {
                if (objectProperties.assetDictionary == null || objectProperties.assetDictionary.Count <= 0)
                {
                    textureDictionary.Clear();
                    image.ResetSprite();
                }
            }
           
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            // The base update runs every time; the image itself is updated only while CanRun
            // allows it.
            if (!CanRun()) return;

            image.DoUpdate();
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            // The base class applies the layer first, then the image object receives it as well.
            image.SetLayer(layer);
        }

        protected override void UpdateValueSets()
        {
            base.UpdateValueSets();

            // Refreshes one name list for each enum type that the image settings use.
            var v = m_data.valueSets as ImageValueSets;
            EnumNameList.SetTo<Image.Type>(ref v.imageTypes);
            EnumNameList.SetTo<Image.FillMethod>(ref v.fillMethods);
            EnumNameList.SetTo<Image.Origin90>(ref v.origin90s);
            EnumNameList.SetTo<Image.Origin180>(ref v.origin180s);
            EnumNameList.SetTo<Image.Origin360>(ref v.origin360s);
            EnumNameList.SetTo<Image.OriginHorizontal>(ref v.originHorizontals);
            EnumNameList.SetTo<Image.OriginVertical>(ref v.originVerticals);
            EnumNameList.SetTo<global::UnityEngine.UI.Extensions.GradientDir>(ref v.gradientDirections);
            EnumNameList.SetTo<ImageFit>(ref v.imageFits);
        }

        /// <summary>
        /// Reads the current state of the gradient and the UI Image back into the properties, the
        /// reverse of ApplyProperties.
        /// </summary>
        protected override void UpdateProperties()
        {
            base.UpdateProperties();
            
            var p = imageProperties; var g = image.gradient; var i = image.image;

            p.color = g.Vertex1; p.color2 = g.Vertex2;
            p.gradientDirection = g.GradientDir;

            p.imageType = i.type; p.preserveAspect = i.preserveAspect; p.fillCenter = i.fillCenter;
            p.fillMethod = i.fillMethod;
            p.fillAmount = i.fillAmount; p.fillClockWise = i.fillClockwise;
            // The fill origin is stored through SetFillOrigin, which takes the whole Image to work
            // from.
            p.SetFillOrigin(i);
        }

        /// <summary>
        /// Each key writes the parsed value into the properties and applies it to the image at
        /// once; unknown keys are passed to the base class.
        /// </summary>
        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "imageType":
                    image.image.type = KeyValueSetter.SetEnum(ref imageProperties.imageType, value);
                    break;
                case "preserveAspect":
                    image.image.preserveAspect = KeyValueSetter.Set(ref imageProperties.preserveAspect, value);
                    break;
                case "fillCenter":
                    image.image.fillCenter = KeyValueSetter.Set(ref imageProperties.fillCenter, value);
                    break;
                case "fillMethod":
                    image.image.fillMethod = KeyValueSetter.SetEnum(ref imageProperties.fillMethod, value);
                    break;
                case "origin90":
                    // The origin keys only update their stored field; the Image's fillOrigin is
                    // then recomputed from the properties by GetFillOrigin.
                    KeyValueSetter.SetEnum(ref imageProperties.origin90, value);
                    image.image.fillOrigin = imageProperties.GetFillOrigin();
                    break;
                case "origin180":
                    KeyValueSetter.SetEnum(ref imageProperties.origin180, value);
                    image.image.fillOrigin = imageProperties.GetFillOrigin();
                    break;
                case "origin360":
                    KeyValueSetter.SetEnum(ref imageProperties.origin360, value);
                    image.image.fillOrigin = imageProperties.GetFillOrigin();
                    break;
                case "originHorizontal":
                    KeyValueSetter.SetEnum(ref imageProperties.originHorizontal, value);
                    image.image.fillOrigin = imageProperties.GetFillOrigin();
                    break;
                case "originVertical":
                    KeyValueSetter.SetEnum(ref imageProperties.originVertical, value);
                    image.image.fillOrigin = imageProperties.GetFillOrigin();
                    break;
                case "fillAmount":
                    image.image.fillAmount = KeyValueSetter.Set(ref imageProperties.fillAmount, value);
                    break;
                case "fillClockWise":
                    image.image.fillClockwise = KeyValueSetter.Set(ref imageProperties.fillClockWise, value);
                    break;
                case "color":
                    var p = imageProperties;
                    image.gradient.Vertex1 = KeyValueSetter.Set(ref p.color, value);
                    // With the gradient off, the second end follows the first so the fill stays
                    // flat; the stored color2 is kept for when the gradient comes back.
                    if (!p.useGradient) image.gradient.Vertex2 = p.color;
                    break;
                case "useGradient":
                    var i = imageProperties;
                    KeyValueSetter.Set(ref i.useGradient, value);
                    // The second gradient end shows color2 only while the gradient is on;
                    // otherwise it repeats color. The color2 case below follows the same rule.
                    image.gradient.Vertex2 = i.useGradient ? i.color2 : i.color;
                    break;
                case "color2":
                    var q = imageProperties;
                    KeyValueSetter.Set(ref q.color2, value);
                    image.gradient.Vertex2 = q.useGradient ? q.color2 : q.color;
                    break;
                case "gradientDirection":
                    image.gradient.GradientDir = KeyValueSetter.SetEnum(ref imageProperties.gradientDirection, value);
                    break;
                case "imageFit":
                    ApplyImageFit(KeyValueSetter.SetEnum(ref imageProperties.imageFit, value));
                    break;
                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        /// <summary>
        /// Pushes every image setting from the properties onto the gradient and the UI Image, then
        /// applies the fit. With the gradient off, both gradient ends take color.
        /// </summary>
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            
            var p = imageProperties; var g = image.gradient; var i = image.image;

            g.Vertex1 = p.color; g.Vertex2 = p.useGradient ? p.color2 : p.color;
            g.GradientDir = p.gradientDirection;

            i.type = p.imageType; i.preserveAspect = p.preserveAspect; 
            i.fillCenter = p.fillCenter;
            i.fillMethod = p.fillMethod; i.fillOrigin = p.GetFillOrigin(); 
            i.fillAmount = p.fillAmount; i.fillClockwise = p.fillClockWise;
            ApplyImageFit(p.imageFit);
        }

        /// <summary>
        /// None and Stretch turn the fitter off with ratio 1; None passes the current sizeDelta to
        /// UseSize, while Stretch calls UseScreenSize. Fit and Envelope use the image's aspect
        /// ratio. For a 2:1 image in a square parent, Fit makes it as wide as the parent and half
        /// as tall, while Envelope makes it as tall as the parent and twice as wide.
        /// </summary>
        protected void ApplyImageFit(ImageFit fit)
        {
            switch (fit)
            {
                case ImageFit.None:
                    image.ratioFitter.aspectRatio = 1;
                    image.ratioFitter.aspectMode = AspectRatioFitter.AspectMode.None;
                    UseSize(image.sizeDelta);
                    break;
                case ImageFit.Fit:
                    image.ratioFitter.aspectRatio = image.aspectRatio;
                    image.ratioFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
                    break;
                case ImageFit.Envelope:
                    image.ratioFitter.aspectRatio = image.aspectRatio;
                    image.ratioFitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
                    break;
                case ImageFit.Stretch:
                    image.ratioFitter.aspectRatio = 1;
                    image.ratioFitter.aspectMode = AspectRatioFitter.AspectMode.None;
                    UseScreenSize();
                    break;
            }
        }
    }
}
