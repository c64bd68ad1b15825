// Stand-in for Unity's engine: rendering, camera, animation, audio and particle components kept as plain holders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
		public Vector2 mainTextureOffset { get; set; }
		public Material() { }
		/// <summary>
		/// Only the colour, the main texture and the named properties are copied, so
		/// mainTextureScale and mainTextureOffset go back to their defaults; Unity's copy
		/// constructor takes every property of the source.
		/// </summary>
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; props = new Dictionary<string, object>(source.props); }
		public void SetVector(string name, Vector4 v) => props[name] = v;
		public Vector4 GetVector(string name) => props.TryGetValue(name, out object v) ? (Vector4)v : Vector4.zero;
		public void SetFloat(string name, float v) => props[name] = v;
		public float GetFloat(string name) => props.TryGetValue(name, out object v) ? (float)v : 0;
		public void SetTextureScale(string name, Vector2 v) => props[name + "_ST"] = v;
		public void SetTextureOffset(string name, Vector2 v) => props[name + "_OF"] = v;
		public Vector2 GetTextureScale(string name) => props.TryGetValue(name + "_ST", out object v) ? (Vector2)v : name == "_MainTex" ? mainTextureScale : new Vector2(1, 1);
		public Vector2 GetTextureOffset(string name) => props.TryGetValue(name + "_OF", out object v) ? (Vector2)v : name == "_MainTex" ? mainTextureOffset : Vector2.zero;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public static class RenderSettings
	{
		public static Color fogColor { get; set; } = Color.gray;
		public static Material skybox { get; set; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		static readonly List<Camera> cameras = new List<Camera>();
		public Camera() => cameras.Add(this);
		public static Camera[] allCameras { get { cameras.RemoveAll(c => !c); return cameras.Where(c => c.enabled && c.go.activeInHierarchy).ToArray(); } }
		public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
		float Scale => Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = l.z == 0 ? 1e-5f : l.z;
			// The camera's rect plays no part here, while Unity maps the point into the camera's
			// viewport rect.
			return new Vector3(Screen.width / 2f + l.x / z * Scale, Screen.height / 2f + l.y / z * Scale, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation *
			new Vector3((p.x - Screen.width / 2f) * p.z / Scale, (p.y - Screen.height / 2f) * p.z / Scale, p.z);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public float speed = 1;
		public string state;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
		public void Stop() => state = null;
		public void SetBool(string name, bool v) => values[name] = v;
		public bool GetBool(string name) => values.TryGetValue(name, out object v) && (bool)v;
		public void SetFloat(string name, float v) => values[name] = v;
		public void SetInteger(string name, int v) => values[name] = v;
	}

	public class AnimationClip : Object { public float length = 1; }
	[System.Serializable]
	public class AnimationState
	{
		public string name;
		public float normalizedTime, speed = 1, time;
		public AnimationClip clip;
		public float length => clip.length;
	}
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;
		float playStart;
		public AnimationClip clip;
		public bool isPlaying => playing != null && (Time.time - playStart) * this[playing].speed < this[playing].length;
		public AnimationState this[string name]
		{
			get
			{
				// An unknown name makes a new state with a one-second clip here, where Unity's
				// indexer gives null.
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public AnimationClip GetClip(string name) => this[name].clip;
		public bool Play() => Play(clip != null ? clip.name : "");
		/// <summary>
		/// Always succeeds here, even for a name with no clip, where Unity returns false; CrossFade
		/// switches at once, without Unity's blend.
		/// </summary>
		public bool Play(string name) { playing = name; playStart = Time.time; this[name].normalizedTime = 0; return true; }
		public void CrossFade(string name) => Play(name);
		public void Stop() => playing = null;
		public void Stop(string name) { if (playing == name) playing = null; }
		/// <summary>
		/// Does nothing here, while Unity applies the sampled animation to the object.
		/// </summary>
		public void Sample() { }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; paused = false; }
		public void Stop() { isPlaying = paused = false; }
		bool paused;
		public void Pause() { paused |= isPlaying; isPlaying = false; }
		public void UnPause() { isPlaying |= paused; paused = false; }
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
	public class EllipsoidParticleEmitter : Component { public bool emit = true; }

	public class TextMesh : Component { public string text; }
}
