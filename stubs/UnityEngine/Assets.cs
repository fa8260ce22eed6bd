// Stand-in for the engine's art, sound and device components: plain objects that keep what is set and answer defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A texture with its pixels kept in memory (blank: transparent black).</summary>
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			m_Pixels = new Color32[Math.Max(0, width * height)];
		}
		internal override Object CloneAsset() { Texture2D t = (Texture2D)ShallowCopy(); t.m_Pixels = (Color32[])m_Pixels.Clone(); return t; }
		/// <summary>
		/// Does nothing here, unlike Unity, where Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		/// <summary>Copies from the screen/render target, which is blank here: the area becomes transparent.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < destY + (int)source.height && y < height; y++)
				for (int x = destX; x < destX + (int)source.width && x < width; x++)
					if (x >= 0 && y >= 0) m_Pixels[y * width + x] = new Color32(0, 0, 0, 0);
		}
		/// <summary>A PNG (RGBA, 8 bit, unfiltered) of the pixels.</summary>
		public byte[] EncodeToPNG() { return Png.Encode(width, height, m_Pixels); }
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
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader with the name asked for, unlike Unity, whose Shader.Find gives
		/// null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>Keeps the shader, the textures, colours and numbers set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (KeyValuePair<string, object> kv in source.m_Props) m_Props[kv.Key] = kv.Value; renderQueue = source.renderQueue; name = source.name; }
		internal override Object CloneAsset() { return new Material(this); }
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Texture mainTexture { get { object v; return m_Props.TryGetValue("_MainTex", out v) ? (Texture)v : null; } set { m_Props["_MainTex"] = value; } }
		public void SetColor(string n, Color c) { m_Props[n] = c; }
		public void SetFloat(string n, float v) { m_Props[n] = v; }
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		public Bounds bounds { get; set; }
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value ?? new Vector3[0]; } }
		public int vertexCount { get { return m_Vertices.Length; } }
		/// <summary>
		/// The triangles and colors setters keep any array as given, with no check against the
		/// vertex count, unlike Unity, which logs an error for indices out of range or for a colour
		/// array whose length differs from the vertex count.
		/// </summary>
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public void Clear() { m_Vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		/// <summary>
		/// Gives back the same mesh on every read and makes an empty one only when none is set,
		/// unlike Unity, where reading mesh duplicates an assigned shared mesh into the filter's
		/// own copy; there is no sharedMesh here.
		/// </summary>
		public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
	}

	public class Renderer : Component
	{
		Material m_Material;
		bool m_Instanced;
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }
		/// <summary>The first read makes the renderer's own copy of its material, as the engine does.</summary>
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					m_Instanced = true;
					m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material((Shader)null);
				}
				return m_Material;
			}
			set { m_Material = value; m_Instanced = true; }
		}
	}
	public class MeshRenderer : Renderer { }

	/// <summary>An orthographic camera: world units map to the screen through orthographicSize (half the screen height)
	/// around the camera's position.</summary>
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_All = new List<Camera>();
		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in s_All) if (c && c.isActiveAndEnabled && c.tag == "MainCamera") return c;
				// This fallback to any enabled camera differs from Unity, whose Camera.main gives
				// null when no enabled camera is tagged MainCamera.
				foreach (Camera c in s_All) if (c && c.isActiveAndEnabled) return c;
				return null;
			}
		}
		internal override void GoLive() { base.GoLive(); if (!s_All.Contains(this)) s_All.Add(this); }
		internal override void DestroyComponent() { s_All.Remove(this); base.DestroyComponent(); }

		public float orthographicSize { get; set; } = 1f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * ScreenW, r.y * ScreenH, r.width * ScreenW, r.height * ScreenH); }
			set { rect = new Rect(value.x / ScreenW, value.y / ScreenH, value.width / ScreenW, value.height / ScreenH); }
		}
		float ScreenW { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float ScreenH { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		/// <summary>
		/// Draws nothing, unlike Unity, where Render draws the camera's view into its target at
		/// once.
		/// </summary>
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
		public Vector3 ViewportToWorldPoint(Vector3 v) { Rect pr = pixelRect; return ScreenToWorldPoint(new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z)); }
		public Ray ScreenPointToRay(Vector3 p) { Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)); return new Ray(o, transform.rotation * Vector3.forward); }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Any collider other than a BoxCollider gives a zero-size box at the object's position,
		/// unlike Unity, where bounds enclose the collider's shape in world space.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>The world box around the collider's eight corners.</summary>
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

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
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

		/// <summary>
		/// Unloads nothing and gives an operation that is already done, unlike Unity, where the
		/// unloading runs asynchronously and completes in a later frame.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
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
			if (systemTypeInstance == typeof(RuntimeAnimatorController))
			{
				TextAsset t = LoadText(path);
				if (t != null) return RuntimeAnimatorController.FromText(t.text);
			}
			Object blank = Blank(systemTypeInstance);
			if (blank != null) blank.name = Path.GetFileName(path);
			return blank;
		}

		static Object Blank(Type t)
		{
			if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(2, 2);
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
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}

	/// <summary>Plays nothing: keeps clip, volume and the playing state (a non-looping clip stops after its length).</summary>
	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_StartedAt;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused) return false;
				if (!loop && (clip == null || Time.time - m_StartedAt >= clip.length)) m_Playing = false;
				return m_Playing;
			}
		}
		public void Play() { m_Playing = true; m_Paused = false; m_StartedAt = Time.time; }
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { m_Paused = true; }
	}

	// ---- particles ----
	/// <summary>Emits nothing: keeps whether it plays and what is set on it.</summary>
	public class ParticleSystem : Component
	{
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		/// <summary>
		/// Each read gives a new module that is not linked to this system, so a rate set through it
		/// is lost, unlike Unity, whose emission module writes through to the particle system.
		/// </summary>
		public EmissionModule emission { get { return new EmissionModule(); } }
		public void Play() { }
		public void Stop() { }

		public struct EmissionModule
		{
			public MinMaxCurve rate { get; set; }
		}
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
		}
	}

	// ---- animation ----
	/// <summary>Clips are art and missing here. A controller loaded from a text resource of "Trigger=Message" lines
	/// stands for clips whose end sends that animation event: setting the trigger sends the message next frame.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal readonly Dictionary<string, string> m_TriggerEvents = new Dictionary<string, string>();

		internal static RuntimeAnimatorController FromText(string text)
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController();
			foreach (string line in text.Split('\n'))
			{
				string[] kv = line.Trim().Split('=');
				if (kv.Length == 2) c.m_TriggerEvents[kv[0].Trim()] = kv[1].Trim();
			}
			return c;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public bool IsName(string name) { return m_Name == name; }
	}

	/// <summary>There are no animation states here (no art): it keeps the parameters set on it, and a state is entered
	/// only by Play(stateName), which tests use to play what the art would.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		string m_State;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool isInitialized { get { return runtimeAnimatorController != null && isActiveAndEnabled; } }

		public void SetTrigger(string name)
		{
			m_Params[name] = true;
			string message;
			if (runtimeAnimatorController == null || !runtimeAnimatorController.m_TriggerEvents.TryGetValue(name, out message)) return;
			int frame = Time.frameCount;
			Action send = null;
			send = () =>
			{
				if (Time.frameCount == frame) return;
				EngineLoop.RemovePoller(send);
				if (this) gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			};
			EngineLoop.AddPoller(send);
		}
		public void ResetTrigger(string name) { m_Params.Remove(name); }
		public void SetBool(string name, bool v) { m_Params[name] = v; }
		public bool GetBool(string name) { object v; return m_Params.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetInteger(string name, int v) { m_Params[name] = v; }
		public void Play(string stateName) { m_State = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State }; }
		public void Rebind() { m_Params.Clear(); m_State = null; }
	}
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>Legacy animation. Clips are art and missing here, so a clip played has no length: it plays during
	/// the frame Play was called in and has ended by the next.</summary>
	public class Animation : Behaviour
	{
		string m_Playing;
		int m_Frame = -1;
		public bool Play() { return Play("", PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode) { m_Playing = animation; m_Frame = Time.frameCount; return true; }
		public void Stop() { m_Playing = null; }
		public bool isPlaying { get { return m_Playing != null && m_Frame == Time.frameCount; } }
		public bool IsPlaying(string name) { return isPlaying && m_Playing == name; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
