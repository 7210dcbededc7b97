// Stand-in for Unity's materials, shaders and textures: named properties and pixels kept in memory, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public int maximumLOD = -1;
		public bool isSupported { get { return true; } }

		/// <summary>There are no shader files here, so every name finds a shader of that name (the same one each time).</summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
			return s;
		}

		internal static void ResetState() { found = new Dictionary<string, Shader>(); }
	}

	public class Material : Object
	{
		/// <summary>Property values, tagged with their owner so a copied material makes its own.</summary>
		sealed class Props
		{
			internal Material owner;
			internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
			internal Dictionary<string, float> floats = new Dictionary<string, float>();
			internal Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
			internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

			internal Props CopyFor(Material m)
			{
				return new Props
				{
					owner = m,
					colors = new Dictionary<string, Color>(colors), floats = new Dictionary<string, float>(floats),
					vectors = new Dictionary<string, Vector4>(vectors), textures = new Dictionary<string, Texture>(textures),
				};
			}
		}

		Props props;
		internal Renderer instanceOwner;

		public Shader shader;
		public int renderQueue = 2000;
		public string[] shaderKeywords = new string[0];

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			shaderKeywords = (string[])source.shaderKeywords.Clone();
			props = source.P.CopyFor(this);
		}

		Props P
		{
			get
			{
				if (props != null && ReferenceEquals(props.owner, this)) return props;
				// A copy made by Instantiate shares its source's table and is no renderer's instance.
				if (props != null) instanceOwner = null;
				return props = props == null ? new Props { owner = this } : props.CopyFor(this);
			}
		}
		internal bool IsInstanceOf(Renderer r) { Props unused = P; return ReferenceEquals(instanceOwner, r); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>Colours never set read as white.</summary>
		public Color GetColor(string propertyName) { Color c; return P.colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { P.colors[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return P.floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetFloat(string propertyName, float value) { P.floats[propertyName] = value; }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public Vector4 GetVector(string propertyName) { Vector4 v; return P.vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
		public void SetVector(string propertyName, Vector4 value) { P.vectors[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return P.textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture value) { P.textures[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { Vector4 v; return P.vectors.TryGetValue(propertyName + "_ST", out v) ? new Vector2(v.z, v.w) : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { Vector2 s = GetTextureScale(propertyName); P.vectors[propertyName + "_ST"] = new Vector4(s.x, s.y, offset.x, offset.y); }
		public Vector2 GetTextureScale(string propertyName) { Vector4 v; return P.vectors.TryGetValue(propertyName + "_ST", out v) ? new Vector2(v.x, v.y) : Vector2.one; }
		public void SetTextureScale(string propertyName, Vector2 scale) { Vector2 o = GetTextureOffset(propertyName); P.vectors[propertyName + "_ST"] = new Vector4(scale.x, scale.y, o.x, o.y); }

		/// <summary>True for a property that was set, and for the colour and main texture most shaders have.</summary>
		public bool HasProperty(string propertyName)
		{
			Props p = P;
			return propertyName == "_Color" || propertyName == "_MainTex" || p.colors.ContainsKey(propertyName) || p.floats.ContainsKey(propertyName)
				|| p.vectors.ContainsKey(propertyName) || p.textures.ContainsKey(propertyName);
		}
		public void CopyPropertiesFromMaterial(Material source) { if (source != null) props = source.P.CopyFor(this); }
		public void EnableKeyword(string keyword) { if (System.Array.IndexOf(shaderKeywords, keyword) < 0) { List<string> k = new List<string>(shaderKeywords) { keyword }; shaderKeywords = k.ToArray(); } }
		public void DisableKeyword(string keyword) { shaderKeywords = System.Array.FindAll(shaderKeywords, k => k != keyword); }
	}

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		internal int w, h;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public float mipMapBias;

		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format = TextureFormat.ARGB32;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = Mathf.Max(0, width);
			h = Mathf.Max(0, height);
			this.format = format;
			pixels = new Color[w * h];
		}

		Color[] Pixels { get { if (pixels == null || pixels.Length != w * h) pixels = new Color[w * h]; return pixels; } }

		public Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0) return Color.clear;
			return Pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			Color[] p = (Color[])Pixels.Clone();
			p[y * w + x] = color;
			pixels = p;
		}
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors) { if (colors != null && colors.Length == w * h) pixels = (Color[])colors.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public bool Resize(int width, int height) { w = Mathf.Max(0, width); h = Mathf.Max(0, height); pixels = new Color[w * h]; return true; }

		/// <summary>Takes the size from PNG or JPEG data; the pixels stay blank. False for data of neither kind.</summary>
		public bool LoadImage(byte[] data)
		{
			int width, height;
			if (!ImageSize(data, out width, out height)) return false;
			Resize(width, height);
			return true;
		}

		static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) { i++; continue; }
				byte marker = d[i + 1];
				int len = (d[i + 2] << 8) | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xC3)
				{
					height = (d[i + 5] << 8) | d[i + 6];
					width = (d[i + 7] << 8) | d[i + 8];
					return true;
				}
				i += 2 + len;
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		bool created;
		public int depth;
		public RenderTextureFormat format;

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; this.depth = depth; this.format = format; }

		public bool Create() { return created = true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }

		internal static void ResetState() { active = null; }
	}
}
