// Stand-in for the Unity engine's visual and audio components. Art is blank: a Sprite, Texture or AudioClip is a
// named placeholder; renderers keep what the scripts set so the host can print it. Bounds are worked out from the
// transform (and, for a TextMesh, from its text), an orthographic Camera maps world units to screen pixels, and
// an Animator keeps its parameters and fires the clip events a scene's builder gives it.
using System;
using System.Collections.Generic;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name; shader = source.shader; mainTexture = source.mainTexture; color = source.color;
			floats = new Dictionary<string, float>(source.floats);
		}
		/// <summary>Host side: the float properties set so far.</summary>
		public IDictionary<string, float> Floats { get { return floats; } }
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0; }
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int w, int h) {
			Color[] c = new Color[w * h];
			for (int j = 0; j < h; j++) Array.Copy(pixels, (y + j) * width + x, c, j * w, w);
			return c;
		}
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
		/// <summary>
		/// Does nothing here, while Unity uploads the pixel changes to the GPU; this stub's reads
		/// and EncodeToPNG use the pixel array directly.
		/// </summary>
		public void Apply() { }

		/// <summary>A real PNG (8-bit RGBA, rows bottom-up as Unity stores them) of the pixels.</summary>
		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = height - 1; y >= 0; y--) {
					z.WriteByte(0);
					for (int x = 0; x < width; x++) {
						Color c = pixels[y * width + x];
						foreach (float f in new[] { c.r, c.g, c.b, c.a }) z.WriteByte((byte)Mathf.Clamp(Mathf.RoundToInt(f * 255), 0, 255));
					}
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data) {
			byte[] b = new byte[12 + data.Length];
			BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
			Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
			}
			BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(8 + data.Length), ~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public struct WebCamDevice {
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	/// <summary>The webcam is a device: one front camera whose frames are blank pixels.</summary>
	public class WebCamTexture : Texture {
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Front Camera", isFrontFacing = true } }; } }
		public bool isPlaying { get; private set; }
		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }
		public int requestedWidth { get; private set; }
		public int requestedHeight { get; private set; }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) {
			name = deviceName; width = this.requestedWidth = requestedWidth; height = this.requestedHeight = requestedHeight;
		}
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public Color[] GetPixels(int x, int y, int w, int h) { return Enumerable.Repeat(Color.white, w * h).ToArray(); }
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>A blank placeholder sprite with the given name.</summary>
		public Sprite(string name) { this.name = name; rect = new Rect(0, 0, 100, 100); }
		/// <summary>
		/// The pivot and pixelsPerUnit arguments are ignored here, though Unity uses them;
		/// SpriteRenderer sizes every sprite at 100 pixels per unit.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite(texture.name) { texture = texture, rect = rect };
		}
	}

	public class Renderer : Component {
		Material _material;
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material material { get { return _material ?? (_material = new Material((Shader)null) { name = name }); } set { _material = value; } }
		/// <summary>
		/// Unlike Unity, where material gives a per-renderer copy of sharedMaterial, both
		/// properties here are the same object, so a change made through either shows in the other.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, LocalSize())); } }
		protected virtual Vector3 LocalSize() {
			TextMesh text = GetComponent<TextMesh>();
			if (text == null) return Vector3.one;
			string[] lines = (text.text ?? "").Split('\n');
			return new Vector3(lines.Max(l => l.Length) * text.characterSize * 0.5f, lines.Length * text.characterSize, 0);
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		protected override Vector3 LocalSize() { return sprite == null ? Vector3.zero : new Vector3(sprite.rect.width / 100, sprite.rect.height / 100, 0); }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1;
		public int fontSize;
		public TextAnchor anchor;
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public bool orthographic = true;
		public static Camera main {
			get {
				Camera[] all = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
				// Unity gives null when no enabled camera is tagged MainCamera, but this stub
				// falls back to the first enabled camera on an active object.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float unitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }
		/// <summary>
		/// Unlike Unity, rotation and the orthographic flag are ignored here: the mapping is always
		/// orthographic around the camera's position.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			Vector3 c = transform.position;
			return new Vector3((s.x - Screen.width / 2f) * unitsPerPixel + c.x, (s.y - Screen.height / 2f) * unitsPerPixel + c.y, s.z + c.z);
		}
	}

	public class Collider2D : Behaviour {
		public Vector2 offset;
	}
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
	}

	/// <summary>Keeps its parameters; the clip events a scene holds are given with AddEvent.</summary>
	public class Animator : Behaviour {
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		List<Tuple<string, object, float, string>> events = new List<Tuple<string, object, float, string>>();

		/// <summary>
		/// Host side: when parameter takes value (a null parameter: when the object becomes active), the clip calls
		/// method on this object's scripts delay seconds later.
		/// </summary>
		public void AddEvent(string parameter, object value, float delay, string method) { events.Add(Tuple.Create(parameter, value, delay, method)); }

		internal void Set(string name, object value) {
			if (name != null) parameters[name] = value;
			foreach (var e in events.ToArray())
				if (e.Item1 == name && Equals(e.Item2, value)) Engine.After(e.Item3, () => { if (gameObject.activeInHierarchy) gameObject.SendMessage(e.Item4); });
		}
		T Get<T>(string name) { object v; return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		public void SetBool(string name, bool value) { Set(name, value); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get<float>(name); }
		/// <summary>
		/// Unity keeps a trigger set until a transition uses it; here it fires the matching events
		/// and is cleared at once, so GetBool then reads false.
		/// </summary>
		public void SetTrigger(string name) { Set(name, true); parameters.Remove(name); }
		public void ResetTrigger(string name) { parameters.Remove(name); }
	}

	public class AudioClip : Object {
		public float length = 1;
		/// <summary>A silent placeholder clip with the given name.</summary>
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		/// <summary>
		/// Plays nothing here, while Unity plays the clip once on this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	/// <summary>Reads what the build copies from src/Resources: text files as TextAssets, any file as a placeholder Sprite.</summary>
	public static class Resources {
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static Object Make(Type t, string file) {
			string name = Path.GetFileNameWithoutExtension(file);
			if (t == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
			if (t == typeof(Sprite)) return new Sprite(name);
			if (t == typeof(AudioClip)) return new AudioClip(name);
			return null;
		}
		public static T Load<T>(string path) where T : Object {
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Only TextAsset, Sprite and AudioClip are made here; any other type gives null even
			// when a file matches, unlike Unity, which loads the asset as that type.
			return file == null ? null : (T)Make(typeof(T), file);
		}
		public static T[] LoadAll<T>(string path) where T : Object {
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)Make(typeof(T), f)).ToArray();
		}
	}
}
