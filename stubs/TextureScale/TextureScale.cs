// Stand-in for the TextureScale helper: resizes a Texture2D in place by bilinear sampling of its pixels.
using UnityEngine;

public static class TextureScale
{
	/// <summary>Resizes tex to newWidth x newHeight (its pixels resampled bilinearly) and applies it.</summary>
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		if (tex == null || newWidth <= 0 || newHeight <= 0)
			return;
		int w = tex.width;
		int h = tex.height;
		Color[] src = tex.GetPixels();
		Color[] dst = new Color[newWidth * newHeight];
		if (src != null && src.Length >= w * h && w > 0 && h > 0)
		{
			// Maps destination pixel centres onto the source, so edges clamp and a same-size resize keeps every pixel.
			float ratioX = (float)w / newWidth;
			float ratioY = (float)h / newHeight;
			for (int y = 0; y < newHeight; y++)
			{
				float sy = (y + 0.5f) * ratioY - 0.5f;
				int y0 = Clamp((int)System.Math.Floor(sy), 0, h - 1);
				int y1 = Clamp(y0 + 1, 0, h - 1);
				float fy = Clamp01(sy - y0);
				for (int x = 0; x < newWidth; x++)
				{
					float sx = (x + 0.5f) * ratioX - 0.5f;
					int x0 = Clamp((int)System.Math.Floor(sx), 0, w - 1);
					int x1 = Clamp(x0 + 1, 0, w - 1);
					float fx = Clamp01(sx - x0);
					Color top = Mix(src[y0 * w + x0], src[y0 * w + x1], fx);
					Color bottom = Mix(src[y1 * w + x0], src[y1 * w + x1], fx);
					dst[y * newWidth + x] = Mix(top, bottom, fy);
				}
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}

	static Color Mix(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}

	static int Clamp(int v, int lo, int hi)
	{
		return v < lo ? lo : (v > hi ? hi : v);
	}

	static float Clamp01(float v)
	{
		return v < 0f ? 0f : (v > 1f ? 1f : v);
	}
}
