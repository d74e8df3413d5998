/*
 * Extension setters that parse a string into a caller's variable in place through ref and also
 * return the new value. Scalar overloads wrap TryParse, so a failed parse overwrites the target
 * with the type's default rather than keeping the old value; the vector and struct overloads pick
 * a field by key and leave the target unchanged for unknown keys.
 */
using System.Globalization;
using UnityEngine;

namespace WelviDor
{
    public static class KeyValueSetter
    {
        public static bool Set(this ref bool target, string value)
        {
            // bool.TryParse accepts true or false in any letter case; anything else, such as 1,
            // leaves target false.
            bool.TryParse(value, out target);
            return target;
        }

        public static int Set(this ref int target, string value)
        {
            // Parsed with the current culture and integer style, so a value such as 1.5 fails and
            // sets 0.
            int.TryParse(value, out target);
            return target;
        }

        public static float Set(this ref float target, string value)
        {
            // Invariant culture keeps the dot as decimal separator whatever the device locale, so
            // 0.5 always parses to 0.5.
            float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out target);
            return target;
        }

        public static TEnum SetEnum<TEnum>(this ref TEnum target, string value) where TEnum : struct
        {
            // Names match case-sensitively; a number string also parses, even when it names no
            // defined member.
            System.Enum.TryParse(value, out target);
            return target;
        }

        /// <summary>
        /// All-or-nothing: every string must parse or the result falls back to original, or to an
        /// empty array when original is null. Values A and Bogus yield original even though A
        /// parses. The out target always ends up equal to the return value.
        /// </summary>
        public static TEnum[] SetEnum<TEnum>(out TEnum[] target, string[] values, TEnum[] original = null) where TEnum : struct
        {
            if (values == null)
            {
                return original != null ? target = original : target = new TEnum[] { };
            }

            var new_values = new TEnum[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                if (!System.Enum.TryParse(values[i], out new_values[i]))
                {
                    return original != null ? target = original : target = new TEnum[] { };
                }
            }

            return target = new_values;
        }

        public static System.Guid Set(this ref System.Guid target, string value)
        {
            System.Guid.TryParse(value, out target);
            return target;
        }

        public static Color Set(this ref Color target, string value)
        {
            ColorUtility.TryParseHtmlString(value, out target);
            return target;
        }

        /// <summary>
        /// x and y route to the float overload through ref on the field, so the struct held by the
        /// caller changes in place.
        /// </summary>
        public static Vector2 Set(this ref Vector2 target, string key, string value)
        {
            switch (key)
            {
                case "x":
                    Set(ref target.x, value);
                    break;
                case "y":
                    Set(ref target.y, value);
                    break;
            }
            return target;
        }

        public static Vector3 Set(this ref Vector3 target, string key, string value)
        {
            switch (key)
            {
                case "x":
                    Set(ref target.x, value);
                    break;
                case "y":
                    Set(ref target.y, value);
                    break;
                case "z":
                    Set(ref target.z, value);
                    break;
            }
            return target;
        }

        public static TextAlignment Set(this ref TextAlignment target, string key, string value)
        {
            switch (key)
            {
                case "vertical":
                    // Enum.TryParse writes straight into the field, so a bad name resets that axis
                    // to the enum's default.
                    System.Enum.TryParse(value, out target.vertical);
                    break;
                case "horizontal":
                    System.Enum.TryParse(value, out target.horizontal);
                    break;
            }
            return target;
        }

        public static TransformMargin Set(this ref TransformMargin target, string key, string value)
        {
            switch (key)
            {
                case "left":
                    Set(ref target.left, value);
                    break;
                case "top":
                    Set(ref target.top, value);
                    break;
                case "right":
                    Set(ref target.right, value);
                    break;
                case "bottom":
                    Set(ref target.bottom, value);
                    break;
            }
            return target;
        }

        public static Bool2 Set(this ref Bool2 target, string key, string value)
        {
            switch (key)
            {
                case "x":
                    bool.TryParse(value, out target.x);
                    break;
                case "y":
                    bool.TryParse(value, out target.y);
                    break;
            }
            return target;
        }

        public static Bool3 Set(this ref Bool3 target, string key, string value)
        {
            switch (key)
            {
                case "x":
                    bool.TryParse(value, out target.x);
                    break;
                case "y":
                    bool.TryParse(value, out target.y);
                    break;
                case "z":
                    bool.TryParse(value, out target.z);
                    break;
            }
            return target;
        }
    }
}
