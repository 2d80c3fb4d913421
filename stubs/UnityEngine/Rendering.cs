// Stand-in for Unity's rendering side (Shader, Material, Renderer, textures, Camera, AudioSource, Screen, Cursor, ScreenCapture): keeps values, draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Shader
	{
		static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public static void SetGlobalFloat(string name, float value) => floats[name] = value;
		public static void SetGlobalVector(string name, Vector4 value) => vectors[name] = value;
		public static float GetGlobalFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
		internal static void Forget() { floats.Clear(); vectors.Clear(); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		/// <summary>
		/// Unity has no parameterless Material constructor; it takes a Shader or a Material.
		/// </summary>
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			textures = new Dictionary<string, Texture>(source.textures);
		}
		public void SetFloat(string name, float value) => floats[name] = value;
		public void SetVector(string name, Vector4 value) => vectors[name] = value;
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture v) ? v : null;
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		Material instance;
		// As in Unity, the first use of material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				// Unity names the renderer's copy with an " (Instance)" suffix; this copy keeps
				// the source's name.
				if (instance == null) instance = sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				return instance;
			}
			set => instance = sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// depth is dropped here; Unity's RenderTexture keeps it in its depth property.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public static class ImageConversion
	{
		// Reads the size from a PNG or JPEG header; the pixels are not kept.
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				tex.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				tex.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
			{
				byte m = data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					tex.height = data[i + 5] << 8 | data[i + 6];
					tex.width = data[i + 7] << 8 | data[i + 8];
					return true;
				}
			}
			return false;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public RenderTexture targetTexture;
	}

	public class AudioSource : Behaviour
	{
	}

	public struct Resolution
	{
		public int width, height;
		public override string ToString() => width + " x " + height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }
		/// <summary>
		/// One fixed entry, unlike Unity, which lists the display's supported modes.
		/// </summary>
		public static Resolution[] resolutions => new[] { new Resolution { width = 1920, height = 1080 } };
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// Unity switches resolution once the current frame ends; here width and height change
			// at once.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class ScreenCapture
	{
		// Writes a black PNG of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			// Unity captures the rendered frame at the end of the frame; this writes the file at
			// once, with every pixel zero.
			int w = Screen.width, h = Screen.height;
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(new byte[(w * 3 + 1) * h]);
			using FileStream file = File.Create(filename);
			file.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			Chunk(file, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(file, "IDAT", pixels.ToArray());
			Chunk(file, "IEND", new byte[0]);
		}

		static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian(data.Length));
			s.Write(typed);
			s.Write(BigEndian((int)~crc));
		}
	}
}
