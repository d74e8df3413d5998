// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite: sizes only, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;

        internal Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Internal here, while Unity's Texture2D(width, height) constructor is public.
        /// </summary>
        internal Texture2D(int width, int height) : base(width, height)
        {
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is ignored in this stub, while Unity keeps it as the render texture's depth-buffer
        /// precision.
        /// </summary>
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Rect m_Rect;

        private Sprite()
        {
        }

        /// <summary>
        /// pivot, pixelsPerUnit and the texture are dropped here, while a Unity sprite keeps all
        /// three in its pivot, pixelsPerUnit and texture properties.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                name = texture ? texture.name : "",
                m_Rect = rect,
            };
        }

        public Rect rect
        {
            get { return m_Rect; }
        }
    }

    /// <summary>Reads the pixel size from a PNG (IHDR) or JPEG (SOFn) header.</summary>
    internal static class ImageHeader
    {
        internal static bool TryRead(byte[] bytes, out int width, out int height)
        {
            width = height = 0;
            if (bytes == null)
                return false;
            return TryPng(bytes, ref width, ref height) || TryJpeg(bytes, ref width, ref height);
        }

        private static bool TryPng(byte[] b, ref int width, ref int height)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (b.Length < 24)
                return false;
            for (int i = 0; i < signature.Length; i++)
            {
                if (b[i] != signature[i])
                    return false;
            }
            if (b[12] != 'I' || b[13] != 'H' || b[14] != 'D' || b[15] != 'R')
                return false;
            width = BigEndian32(b, 16);
            height = BigEndian32(b, 20);
            return width > 0 && height > 0;
        }

        private static bool TryJpeg(byte[] b, ref int width, ref int height)
        {
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
                return false;
            int i = 2;
            while (i + 3 < b.Length)
            {
                if (b[i] != 0xFF)
                    return false;
                byte marker = b[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    i += 2;
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                    return false;
                int length = (b[i + 2] << 8) | b[i + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    if (i + 8 >= b.Length)
                        return false;
                    height = (b[i + 5] << 8) | b[i + 6];
                    width = (b[i + 7] << 8) | b[i + 8];
                    return width > 0 && height > 0;
                }
                if (length < 2)
                    return false;
                i += 2 + length;
            }
            return false;
        }

        private static int BigEndian32(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
