// Stand-in for Unity's materials, shaders and textures: named properties kept in memory, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static Dictionary<string, Shader> found = new Dictionary<string, Shader>();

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

		/// <summary>Colours never set read as white.</summary>
		public Color GetColor(string propertyName) { Color c; return P.colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { P.colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { P.floats[propertyName] = value; }
	}

	public class Texture : Object
	{
		internal int w, h;

		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		internal static void ResetState() { active = null; }
	}
}
