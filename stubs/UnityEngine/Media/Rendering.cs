// Plain stand-in of the game engine's scripting API (not the engine): rendering holders that draw nothing.
namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>Returns a shader holding the given name.</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Texture : Object
	{
	}

	/// <summary>A blank placeholder.</summary>
	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component
	{
		private Material assigned;
		[System.NonSerialized]
		private bool own;

		/// <summary>The first read makes a copy owned by this renderer, so objects sharing the material are unaffected.</summary>
		public Material material
		{
			get
			{
				if (assigned != null && !own)
				{
					assigned = new Material(assigned);
					own = true;
				}
				return assigned;
			}
			set
			{
				assigned = value;
				own = false;
			}
		}

		/// <summary>The material as assigned, without making a copy.</summary>
		public Material sharedMaterial { get { return assigned; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static Color ambientLight;

		static RenderSettings()
		{
			Engine.Resetting += () => { fogColor = new Color(); ambientLight = new Color(); };
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;

		/// <summary>Headless there is nothing to emit.</summary>
		public void Play(bool withChildren = true)
		{
		}
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public class TextAsset : Object
	{
		private readonly string content;

		public TextAsset(string text)
		{
			content = text;
		}

		public string text
		{
			get { return content; }
		}
	}
}
