// Stand-in for Unity 4's drawing, sound and animation parts: no picture or sound is made; their state is kept for the game to read.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Texture : Object { }

	/// <summary>a blank texture: the art is not held</summary>
	public class Texture2D : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material(Shader shader) { this.shader = shader; }
		Material() { }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get => colors.TryGetValue("_Color", out Color c) ? c : Color.white; set => SetColor("_Color", value); }
		public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		/// <summary>a unit quad's box under the object's scale</summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public Material sharedMaterial { get => mat; set => mat = value; }
		public Material material { get => mat ??= new Material(null); set => mat = value; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
	}

	public class ParticleEmitter : Component
	{
		public void Emit() { }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class TrackedReference { }

	public class AnimationState : TrackedReference
	{
		internal AnimationState(string name) { this.name = name; }
		public string name { get; }
		public float speed { get; set; } = 1f;
	}

	/// <summary>legacy animation: no clip is held, so every clip plays for a short fixed time (at its speed) of game time</summary>
	public class Animation : Behaviour, IEnumerable
	{
		internal const float clipLength = 0.5f;
		readonly List<AnimationState> states = new List<AnimationState> { new AnimationState("default") };
		float playingUntil = float.NegativeInfinity;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null) states.Add(s = new AnimationState(name));
				return s;
			}
		}
		public bool isPlaying => Time.time < playingUntil;
		public bool Play() => Play(states[0].name);
		public bool Play(string animation)
		{
			playingUntil = Time.time + clipLength / System.Math.Abs(this[animation].speed);
			return true;
		}
		public IEnumerator GetEnumerator() => states.GetEnumerator();
	}
}
