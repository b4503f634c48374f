// Stand-in for Unity's assets and renderers (Mesh, Material, Texture2D, TextAsset, MeshRenderer,
// ParticleSystemRenderer) and audio (AudioClip, AudioSource, AudioListener): nothing is drawn and
// no sound device is played; PNG goes through StbImageWriteSharp and StbImageSharp.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
	}

	public class Material : Object
	{
		public Texture2D mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh;
	}

	public class Texture2D : Object
	{
		public int width, height;
		public FilterMode filterMode;
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Coordinates outside the texture are clamped to its edge.</summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }

		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = c;
		}

		public void Apply() { }

		/// <summary>Nothing is rendered, so the pixels read are blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 0f));
		}

		/// <summary>Unity's rows go up from the bottom, PNG rows go down from the top.</summary>
		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[width * height * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				Color c = pixels[(height - 1 - i / width) * width + i % width];
				float[] v = { c.r, c.g, c.b, c.a };
				for (int k = 0; k < 4; k++) data[i * 4 + k] = (byte)Math.Round(Mathf.Clamp01(v[k]) * 255f);
			}
			using (MemoryStream s = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s);
				return s.ToArray();
			}
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = image.Width;
			height = image.Height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
			{
				byte[] d = image.Data;
				pixels[(height - 1 - i / width) * width + i % width] = new Color(d[i * 4] / 255f, d[i * 4 + 1] / 255f, d[i * 4 + 2] / 255f, d[i * 4 + 3] / 255f);
			}
			return true;
		}
	}

	public class AudioClip : Object
	{
		public float length;
		/// <summary>Host side: Unity makes clips from sound files.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f, volume = 1f;
		/// <summary>Host side: every clip that Play or PlayOneShot sent out.</summary>
		public List<AudioClip> played = new List<AudioClip>();
		float startedAt = -1f, position;
		bool paused;

		/// <summary>Back at 0 once a clip that does not loop has played to its end.</summary>
		public float time
		{
			get
			{
				float t = startedAt < 0f ? position : position + Time.time - startedAt;
				return loop || t < clip.length ? t : 0f;
			}
		}

		public void Play()
		{
			if (!paused) position = 0f;
			paused = false;
			startedAt = Time.time;
			played.Add(clip);
		}

		public void Pause()
		{
			position = time;
			startedAt = -1f;
			paused = true;
		}

		public void Stop()
		{
			position = 0f;
			startedAt = -1f;
			paused = false;
		}

		public void PlayOneShot(AudioClip c) { played.Add(c); }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
