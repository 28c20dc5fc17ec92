// Stand-in for Unity's Texture, Texture2D and Sprite: sizes and RGBA pixels, images decoded with SkiaSharp (PNG/JPEG/WebP); not uploaded anywhere.
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }
    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Repeat = 0 }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width, m_Height;
        [SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
        [SerializeField] TextureWrapMode m_WrapMode;
        public virtual int width => m_Width;
        public virtual int height => m_Height;
    }

    public class Texture2D : Texture
    {
        [SerializeField] TextureFormat m_Format;
        // RGBA bytes, row 0 at the bottom as in Unity.
        [SerializeField] byte[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false)
        {
            m_Width = width; m_Height = height; m_Format = textureFormat;
            m_Pixels = new byte[width * height * 4];
        }

        // Replaces size and pixels with the decoded image; false (texture unchanged) when the bytes are not an image.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length == 0) return false;
            SKImageInfo probe = SKBitmap.DecodeBounds(data);
            if (probe.Width <= 0 || probe.Height <= 0) return false;
            using var bmp = SKBitmap.Decode(data, new SKImageInfo(probe.Width, probe.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul));
            if (bmp == null) return false;
            int w = bmp.Width, h = bmp.Height, row = w * 4;
            byte[] src = bmp.Bytes, px = new byte[row * h];
            for (int y = 0; y < h; y++) System.Buffer.BlockCopy(src, y * bmp.RowBytes, px, (h - 1 - y) * row, row);
            m_Width = w; m_Height = h; m_Pixels = px; m_Format = TextureFormat.RGBA32;
            return true;
        }

    }

    public class Sprite : Object
    {
        Texture2D _texture;
        Rect _rect;
        Vector2 _pivot;
        float _pixelsPerUnit = 100f;

        public Texture2D texture => _texture;
        public Bounds bounds => new Bounds(
            new Vector3((0.5f * _rect.width - _pivot.x) / _pixelsPerUnit, (0.5f * _rect.height - _pivot.y) / _pixelsPerUnit, 0f),
            new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0f));

        // pivot is given normalized (0..1 of the rect) and kept in pixels, as Unity's Sprite.pivot reports it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new System.ArgumentNullException(nameof(texture));
            return new Sprite { name = "", _texture = texture, _rect = rect, _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), _pixelsPerUnit = pixelsPerUnit > 0 ? pixelsPerUnit : 100f };
        }
    }
}
