// Stand-in for the Unity engine: camera, renderers, materials, lights, animation and sound. Nothing is
// drawn, posed or played; what the scripts set is kept so that it can be read back.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		/// <summary>A pinhole camera over a 1920x1080 screen.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 d = new Vector3((p.x / 1920f * 2 - 1) * h * 1920f / 1080f, (p.y / 1080f * 2 - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Shader : Object
	{
		static Dictionary<string, int> ids = new Dictionary<string, int>();
		static List<Shader> created = new List<Shader>();
		/// <summary>For the host: a shader that Find then gives by its name.</summary>
		public Shader(string name) { this.name = name; created.Add(this); }
		/// <summary>A shader the host created with that name, else null.</summary>
		public static Shader Find(string name) => created.FirstOrDefault(s => s.name == name && !s.destroyed);
		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<int, float> floats = new Dictionary<int, float>();
		public Vector2 mainTextureOffset;
		public Material(Shader shader) { }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
		public void SetFloat(int id, float f) { floats[id] = f; }
		public float GetFloat(int id) => floats.TryGetValue(id, out float f) ? f : 0f;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		/// <summary>One instance per renderer, made on first use.</summary>
		public Material material { get => mat ?? (mat = new Material(null) { name = name + " (Instance)" }); set => mat = value; }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class LensFlare : Behaviour
	{
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class AnimationState
	{
		public string name;
		public float length, time, speed = 1f, weight;
		public bool enabled;
	}

	/// <summary>Clips that the host adds, each with a name and a length; nothing is posed.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public void AddClip(string clipName, float length) { states.Add(new AnimationState { name = clipName, length = length }); }
		public AnimationState this[string clipName] => states.FirstOrDefault(s => s.name == clipName);
		public IEnumerator GetEnumerator() => states.GetEnumerator();
		public bool Play(string clipName) => true;
		public void Stop() { }
		public void Sample() { }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>Linear between keys, clamped at the ends, 0 with no keys.</summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	/// <summary>No sound is played: a source plays for its clip's length, or on while it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
		public bool loop;
		public AudioRolloffMode rolloffMode;
		double playedAt = -1;
		public void Play() { playedAt = Host.time; }
		public bool isPlaying => playedAt >= 0 && !destroyed && clip != null && (loop || Host.time - playedAt < clip.length);
	}
}
