/*
 * Stores the serialized settings for a Unity UI Image: the drawing type, the fill method with one
 * origin field per method, the fill amount and direction, a color with an optional second gradient
 * color, and how the picture fits its rectangle. Enums are written through EnumConverter and
 * colors through ColorConverter. Unity keeps a single int fillOrigin whose meaning depends on
 * fillMethod, so this type keeps a separate typed origin for each method. GetFillOrigin turns the
 * active origin back into that int, and SetFillOrigin stores an Image's int in the matching field.
 * The copy methods run the base copy and then copy every field here.
 */
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace WelviDor.Data.Properties
{
    public class ImageProperties : WorldSpace2DProperties
    {
        [DefaultValue(typeof(Image.Type), "Simple")]
        [JsonProperty(Order = 34), JsonConverter(typeof(EnumConverter<Image.Type>))]
        public Image.Type imageType = Image.Type.Simple;

        [DefaultValue(false)]
        [JsonProperty(Order = 35)]
        public bool preserveAspect = false;

        /// <summary>
        /// In Unity, fillCenter applies to Sliced and Tiled images; false leaves the middle region
        /// undrawn.
        /// </summary>
        [DefaultValue(true)]
        [JsonProperty(Order = 36)]
        public bool fillCenter = true;

        [DefaultValue(typeof(Image.FillMethod), "Horizontal")]
        [JsonProperty(Order = 37), JsonConverter(typeof(EnumConverter<Image.FillMethod>))]
        public Image.FillMethod fillMethod = Image.FillMethod.Horizontal;

        /// <summary>
        /// Each of the five origin fields belongs to one fill method, and GetFillOrigin reads only
        /// the one matching fillMethod. The others keep their values, so switching back to a method
        /// restores the origin last stored for it.
        /// </summary>
        [DefaultValue(typeof(Image.Origin90), "BottomLeft")]
        [JsonProperty(Order = 38), JsonConverter(typeof(EnumConverter<Image.Origin90>))]
        public Image.Origin90 origin90 = Image.Origin90.BottomLeft;

        [DefaultValue(typeof(Image.Origin180), "Bottom")]
        [JsonProperty(Order = 39), JsonConverter(typeof(EnumConverter<Image.Origin180>))]
        public Image.Origin180 origin180 = Image.Origin180.Bottom;

        [DefaultValue(typeof(Image.Origin360), "Bottom")]
        [JsonProperty(Order = 40), JsonConverter(typeof(EnumConverter<Image.Origin360>))]
        public Image.Origin360 origin360 = Image.Origin360.Bottom;

        [DefaultValue(typeof(Image.OriginHorizontal), "Left")]
        [JsonProperty(Order = 41), JsonConverter(typeof(EnumConverter<Image.OriginHorizontal>))]
        public Image.OriginHorizontal originHorizontal = Image.OriginHorizontal.Left;

        [DefaultValue(typeof(Image.OriginVertical), "Bottom")]
        [JsonProperty(Order = 42), JsonConverter(typeof(EnumConverter<Image.OriginVertical>))]
        public Image.OriginVertical originVertical = Image.OriginVertical.Bottom;

        /// <summary>
        /// Unity treats fillAmount as a fraction from 0 to 1, where 1 means fully filled;
        /// fillClockWise affects the radial methods.
        /// </summary>
        [DefaultValue(1f)]
        [JsonProperty(Order = 43)]
        public float fillAmount = 1;

        [DefaultValue(true)]
        [JsonProperty(Order = 44)]
        public bool fillClockWise = true;

        [DefaultValue(Default.Color.White, typeof(Color))]
        [JsonProperty(Order = 45), JsonConverter(typeof(ColorConverter))]
        public Color color = Color.white;

        [DefaultValue(false)]
        [JsonProperty(Order = 46)]
        public bool useGradient = false;

        [DefaultValue(Default.Color.White, typeof(Color))]
        [JsonProperty(Order = 47), JsonConverter(typeof(ColorConverter))]
        public Color color2 = Color.white;

        [DefaultValue(typeof(GradientDir), "Vertical")]
        [JsonProperty(Order = 48), JsonConverter(typeof(EnumConverter<GradientDir>))]
        public GradientDir gradientDirection = GradientDir.Vertical;

        [DefaultValue(typeof(ImageFit), "None")]
        [JsonProperty(Order = 49), JsonConverter(typeof(EnumConverter<ImageFit>))]
        public ImageFit imageFit = ImageFit.None;

        public ImageProperties()
        {
            controlType = typeof(ImageControl);
            // A new image starts without the asset dictionary; SceneProperties sets this flag
            // again on its own background.
            useDictionary = false;
        }

        public override ControlProperties Clone()
        {
            return this.Clone<ImageProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<ImageProperties>();
        }

        public override void Copy(ControlProperties src)
        {
            base.Copy(src);
            BasicCopy(src);
        }

        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);
            BasicCopy(src);
        }

        private void BasicCopy(ControlProperties src)
        {
            if (this == src) return;
            if (!(src is ImageProperties)) return;

            var copy = src as ImageProperties;
            imageType = copy.imageType;
            preserveAspect = copy.preserveAspect;
            fillCenter = copy.fillCenter;

            fillMethod = copy.fillMethod;
            origin90 = copy.origin90;
            origin180 = copy.origin180;
            origin360 = copy.origin360;
            originHorizontal = copy.originHorizontal;
            originVertical = copy.originVertical;
            fillAmount = copy.fillAmount;
            fillClockWise = copy.fillClockWise;

            color = copy.color;
            useGradient = copy.useGradient;
            color2 = copy.color2;
            gradientDirection = copy.gradientDirection;
            imageFit = copy.imageFit;
        }

        /// <summary>
        /// Maps the current fillMethod to its origin field and returns it as Unity's int
        /// fillOrigin. Example: Vertical with originVertical Top gives 1, and Horizontal with
        /// originHorizontal Left gives 0. A method outside the five cases falls back to 0.
        /// </summary>
        public int GetFillOrigin()
        {
            switch (fillMethod)
            {
                case Image.FillMethod.Horizontal:
                    return (int)originHorizontal;
                case Image.FillMethod.Vertical:
                    return (int)originVertical;
                case Image.FillMethod.Radial90:
                    return (int)origin90;
                case Image.FillMethod.Radial180:
                    return (int)origin180;
                case Image.FillMethod.Radial360:
                    return (int)origin360;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Copies a live Image's origin into this object, choosing the field by the image's
        /// fillMethod rather than this object's. The other origin fields and the fillMethod field
        /// are left unchanged.
        /// </summary>
        public void SetFillOrigin(Image image)
        {
            // Unity's bool conversion is false for both a null Image and a destroyed one, so
            // neither is read.
            if (!image) return;

            switch (image.fillMethod)
            {
                case Image.FillMethod.Horizontal:
                    // The int is cast straight to the enum, so a fillOrigin of 1 on a Horizontal
                    // image becomes Right.
                    originHorizontal = (Image.OriginHorizontal)image.fillOrigin;
                    break;
                case Image.FillMethod.Vertical:
                    originVertical = (Image.OriginVertical)image.fillOrigin;
                    break;
                case Image.FillMethod.Radial90:
                    origin90 = (Image.Origin90)image.fillOrigin;
                    break;
                case Image.FillMethod.Radial180:
                    origin180 = (Image.Origin180)image.fillOrigin;
                    break;
                case Image.FillMethod.Radial360:
                    origin360 = (Image.Origin360)image.fillOrigin;
                    break;
            }
        }
    }
}
