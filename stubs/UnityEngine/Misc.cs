// Stand-in for the engine (UnityEngine): Input (set by the host), Screen, Resources (prefabs from the
// host, one blank placeholder per kind of art), WWW/WWWForm (files and real HTTP requests),
// Security.PrefetchSocketPolicy, KeyCode, and the GUI types (compile-only: they draw nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }

		/// <summary>Host: presses or releases a key; the Down/Up edges last until the end of the next frame.</summary>
		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown && held.Add(key)) down.Add(key);
			if (!isDown && held.Remove(key)) up.Add(key);
		}
		public static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		/// <summary>"Horizontal" from Left/Right arrows or A/D, "Vertical" from Up/Down arrows or W/S: -1, 0 or 1.</summary>
		public static float GetAxis(string axisName)
		{
			if (axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical") return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
			// Any other axis name gives 0 here, whereas Unity throws an ArgumentException for an
			// axis that is not set up in the input settings.
			return 0;
		}
		/// <summary>
		/// No smoothing is applied, so GetAxis and GetAxisRaw always agree. Unity's GetAxis eases
		/// toward its target over several frames.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1 : 0; }

		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Clear() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are plain writable fields with a fixed starting size. In Unity they are read-only
		/// properties that report the actual window.
		/// </summary>
		public static int width = 960, height = 500;
	}

	public static class Resources
	{
		/// <summary>The blank atlas's image name (the TextAsset's imagePath without ".png").</summary>
		public const string blankAtlasImage = "blankAtlasImage";
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Texture2D blank;
		static AudioClip silence;
		static TextAsset atlas;

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject))
			{
				GameObject go;
				if (!prefabs.TryGetValue(path, out go)) prefabs[path] = go = Engine.LoadPrefab == null ? null : Engine.LoadPrefab(path);
				return go;
			}
			// Audio, textures and text assets come back as one shared placeholder for any path, so
			// a missing asset never yields null as it would in Unity.
			if (type == typeof(AudioClip)) return silence ?? (silence = new AudioClip { name = "silence" });
			if (type == typeof(Texture2D) || type == typeof(Texture)) return BlankTexture();
			if (type == typeof(TextAsset)) return Atlas();
			if (type == typeof(Object) || type == null)
				return path.Split('/').Last() == blankAtlasImage ? BlankTexture() : (Object)Atlas();
			return null;
		}

		static Texture2D BlankTexture() { return blank ?? (blank = new Texture2D(4096, 4096) { name = blankAtlasImage }); }

		/// <summary>One atlas XML: 300 equal 64x64 frames "frame0".. laid out in rows on the 4096 sheet.</summary>
		static TextAsset Atlas()
		{
			if (atlas != null) return atlas;
			var sb = new StringBuilder("<TextureAtlas imagePath=\"" + blankAtlasImage + ".png\">\n");
			for (int i = 0; i < 300; i++)
				sb.Append("<SubTexture name=\"frame" + i + "\" x=\"" + i % 64 * 64 + "\" y=\"" + i / 64 * 64 + "\" w=\"64\" h=\"64\"/>\n");
			return atlas = new TextAsset(sb.Append("</TextureAtlas>").ToString()) { name = "blankAtlas" };
		}

		internal static void Clear() { prefabs.Clear(); }
	}

	public static class Security
	{
		/// <summary>True when a TCP connection to host:port opens within the timeout.</summary>
		public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout)
		{
			try
			{
				using (var c = new TcpClient())
					return c.ConnectAsync(ip, atPort).Wait(timeout) && c.Connected;
			}
			catch (Exception) { return false; }
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>Done when made: a file path or file:// URL is read; http(s) is requested at once
	/// (a form makes it a POST). error is null on success.</summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public string url { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
				{
					var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
					// The request blocks the constructor until the whole response is read, whereas
					// Unity's WWW downloads in the background and is polled through isDone.
					using (HttpResponseMessage res = http.Send(req))
					{
						bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				else
				{
					string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
					if (!Path.IsPathRooted(path)) error = "unsupported URL " + url;
					else if (!File.Exists(path)) error = "Couldn't open file " + path;
					else bytes = File.ReadAllBytes(path);
				}
			}
			catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			if (bytes == null) bytes = new byte[0];
			text = Encoding.UTF8.GetString(bytes);
		}
		public void Dispose() { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	// GUI: compile-only (OnGUI is never called), every call returns a default.
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum EventType { mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6, repaint = 7, layout = 8, used = 12 }
	public sealed class Event
	{
		public static Event current { get { return new Event(); } }
		public EventType type = EventType.layout;
		public char character;
		public KeyCode keyCode;
	}
	public class GUIStyle { public TextAnchor alignment; public int fontSize; }
	public sealed class GUISkin : Object
	{
		public GUIStyle[] customStyles = { new GUIStyle() };
		public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
	}
	public sealed class GUILayoutOption { }
	public static class GUI
	{
		public static GUISkin skin { get; set; }
	}
	public static class GUILayout
	{
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, GUIStyle s) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] o) { }
		public static void Box(string text, params GUILayoutOption[] o) { }
		public static bool Button(string text, params GUILayoutOption[] o) { return false; }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return text; }
		public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool e) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static Vector2 BeginScrollView(Vector2 p, params GUILayoutOption[] o) { return p; }
		public static void EndScrollView() { }
	}
}
