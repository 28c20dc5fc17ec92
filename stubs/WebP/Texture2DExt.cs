// Stand-in for the unity.webp plugin (WebP): decodes WebP bytes into a Texture2D through the Texture2D stand-in (SkiaSharp).
using UnityEngine;

namespace WebP
{
    public enum Error { Success, InvalidHeader, InvalidParam, BitstreamError, NotEnoughData }

    public static class Texture2DExt
    {
        public static Texture2D CreateTexture2DFromWebP(this byte[] lData, bool lMipmaps, bool lLinear, out Error lError)
        {
            if (lData == null || lData.Length == 0) { lError = Error.InvalidParam; return null; }
            if (lData.Length < 12) { lError = Error.NotEnoughData; return null; }
            if (lData[0] != 'R' || lData[1] != 'I' || lData[2] != 'F' || lData[3] != 'F' ||
                lData[8] != 'W' || lData[9] != 'E' || lData[10] != 'B' || lData[11] != 'P') { lError = Error.InvalidHeader; return null; }
            // lMipmaps and lLinear are ignored here; the plugin uses them for mipmaps and color
            // space.
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(lData)) { lError = Error.BitstreamError; return null; }
            lError = Error.Success;
            return tex;
        }
    }
}
