// Stand-in for the engine (UnityEngine): rendering, audio and particle data holders (nothing is drawn
// or played) and Camera with a plain orthographic mapping between screen and world.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			// Any name yields a shader, cached per name. Unity returns null for a shader it cannot
			// find.
			if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// This is always zero here, unlike Unity, which reports the clip's duration.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>(), offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
			scales = new Dictionary<string, Vector2>(source.scales);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		/// <summary>This renderer's own material (made on first use, copied by Instantiate).</summary>
		public Material material { get { return mat ?? (mat = new Material((Shader)null) { name = "Default" }); } set { mat = value; } }
		/// <summary>
		/// This is the same object as material in this stub. In Unity, reading material makes a
		/// per-renderer copy of sharedMaterial, so the two then differ.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { mat = value; } }
		internal override void OnCloned() { if (mat != null) mat = new Material(mat); }
	}
	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class MeshFilter : Component { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool mute, loop, playOnAwake = true;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
	}

	public class Animation : Behaviour { }

	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, startEnergy, size, rotation, angularVelocity;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		Particle[] list = new Particle[0];
		public bool emit = true, enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public Vector3 localVelocity, worldVelocity, rndVelocity;
		/// <summary>A copy of the particles (set it to write them back).</summary>
		public Particle[] particles { get { return (Particle[])list.Clone(); } set { list = value == null ? new Particle[0] : (Particle[])value.Clone(); } }
		public int particleCount { get { return list.Length; } }
		public void ClearParticles() { list = new Particle[0]; }
		internal override void OnCloned() { list = (Particle[])list.Clone(); }
	}
	public class ParticleAnimator : Component { }

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 1f, fieldOfView = 60f, depth, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;

		/// <summary>The first enabled camera on an active scene object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.Live && go.activeInHierarchy && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return Engine.objects.Where(o => o.Live && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray(); } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// The orthographic mapping is used whatever orthographic is set to. Unity projects with
		/// fieldOfView when orthographic is false.
		/// </summary>
		float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }
		/// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width / 2f + l.x * PixelsPerUnit, Screen.height / 2f + l.y * PixelsPerUnit, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 l = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
			return transform.position + transform.rotation * l;
		}
		/// <summary>From the screen point on the camera's plane, along the camera's forward.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
		}
	}
}
