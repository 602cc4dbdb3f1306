// Stand-in for UnityEngine's Texture, Texture2D and Sprite (engine not available here): pixels kept in memory, a real shelf packer for PackTextures, image size read from PNG/JPEG headers (pixels are not decoded).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        BGRA32 = 14
    }

    public class Texture : Object
    {
        internal int _width;
        internal int _height;

        public virtual int width { get { return _width; } }
        public virtual int height { get { return _height; } }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;
        TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format is only recorded: pixels are always kept as full-precision Color, so RGB24
        /// keeps alpha and DXT1 loses nothing, unlike Unity, which stores them in the chosen
        /// format; the mipmap flag is ignored.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            _width = Mathf.Max(0, width);
            _height = Mathf.Max(0, height);
            _format = format;
            name = "";
        }

        internal Texture2D() : this(2, 2)
        {
        }

        static Texture2D s_White;

        // A 4x4 white texture, made once.
        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White == null)
                {
                    s_White = new Texture2D(4, 4);
                    s_White.SetPixels(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(Color.white, 16)));
                }
                return s_White;
            }
        }

        public TextureFormat format { get { return _format; } }

        Color[] Pixels
        {
            get
            {
                if (_pixels == null || _pixels.Length != _width * _height)
                {
                    _pixels = new Color[_width * _height];
                }
                return _pixels;
            }
        }

        // Coordinates wrap (repeat), as with the default wrap mode.
        public Color GetPixel(int x, int y)
        {
            if (_width == 0 || _height == 0)
            {
                return Color.clear;
            }
            x = ((x % _width) + _width) % _width;
            y = ((y % _height) + _height) % _height;
            return Pixels[x + y * _width];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < _width && y < _height)
            {
                Pixels[x + y * _width] = color;
            }
        }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != _width * _height)
            {
                throw new System.ArgumentException("Texture2D.SetPixels: array size does not match the texture size.");
            }
            _pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Empty, since the pixels exist only in memory; in Unity, Apply uploads SetPixel/SetPixels
        /// changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        internal void Reinitialize(int width, int height)
        {
            _width = width;
            _height = height;
            _pixels = null;
        }

        // Shelf packing into the smallest power-of-two atlas up to maxSize (sources scaled down when they do not fit);
        // fills this texture's pixels and returns each source's rect in 0..1 atlas space, in order.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048, bool makeNoLongerReadable = false)
        {
            int n = textures == null ? 0 : textures.Length;
            Rect[] rects = new Rect[n];
            if (n == 0)
            {
                return rects;
            }
            int maxSize = Mathf.Max(1, maximumAtlasSize);
            float scale = 1f;
            int[] w = new int[n];
            int[] h = new int[n];
            int[] px = new int[n];
            int[] py = new int[n];
            int atlasW = 0;
            int atlasH = 0;
            while (true)
            {
                int widest = 1;
                for (int i = 0; i < n; i++)
                {
                    int sw = textures[i] == null ? 0 : textures[i].width;
                    int sh = textures[i] == null ? 0 : textures[i].height;
                    w[i] = sw == 0 ? 0 : Mathf.Max(1, (int)(sw * scale));
                    h[i] = sh == 0 ? 0 : Mathf.Max(1, (int)(sh * scale));
                    widest = Mathf.Max(widest, w[i]);
                }
                long bestArea = long.MaxValue;
                for (int tryW = Mathf.NextPowerOfTwo(widest); tryW <= maxSize; tryW *= 2)
                {
                    int[] tx = new int[n];
                    int[] ty = new int[n];
                    int used = Shelf(w, h, padding, tryW, tx, ty);
                    int tryH = Mathf.NextPowerOfTwo(Mathf.Max(1, used));
                    if (tryH <= maxSize && (long)tryW * tryH < bestArea)
                    {
                        bestArea = (long)tryW * tryH;
                        atlasW = tryW;
                        atlasH = tryH;
                        tx.CopyTo(px, 0);
                        ty.CopyTo(py, 0);
                    }
                }
                if (bestArea != long.MaxValue)
                {
                    break;
                }
                scale *= 0.5f;
            }

            Reinitialize(atlasW, atlasH);
            Color[] dst = Pixels;
            for (int i = 0; i < n; i++)
            {
                Texture2D src = textures[i];
                if (src != null && w[i] > 0 && h[i] > 0)
                {
                    for (int y = 0; y < h[i]; y++)
                    {
                        for (int x = 0; x < w[i]; x++)
                        {
                            dst[(px[i] + x) + (py[i] + y) * atlasW] = src.GetPixel(x * src.width / w[i], y * src.height / h[i]);
                        }
                    }
                }
                rects[i] = new Rect((float)px[i] / atlasW, (float)py[i] / atlasH, (float)w[i] / atlasW, (float)h[i] / atlasH);
            }
            return rects;
        }

        // Places items tallest first in rows of the given width; returns the height used.
        static int Shelf(int[] w, int[] h, int padding, int width, int[] x, int[] y)
        {
            List<int> order = new List<int>();
            for (int i = 0; i < w.Length; i++)
            {
                order.Add(i);
            }
            order.Sort((a, b) => h[b] != h[a] ? h[b].CompareTo(h[a]) : a.CompareTo(b));
            int cx = 0;
            int cy = 0;
            int rowH = 0;
            foreach (int i in order)
            {
                if (cx > 0 && cx + w[i] > width)
                {
                    cy += rowH + padding;
                    cx = 0;
                    rowH = 0;
                }
                x[i] = cx;
                y[i] = cy;
                cx += w[i] + padding;
                rowH = Mathf.Max(rowH, h[i]);
            }
            return cy + rowH;
        }

        // Takes the size from a PNG or JPEG header; the pixels are not decoded (left blank).
        // Data that is neither gives an 8x8 texture and false, as in Unity.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            int w, h;
            if (ImageSize(data, out w, out h))
            {
                // Only the size changes and format keeps its earlier value, unlike Unity, which
                // switches the texture to the format of the decoded image.
                Reinitialize(w, h);
                return true;
            }
            Reinitialize(8, 8);
            return false;
        }

        internal static bool ImageSize(byte[] d, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (d == null)
            {
                return false;
            }
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47 && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int marker = d[i + 1];
                    if (marker == 0xFF || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                    {
                        i += marker == 0xFF ? 1 : 2;
                        continue;
                    }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D _texture;
        Rect _rect;
        Vector2 _pivot;
        float _pixelsPerUnit = 100f;

        Sprite()
        {
            name = "";
        }

        public Texture2D texture { get { return _texture; } }
        public Rect rect { get { return _rect; } }
        public Vector2 pivot { get { return _pivot; } }
        public float pixelsPerUnit { get { return _pixelsPerUnit; } }

        // pivot is given in 0..1 of the rect, kept in pixels as Unity reports it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The rect is not checked against the texture's size, unlike Unity, which refuses a
            // rect outside the texture and returns no sprite.
            Sprite s = new Sprite();
            s._texture = texture;
            s._rect = rect;
            s._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s._pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }
}
