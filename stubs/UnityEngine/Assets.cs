// Stands in for the Unity engine: assets and Resources. Resources.Load returns the shipped file
// where one exists under the game's Resources folder (a TextAsset for any file, a Texture2D for an
// image, a Font for a font), else a blank placeholder of the asked type named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always finished here, whereas in Unity isDone stays false until the operation completes.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// GAME_RESOURCES_DIR, else a Resources folder beside the running assembly, else the first
		// src/Resources found walking up from the current folder.
		public static string RootFolder
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (!string.IsNullOrEmpty(env)) return env;
				string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(beside)) return beside;
				for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				{
					string s = Path.Combine(d.FullName, "src", "Resources");
					if (Directory.Exists(s)) return s;
				}
				return null;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (loaded.TryGetValue(key, out o) && Object.IsAlive(o)) return o;
			// A path with no file still yields a placeholder, so Load never gives null in this
			// stub, unlike Unity, which returns null when nothing exists at the path.
			o = FromFile(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
			loaded[key] = o;
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string root = RootFolder;
			string dir = root == null ? null : Path.Combine(root, path);
			if (dir != null && Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					if (f.EndsWith(".meta")) continue;
					string rel = (path.Length > 0 ? path.TrimEnd('/') + "/" : "") + Path.GetFileNameWithoutExtension(f);
					T t = FromFile(rel, typeof(T)) as T;
					if (t != null) list.Add(t);
				}
			}
			return list.ToArray();
		}

		public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

		/// <summary>
		/// Nothing is freed in this stub, and the operation is already done, whereas Unity unloads
		/// assets that nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		/// <summary>
		/// Does nothing here, unlike Unity, which removes the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		internal static void Reset() { loaded.Clear(); }

		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".bmp" };
		static readonly string[] fontExt = { ".ttf", ".otf", ".fontsettings" };

		static Object FromFile(string path, Type type)
		{
			string root = RootFolder;
			if (root == null) return null;
			string full = Path.Combine(root, path);
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			List<string> files = new List<string>();
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta")) continue;
				string fn = Path.GetFileName(f);
				if (fn == name || Path.GetFileNameWithoutExtension(fn) == name) files.Add(f);
			}
			if (files.Count == 0) return null;
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
			{
				string ext = Path.GetExtension(f).ToLowerInvariant();
				Object o = null;
				if (Array.IndexOf(imageExt, ext) >= 0)
				{
					// This sprite's rect is 0 x 0, whereas a sprite loaded in Unity has the rect
					// it was imported with.
					if (type == typeof(Sprite)) o = Sprite.Create(ImageFile(f, name), new Rect(0f, 0f, 0f, 0f), new Vector2(0.5f, 0.5f));
					else if (type.IsAssignableFrom(typeof(Texture2D))) o = ImageFile(f, name);
				}
				else if (Array.IndexOf(fontExt, ext) >= 0 && type.IsAssignableFrom(typeof(Font)))
				{
					o = new Font(name);
				}
				if (o == null && type.IsAssignableFrom(typeof(TextAsset)))
				{
					o = new TextAsset(File.ReadAllBytes(f)) { name = name };
				}
				if (o != null) return o;
			}
			return null;
		}

		static Texture2D ImageFile(string file, string name)
		{
			Texture2D t = new Texture2D(0, 0) { name = name };
			byte[] b = File.ReadAllBytes(file);
			// A PNG's IHDR chunk gives the size; other formats keep 0 x 0.
			if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				t.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
				t.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
			}
			return t;
		}

		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			// A blank model still carries the Animator that every model of the game has.
			if (type == typeof(GameObject)) { GameObject go = GameObject.NewAsset(name); go.AddComponent<Animator>(); return go; }
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				return GameObject.NewAsset(name).AddComponent(type);
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { _bytes = bytes; }

		public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

		public string text
		{
			get
			{
				// Skips a UTF-8 byte order mark, as Unity does.
				int start = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, start, _bytes.Length - start);
			}
		}

		public override string ToString() { return text; }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		internal Texture2D() { }

		public void Apply() { }
		/// <summary>
		/// Only a PNG header is read, for its size, and no pixels are decoded; a JPG gives false in
		/// this stub, though Unity's LoadImage accepts it.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			return false;
		}
		/// <summary>
		/// GetPixel always gives Color.clear and SetPixel stores nothing, unlike Unity, which reads
		/// and writes the texture's pixels.
		/// </summary>
		public Color GetPixel(int x, int y) { return Color.clear; }
		public void SetPixel(int x, int y, Color color) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a shader here, whereas Unity's Shader.Find returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			props = new Dictionary<string, object>(source.props);
		}
		internal Material() { color = Color.white; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = -1;

		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetInt(string name, int value) { props[name] = (float)value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; props[name] = value; }
		public Color GetColor(string name) { object v; return name == "_Color" ? color : props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.clear; }
		public void SetVector(string name, Vector4 value) { props[name] = value; }
		public Vector4 GetVector(string name) { object v; return props.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public void SetTexture(string name, Texture value) { if (name == "_MainTex") mainTexture = value; props[name] = value; }
		public Texture GetTexture(string name) { object v; return name == "_MainTex" ? mainTexture : props.TryGetValue(name, out v) ? v as Texture : null; }
		internal override void ResetCopy() { props = new Dictionary<string, object>(props); }
		public bool HasProperty(string name) { return props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
	}

	// A font asset: its glyph texture hangs on its material, as in Unity.
	public class Font : Object
	{
		public Font() : this("") { }

		public Font(string name)
		{
			material = new Material { mainTexture = new Texture2D(0, 0) };
			this.name = name;
		}

		public override string name
		{
			get { return base.name; }
			set
			{
				base.name = value;
				if (material != null) material.name = value;
				if (material != null && material.mainTexture != null) material.mainTexture.name = value;
			}
		}

		public Material material { get; set; }
		public int fontSize { get { return 0; } }
	}

	public class RuntimeAnimatorController : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 2;
		public int frequency { get; set; } = 44100;
	}
}
