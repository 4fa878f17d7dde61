/*
 * Static helpers for Texture2D: saving as PNG, copying or alpha-blending pixels at an offset,
 * applying changes, and loading from Resources or from a file path. Pixel edits go through
 * SetPixel and SetPixels and need Apply before they show on the GPU.
 */
using System.IO;
using UnityEngine;

public class TextureUtil
{
	#region --------------- Public Functions

	public static string tempCacheFilePath
	{
		get
		{
			// A fixed name, so each save to this path replaces the last.
			return Application.temporaryCachePath + "/temp.png";
		}
	}

	public static void Save(Texture2D texture, string filename)
	{
		byte[] pngData;
	
		pngData = texture.EncodeToPNG();
		
		// A null or empty encoding is only logged and no file is written.
		if ((pngData != null) && (pngData.Length > 0))
		{
			// Create truncates an existing file, so no old bytes stay after a shorter PNG.
			FileStream fileStream = new FileStream (filename, FileMode.Create, FileAccess.Write);
			BinaryWriter bw = new BinaryWriter(fileStream);
			
			bw.Write(pngData);
			bw.Close();
		
			Debug.Log("New Boxer : " + filename);
		}
		else
		{
			Debug.Log("Failed to encode to png");
		}
	}

	public static void Copy(Texture2D destTex, Texture2D srcTex)
	{
		// The whole-image copy needs equal sizes; otherwise the call does nothing.
		if (null == srcTex || null == destTex || srcTex.width != destTex.width || srcTex.height != destTex.height)
		{
			return;
		}
		destTex.SetPixels(srcTex.GetPixels());
	}

	public static void Copy(Texture2D destTex, Texture2D srcTex, int offsetX, int offsetY)
	{
		if (null == srcTex || null == destTex)
		{
			return;
		}
		
		int w = srcTex.width;
		int h = srcTex.height;
		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				Color color1;
				
				color1 = srcTex.GetPixel(x, y);
				// The source pixel at (x,y) is written to the destination at (x+offsetX,
				// y+offsetY).
				destTex.SetPixel(x + offsetX, y + offsetY, color1);
			}
		}
	}

	public static void Blend(Texture2D destTex, Texture2D srcTex)
	{
		Blend(destTex, srcTex, 0, 0);
	}

	public static void Blend(Texture2D destTex, Texture2D srcTex, int offsetX, int offsetY)
	{
		if (null == srcTex || null == destTex)
		{
			return;
		}
		
		int w = srcTex.width;
		int h = srcTex.height;
		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				Color color1;
				Color color2;
				
				color1 = srcTex.GetPixel(x, y);
				color2 = destTex.GetPixel(x + offsetX, y + offsetY);
				
				// This is source-over blending. For example, a source of (1,0,0) at alpha 0.25
				// over a destination of (0,0,1) gives (0.25,0,0.75).
				float alpha1 = 1.0f - color1.a;
				
				color1.r = color1.r * color1.a + color2.r * alpha1;
				color1.g = color1.g * color1.a + color2.g * alpha1;
				color1.b = color1.b * color1.a + color2.b * alpha1;
				// The result is always fully opaque, whatever the destination's alpha.
				color1.a = 1.0f;
				
				destTex.SetPixel(x + offsetX, y + offsetY, color1);
			}
		}
	}

	public static void Apply(Texture2D texture, bool updateMipmaps, bool makeNoLongerReadable)
	{
		// The texture is applied only when its name is empty; a named texture returns here
		// unchanged.
		if (0 < texture.name.Length)
		{
			return;
		}
		texture.Apply(updateMipmaps, makeNoLongerReadable);
	}

	public static Texture2D Load(string filename)
	{
		// Resources is tried first, then the file system, with the path used as given in both
		// cases.
		Texture2D texture = (Texture2D)Resources.Load(filename, typeof(Texture2D));
		if ((null == texture) && File.Exists(filename))
		{
			string szUrl = filename;
			if (!szUrl.Contains("file://"))
			{
				szUrl = szUrl.Insert(0, "file://");
			}
			WWW www = new WWW(szUrl);
			// The file is read in the background; its texture is ready once the request is done.
			while (!www.isDone)
			{
			}
			texture = www.texture;
		}
		return texture;
	}

	#endregion
}
