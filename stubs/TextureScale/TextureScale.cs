// Stands in for the TextureScale helper script: a bilinear resample of a texture's pixels, in place.
using UnityEngine;

public class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int w = tex.width, h = tex.height;
        var src = tex.GetPixels();
        var dst = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            // Pixel centres map onto pixel centres; the edges clamp.
            float sy = Mathf.Clamp((y + 0.5f) * h / newHeight - 0.5f, 0f, h - 1);
            int y0 = (int)sy, y1 = Mathf.Min(y0 + 1, h - 1);
            float fy = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Mathf.Clamp((x + 0.5f) * w / newWidth - 0.5f, 0f, w - 1);
                int x0 = (int)sx, x1 = Mathf.Min(x0 + 1, w - 1);
                float fx = sx - x0;
                var bottom = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx);
                var top = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx);
                dst[y * newWidth + x] = Color.Lerp(bottom, top, fy);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
