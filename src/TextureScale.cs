/*
 * Resamples a texture's pixels bilinearly to a new size and writes them back into the same texture
 * object.
 */
using UnityEngine;

public static class TextureScale {
	/// <summary>
	/// Resizes tex in place; each new pixel blends the four old pixels nearest its centre.
	/// </summary>
	public static void Bilinear (Texture2D tex, int newWidth, int newHeight) {
		Color[] old = tex.GetPixels ();
		int w = tex.width, h = tex.height;
		Color[] pixels = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++) {
			// Maps the new row's centre onto the old rows and clamps it to the edges. Halving 4
			// rows to 2, row 0 gives 0.5*4/2 - 0.5 = 0.5, halfway between old rows 0 and 1.
			float fy = Mathf.Clamp ((y + 0.5f) * h / newHeight - 0.5f, 0, h - 1);
			// At the last row, y1 equals y0, so the edge blends a row with itself.
			int y0 = (int)fy, y1 = Mathf.Min (y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++) {
				float fx = Mathf.Clamp ((x + 0.5f) * w / newWidth - 0.5f, 0, w - 1);
				int x0 = (int)fx, x1 = Mathf.Min (x0 + 1, w - 1);
				Color low = Color.Lerp (old [y0 * w + x0], old [y0 * w + x1], fx - x0);
				Color high = Color.Lerp (old [y1 * w + x0], old [y1 * w + x1], fx - x0);
				pixels [y * newWidth + x] = Color.Lerp (low, high, fy - y0);
			}
		}
		// The pixels were read into old before Resize, which leaves the contents undefined. Apply
		// uploads the new pixels.
		tex.Resize (newWidth, newHeight);
		tex.SetPixels (pixels);
		tex.Apply ();
	}
}
