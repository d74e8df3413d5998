/*
 * Holds default values as string constants: JSON object text for two- and three-component booleans
 * and vectors and for rectangle offsets, hex color strings and a Guid string. The nested structs
 * hold nothing but these constants, so they act only as named groups, for example
 * Default.Vector3.One, keyed by the kind of value the text describes.
 */
namespace WelviDor
{
    public static class Default
    {
        public const string Guid = "00000000-0000-0000-0000-000000000000";
        
        public struct Bool2
        {
            public const string False = "{ \"x\": false, \"y\": false }";
            public const string True = "{ \"x\": true, \"y\": true }";
        }

        public struct Bool3
        {
            public const string False = "{ \"x\": false, \"y\": false, \"z\": false }";
            public const string True = "{ \"x\": true, \"y\": true, \"z\": true }";
        }

        public struct Color
        {
            /// <summary>
            /// Colors are written as #RRGGBBAA, so both end in FF and are fully opaque.
            /// </summary>
            public const string White = "#FFFFFFFF";
            public const string Black = "#000000FF";
        }

        public struct RectTransformOffset
        {
            public const string Zero = "{ \"left\": 0, \"bottom\": 0, \"right\": 0, \"top\": 0 }";
        }

        public struct Vector2
        {
            public const string Zero = "{ \"x\": 0, \"y\": 0 }";
            public const string One = "{ \"x\": 1, \"y\": 1 }";
        }

        public struct Vector3
        {
            public const string Zero = "{ \"x\": 0, \"y\": 0, \"z\": 0 }";
            public const string One = "{ \"x\": 1, \"y\": 1, \"z\": 1 }";
        }
    }
}
