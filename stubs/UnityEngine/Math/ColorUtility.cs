// Stand-in for Unity's ColorUtility static class.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class ColorUtility
    {
        private static readonly Dictionary<string, uint> s_Names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            ["red"] = 0xFF0000FF, ["cyan"] = 0x00FFFFFF, ["blue"] = 0x0000FFFF, ["darkblue"] = 0x0000A0FF,
            ["lightblue"] = 0xADD8E6FF, ["purple"] = 0x800080FF, ["yellow"] = 0xFFFF00FF, ["lime"] = 0x00FF00FF,
            ["fuchsia"] = 0xFF00FFFF, ["white"] = 0xFFFFFFFF, ["silver"] = 0xC0C0C0FF, ["grey"] = 0x808080FF,
            ["black"] = 0x000000FF, ["orange"] = 0xFFA500FF, ["brown"] = 0xA52A2AFF, ["maroon"] = 0x800000FF,
            ["green"] = 0x008000FF, ["olive"] = 0x808000FF, ["navy"] = 0x000080FF, ["teal"] = 0x008080FF,
            ["aqua"] = 0x00FFFFFF, ["magenta"] = 0xFF00FFFF,
        };

        /// <summary>
        /// Parses #RGB, #RGBA, #RRGGBB, #RRGGBBAA (alpha 1 when absent) or one of Unity's colour
        /// names; on failure color is (0, 0, 0, 0).
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            uint rgba;
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            if (htmlString[0] != '#')
            {
                if (!s_Names.TryGetValue(htmlString, out rgba))
                {
                    return false;
                }
            }
            else
            {
                string hex = htmlString.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    var wide = new char[hex.Length * 2];
                    for (int i = 0; i < hex.Length; i++)
                    {
                        wide[i * 2] = wide[i * 2 + 1] = hex[i];
                    }
                    hex = new string(wide);
                }
                if (hex.Length != 6 && hex.Length != 8)
                {
                    return false;
                }
                rgba = 0;
                foreach (char c in hex)
                {
                    int digit = HexDigit(c);
                    if (digit < 0)
                    {
                        return false;
                    }
                    rgba = (rgba << 4) | (uint)digit;
                }
                if (hex.Length == 6)
                {
                    rgba = (rgba << 8) | 0xFF;
                }
            }
            color = new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
            return true;
        }

        /// <summary>Upper-case RRGGBBAA without '#'; each channel clamped to [0, 1] and rounded from c * 255.</summary>
        public static string ToHtmlStringRGBA(Color color)
        {
            return $"{ToByte(color.r):X2}{ToByte(color.g):X2}{ToByte(color.b):X2}{ToByte(color.a):X2}";
        }

        private static int ToByte(float c) => Mathf.RoundToInt(Mathf.Clamp01(c) * 255f);

        private static int HexDigit(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - '0';
            }
            if (c >= 'a' && c <= 'f')
            {
                return c - 'a' + 10;
            }
            if (c >= 'A' && c <= 'F')
            {
                return c - 'A' + 10;
            }
            return -1;
        }
    }
}
