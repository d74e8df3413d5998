/*
 * Maps file extensions to the Unity asset types they load as, case-insensitively, and answers
 * support questions about paths, extensions and types. Anything unmapped resolves to NotSupported,
 * which is typeof(object).
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

namespace WelviDor
{
    public static class SupportedObjects
    {
        public static readonly Type NotSupported = typeof(object);
        public static readonly Type GameObject = typeof(GameObject);
        public static readonly Type UnityObject = typeof(UnityEngine.Object);
        public static readonly Type AudioClip = typeof(AudioClip);
        public static readonly Type FontAsset = typeof(TMP_FontAsset);
        public static readonly Type Texture2D = typeof(Texture2D);
        public static readonly Type TextAsset = typeof(TextAsset);

        /// <summary>
        /// Only GameObject, AudioClip and Texture2D appear as values, so FontAsset, TextAsset and
        /// UnityObject are never reported as supported.
        /// </summary>
        private static readonly Dictionary<string, Type> _typeMap = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { ".prefab", GameObject },

            { ".mp3", AudioClip },
            { ".wav", AudioClip },
            { ".ogg", AudioClip },

            { ".png", Texture2D },
            { ".jpg", Texture2D },
            { ".tiff", Texture2D },
            { ".tga", Texture2D },
            { ".bmp", Texture2D }
        };

        /// <summary>
        /// Path.GetExtension keeps the dot, so photo.PNG gives .PNG, which matches .png here;
        /// photo.jpeg and names without an extension give NotSupported.
        /// </summary>
        public static Type GetTypeFromExtension(this string path)
        {
            if (string.IsNullOrEmpty(path))
                return NotSupported;

            var ext = Path.GetExtension(path);

            if (!string.IsNullOrEmpty(ext))
            {
                if (_typeMap.ContainsKey(ext))
                {
                    return _typeMap[ext];
                }
            }

            return NotSupported;
        }

        public static bool IsSupported<T>(this string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            var ext = Path.GetExtension(path);

            if (!string.IsNullOrEmpty(ext))
            {
                if (_typeMap.ContainsKey(ext))
                {
                    // Exact type match: IsSupported<UnityEngine.Object> is false for a .png even
                    // though Texture2D derives from it.
                    return _typeMap[ext] == typeof(T);
                }
            }

            return false;
        }

        public static bool IsSupported(this Type type)
        {
            if (type == null)
                return false;

            return _typeMap.ContainsValue(type);
        }

        /// <summary>
        /// Expects the leading dot, as in .wav; wav alone is not found.
        /// </summary>
        public static bool IsSupportedExtension(this string ext)
        {
            if (string.IsNullOrEmpty(ext))
                return false;

            return _typeMap.ContainsKey(ext);
        }

        /// <summary>
        /// Compares case-sensitively, unlike the map, so .MP3 returns UNKNOWN; only lower-case
        /// extensions with the dot are recognised.
        /// </summary>
        public static AudioType ParseExtensionToAudioType(this string ext)
        {
            if (ext.Equals(".mp3"))
                return AudioType.MPEG;
            else if (ext.Equals(".wav"))
                return AudioType.WAV;
            else if (ext.Equals(".ogg"))
                return AudioType.OGGVORBIS;

            return AudioType.UNKNOWN;
        }
    }
}
