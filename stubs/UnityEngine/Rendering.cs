// Plain stand-in of the Unity engine: renderers, meshes, materials and textures hold what is set on
// them; nothing is drawn. Texture2D decodes PNG with StbImageSharp; Resources reads a folder on disk.
using System;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;
		bool _instanced;

		public Material sharedMaterial
		{
			get { return _material; }
			set { _material = value; _instanced = false; }
		}

		// The first read makes this renderer its own copy of the shared material, as in the engine.
		public Material material
		{
			get
			{
				if (!_instanced) _material = _material == null ? new Material((Shader)null) : new Material(_material);
				_instanced = true;
				return _material;
			}
			set { _material = value; _instanced = true; }
		}

		// The mesh's box, scaled and placed by the transform.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Vector3 position = transform.position;
				if (filter == null || filter.mesh == null || filter.mesh.vertices.Length == 0) return new Bounds { min = position, max = position };
				Vector3 scale = transform.lossyScale;
				Vector3[] points = filter.mesh.vertices.Select(v => position + Vector3.Scale(v, scale)).ToArray();
				return new Bounds
				{
					min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z)),
					max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z))
				};
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		readonly byte[] _rgba;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			_rgba = new byte[width * height * 4];
		}

		internal Texture2D(byte[] png)
		{
			ImageResult image = ImageResult.FromMemory(png, ColorComponents.RedGreenBlueAlpha);
			width = image.Width;
			height = image.Height;
			_rgba = image.Data;
		}

		// y counts from the bottom row; coordinates outside wrap or clamp by wrapMode.
		public Color GetPixel(int x, int y)
		{
			x = Wrap(x, width);
			y = height - 1 - Wrap(y, height);
			int i = (y * width + x) * 4;
			return new Color(_rgba[i] / 255f, _rgba[i + 1] / 255f, _rgba[i + 2] / 255f, _rgba[i + 3] / 255f);
		}

		int Wrap(int v, int size)
		{
			return wrapMode == TextureWrapMode.Repeat ? ((v % size) + size) % size : Math.Min(Math.Max(v, 0), size - 1);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Stand-in setting: the Resources folder on disk, beside the program by default.
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		// A .png loads as a Texture2D named by its file, any other file as a TextAsset; missing gives null.
		public static Object Load(string path)
		{
			string directory = Path.GetDirectoryName(Path.Combine(folder, path));
			string file = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			if (Path.GetExtension(file) == ".png") return new Texture2D(File.ReadAllBytes(file)) { name = name };
			return new TextAsset { name = name, text = File.ReadAllText(file) };
		}

		public static void UnloadAsset(Object assetToUnload) { Object.Destroy(assetToUnload); }

		// Nothing is cached, so there is nothing to release.
		public static void UnloadUnusedAssets() { }
	}
}
