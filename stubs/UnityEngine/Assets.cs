// Stand-in for the engine's art, sound and device components: plain objects that keep what is set and answer defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public Vector2 texelSize { get { return new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f); } }
	}

	/// <summary>A texture with its pixels kept in memory (blank: transparent black).</summary>
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			m_Pixels = new Color32[Math.Max(0, width * height)];
		}
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels32(Fill(16, new Color32(255, 255, 255, 255))); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels32(Fill(16, new Color32(0, 0, 0, 255))); return t; } }
		static Color32[] Fill(int n, Color32 c) { Color32[] a = new Color32[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

		public Color GetPixel(int x, int y) { return InRange(x, y) ? (Color)m_Pixels[y * width + x] : new Color(0, 0, 0, 0); }
		public void SetPixel(int x, int y, Color c) { if (InRange(x, y)) m_Pixels[y * width + x] = c; }
		public Color[] GetPixels() { Color[] r = new Color[m_Pixels.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Pixels[i]; return r; }
		public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < m_Pixels.Length; i++) m_Pixels[i] = colors[i]; }
		public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { for (int i = 0; i < colors.Length && i < m_Pixels.Length; i++) m_Pixels[i] = colors[i]; }
		bool InRange(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { width = w; height = h; m_Pixels = new Color32[w * h]; return true; }
		/// <summary>Copies from the screen/render target, which is blank here: the area becomes transparent.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, new Color(0, 0, 0, 0));
		}
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		/// <summary>A PNG (RGBA, 8 bit, unfiltered) of the pixels.</summary>
		public byte[] EncodeToPNG() { return Png.Encode(width, height, m_Pixels); }
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
	}

	static class Png
	{
		internal static byte[] Encode(int w, int h, Color32[] px)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)   // rows top to bottom; the engine's row 0 is the bottom
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			MemoryStream z = new MemoryStream();
			using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true))
				raw.WriteTo(zs);
			MemoryStream o = new MemoryStream();
			o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			MemoryStream ihdr = new MemoryStream();
			WriteInt(ihdr, w); WriteInt(ihdr, h); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(o, "IHDR", ihdr.ToArray());
			Chunk(o, "IDAT", z.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			byte[] t = Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { t, data })
				foreach (byte b in part)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			WriteInt(s, (int)~crc);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		public bool Create() { return true; }
		public void Release() { }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public bool isSupported { get { return true; } }
		public int renderQueue { get; set; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	/// <summary>Keeps the shader, the textures, colours and numbers set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (KeyValuePair<string, object> kv in source.m_Props) m_Props[kv.Key] = kv.Value; renderQueue = source.renderQueue; name = source.name; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_Offset", Vector2.zero); } set { m_Props["_MainTex_ST_Offset"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_Scale", Vector2.one); } set { m_Props["_MainTex_ST_Scale"] = value; } }
		T Get<T>(string n, T def) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : def; }
		public bool HasProperty(string n) { return m_Props.ContainsKey(n); }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float v) { m_Props[n] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int v) { m_Props[n] = (float)v; }
		public int GetInt(string n) { return (int)Get(n, 0f); }
		public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetTexture(string n, Texture t) { m_Props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void CopyPropertiesFromMaterial(Material m) { foreach (KeyValuePair<string, object> kv in m.m_Props) m_Props[kv.Key] = kv.Value; }
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		public Bounds bounds { get; set; }
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value ?? new Vector3[0]; } }
		public int vertexCount { get { return m_Vertices.Length; } }
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int subMeshCount { get; set; } = 1;
		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout) { m_Vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; colors32 = new Color32[0]; bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() { }
		public void MarkDynamic() { }
		public void SetTriangles(int[] t, int submesh) { triangles = t; }
		public int[] GetTriangles(int submesh) { return triangles; }
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { if (m_Mesh == null) m_Mesh = sharedMesh ?? new Mesh(); return m_Mesh; } set { m_Mesh = value; sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; m_Instanced = false; } }
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; m_Instanced = false; } }
		/// <summary>The first read makes the renderer's own copy of its materials, as the engine does.</summary>
		public Material material
		{
			get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new[] { value }; m_Instanced = true; }
		}
		public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; m_Instanced = true; } }
		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) };
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) { Material m = new Material(m_Materials[i]); m.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = m; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// <summary>An orthographic camera: world units map to the screen through orthographicSize (half the screen height)
	/// around the camera's position.</summary>
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_All = new List<Camera>();
		public static Camera main
		{
			get
			{
				foreach (Camera c in s_All) if (c && c.isActiveAndEnabled && c.tag == "MainCamera") return c;
				foreach (Camera c in s_All) if (c && c.isActiveAndEnabled) return c;
				return null;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return s_All.FindAll(c => c && c.isActiveAndEnabled).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }

		internal override void GoLive() { base.GoLive(); if (!s_All.Contains(this)) s_All.Add(this); }
		internal override void DestroyComponent() { s_All.Remove(this); base.DestroyComponent(); }

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 1f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * ScreenW, r.y * ScreenH, r.width * ScreenW, r.height * ScreenH); }
			set { rect = new Rect(value.x / ScreenW, value.y / ScreenH, value.width / ScreenW, value.height / ScreenH); }
		}
		float ScreenW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float ScreenH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public void Render() { }

		float UnitsPerPixel { get { return pixelRect.height > 0 ? orthographicSize * 2f / pixelRect.height : 0f; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect pr = pixelRect;
			float u = UnitsPerPixel;
			Vector3 local = new Vector3((p.x - pr.x - pr.width / 2f) * u, (p.y - pr.y - pr.height / 2f) * u, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Rect pr = pixelRect;
			float u = UnitsPerPixel;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return u == 0f ? Vector3.zero : new Vector3(local.x / u + pr.x + pr.width / 2f, local.y / u + pr.y + pr.height / 2f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(ViewportToScreenPoint(v)); }
		public Vector3 WorldToViewportPoint(Vector3 w) { return ScreenToViewportPoint(WorldToScreenPoint(w)); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect pr = pixelRect; return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect pr = pixelRect; return new Vector3(pr.width > 0 ? (p.x - pr.x) / pr.width : 0f, pr.height > 0 ? (p.y - pr.y) / pr.height : 0f, p.z); }
		public Ray ScreenPointToRay(Vector3 p) { Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)); return new Ray(o, transform.forward); }
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				Vector3 e = size * 0.5f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } }
	public class Collider2D : Behaviour { public bool isTrigger { get; set; } }
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; public Vector2 offset { get; set; } }
	public class Rigidbody : Component { public bool isKinematic { get; set; } public bool useGravity { get; set; } = true; }
	public class Rigidbody2D : Component { public bool isKinematic { get; set; } }

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>No physics here: rays hit nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	/// <summary>Assets by path. A TextAsset is read from a file under a resources folder (GAME_RESOURCES_PATH, ';'-separated,
	/// else "Resources" beside the program) by its path plus .txt/.json/.xml/.csv/.bytes; art and sound are blank placeholders;
	/// prefabs (GameObject or components) exist only when registered with Add; anything else is null.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly string[] s_Ext = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml" };

		/// <summary>Registers an asset (e.g. a prefab built by the start program) under a path; a GameObject is taken out of the scene.</summary>
		public static void Add(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			Component c = asset as Component;
			if (c != null) go = c.gameObject;
			if (go != null) go.MakeAsset();
			s_Assets[path] = asset;
		}
		internal static void Clear() { s_Assets.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object a;
			if (s_Assets.TryGetValue(path, out a) && a)
			{
				if (systemTypeInstance.IsInstanceOfType(a)) return a;
				GameObject go = a as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
				return null;
			}
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				TextAsset t = LoadText(path);
				if (t != null) return t;
			}
			Object blank = Blank(systemTypeInstance);
			if (blank != null) blank.name = Path.GetFileName(path);
			return blank;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object o) { }

		static Object Blank(Type t)
		{
			if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(2, 2);
			if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			if (t == typeof(AudioClip)) return new AudioClip();
			if (t == typeof(Material)) return new Material((Shader)null);
			if (t == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController();
			if (t == typeof(Mesh)) return new Mesh();
			return null;
		}

		static TextAsset LoadText(string path)
		{
			List<string> roots = new List<string>();
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
			if (!string.IsNullOrEmpty(env)) roots.AddRange(env.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			roots.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
			foreach (string root in roots)
				foreach (string ext in s_Ext)
				{
					string f = Path.Combine(root, path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
				}
			return null;
		}
	}

	// ---- sound ----
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}

	/// <summary>Plays nothing: keeps clip, volume and the playing state (a non-looping clip stops after its length).</summary>
	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_StartedAt;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused) return false;
				if (!loop && clip != null && clip.length > 0f && Time.time - m_StartedAt >= clip.length) m_Playing = false;
				return m_Playing;
			}
		}
		public void Play() { m_Playing = true; m_Paused = false; m_StartedAt = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { m_Paused = true; }
		public void UnPause() { m_Paused = false; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
	}

	// ---- particles ----
	public class ParticleSystem : Component
	{
		bool m_Playing;
		float m_Duration = 5f;
		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }
		public bool loop { get; set; } = true;
		public float duration { get { return m_Duration; } }
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public bool playOnAwake { get; set; } = true;
		public int particleCount { get { return 0; } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }
		internal bool m_EmissionEnabled = true;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.m_Playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public bool IsAlive() { return m_Playing; }
		public bool IsAlive(bool withChildren) { return m_Playing; }
		public void Emit(int count) { }

		public struct EmissionModule
		{
			readonly ParticleSystem m_Ps;
			internal EmissionModule(ParticleSystem ps) { m_Ps = ps; }
			public bool enabled { get { return m_Ps.m_EmissionEnabled; } set { m_Ps.m_EmissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get; set; }
			public MinMaxCurve rate { get; set; }
		}
		public struct MainModule
		{
			readonly ParticleSystem m_Ps;
			internal MainModule(ParticleSystem ps) { m_Ps = ps; }
			public float duration { get { return m_Ps.m_Duration; } set { m_Ps.m_Duration = value; } }
			public bool loop { get { return m_Ps.loop; } set { m_Ps.loop = value; } }
			public MinMaxCurve startDelay { get { return new MinMaxCurve(m_Ps.startDelay); } set { m_Ps.startDelay = value.constant; } }
		}
		public struct MinMaxCurve
		{
			public float constant;
			public float constantMin, constantMax;
			public MinMaxCurve(float constant) { this.constant = constant; constantMin = constant; constantMax = constant; }
			public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
			public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
		}
	}
	public class ParticleSystemRenderer : Renderer { }

	// ---- animation ----
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_Hash; internal float m_Time; internal float m_Length;
		public int fullPathHash { get { return m_Hash; } }
		public int shortNameHash { get { return m_Hash; } }
		public int nameHash { get { return m_Hash; } }
		public float normalizedTime { get { return m_Time; } }
		public float length { get { return m_Length; } }
		public bool loop { get { return false; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash; }
		public bool IsTag(string tag) { return false; }
	}

	/// <summary>Keeps the parameters and triggers set on it; there are no states, so the state is the controller's entry
	/// ("Idle"?) only by name given with Play.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		int m_State;
		float m_StateTime;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool isInitialized { get { return runtimeAnimatorController != null && gameObject.activeInHierarchy; } }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public static int StringToHash(string name) { int h = 0; foreach (char c in name ?? "") h = h * 31 + c; return h; }

		public void SetTrigger(string name) { m_Triggers.Add(name); }
		public void SetTrigger(int id) { SetTrigger("#" + id); }
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
		public void ResetTrigger(int id) { ResetTrigger("#" + id); }
		/// <summary>Whether a trigger is set and not yet reset (for tests).</summary>
		public bool IsTriggerSet(string name) { return m_Triggers.Contains(name); }
		public void SetBool(string name, bool v) { m_Params[name] = v; }
		public void SetBool(int id, bool v) { m_Params["#" + id] = v; }
		public bool GetBool(string name) { object v; return m_Params.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetInteger(string name, int v) { m_Params[name] = v; }
		public void SetInteger(int id, int v) { m_Params["#" + id] = v; }
		public int GetInteger(string name) { object v; return m_Params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float v) { m_Params[name] = v; }
		public void SetFloat(int id, float v) { m_Params["#" + id] = v; }
		public float GetFloat(string name) { object v; return m_Params.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = StringToHash(stateName); m_StateTime = normalizedTime; }
		public void Play(int stateNameHash, int layer, float normalizedTime) { m_State = stateNameHash; m_StateTime = normalizedTime; }
		public void CrossFade(string stateName, float t) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Hash = m_State, m_Time = m_StateTime, m_Length = 1f }; }
		public void Rebind() { m_Params.Clear(); m_Triggers.Clear(); m_State = 0; m_StateTime = 0; }
		public void Update(float deltaTime) { }
	}
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float normalizedTime { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>Legacy animation: named clips; a clip plays for its length of engine time (IsPlaying), or forever when looping.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		string m_Playing;
		float m_StartedAt;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		public int GetClipCount() { return m_States.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public void AddClip(AnimationClip c, string newName) { RemoveClip(newName); m_States.Add(new AnimationState { name = newName, clip = c, wrapMode = c != null ? c.wrapMode : WrapMode.Default }); }
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null ? Play(clip.name, mode) : (m_States.Count > 0 && Play(m_States[0].name, mode)); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				if (clip == null || clip.name != animation) return false;
				AddClip(clip, animation);
				s = this[animation];
			}
			m_Playing = animation; m_StartedAt = Time.time; s.time = 0; s.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { m_Playing = null; foreach (AnimationState s in m_States) s.enabled = false; }
		public void Stop(string name) { if (m_Playing == name) Stop(); }
		public void Rewind() { m_StartedAt = Time.time; }
		public void Rewind(string name) { if (m_Playing == name) m_StartedAt = Time.time; }
		public void Sample() { }
		public bool isPlaying { get { return m_Playing != null && IsPlaying(m_Playing); } }
		public bool IsPlaying(string name)
		{
			if (m_Playing == null || m_Playing != name) return false;
			AnimationState s = this[name];
			WrapMode w = s != null && s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
			float len = s != null && s.clip != null ? s.clip.length / Math.Max(0.0001f, s.speed) : 0f;
			if (Time.time - m_StartedAt >= len) { m_Playing = null; return false; }
			return true;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
	public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
}
