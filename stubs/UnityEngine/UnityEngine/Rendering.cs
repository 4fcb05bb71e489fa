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

	/// <summary>a clip's events: its curves are art and are not held</summary>
	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public class AnimationClip : Object
	{
		/// <summary>in order of time</summary>
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt)
		{
			int i = events.FindLastIndex(e => e.time <= evt.time);
			events.Insert(i + 1, evt);
		}
	}

	/// <summary>legacy animation: no curves are held, so every clip plays for a short fixed time (at its speed) of game time,
	/// or until its last event; Play() plays the default clip's events, each sent to the object's scripts when the play passes its time</summary>
	public class Animation : Behaviour, IEnumerable
	{
		internal const float clipLength = 0.5f;
		readonly List<AnimationState> states = new List<AnimationState> { new AnimationState("default") };
		float playingUntil = float.NegativeInfinity;
		AnimationClip playing;
		float playStart, playSpeed;
		int nextEvent;

		public AnimationClip clip { get; set; }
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
		public bool Play() => Play(states[0].name, clip);
		public bool Play(string animation) => Play(animation, null);
		bool Play(string animation, AnimationClip played)
		{
			playSpeed = System.Math.Abs(this[animation].speed);
			float length = played == null || played.events.Count == 0 ? 0f : played.events[played.events.Count - 1].time;
			playingUntil = Time.time + System.Math.Max(clipLength, length) / playSpeed;
			playing = played;
			playStart = Time.time;
			nextEvent = 0;
			if (played != null && !EngineHost.animations.Contains(this)) EngineHost.animations.Add(this);
			return true;
		}
		/// <summary>After Update, as Unity samples animations: the events whose time the play has passed.</summary>
		internal void Step()
		{
			while (!destroyed && playing != null && nextEvent < playing.events.Count && playing.events[nextEvent].time <= (Time.time - playStart) * playSpeed)
				go.SendMessage(playing.events[nextEvent++].functionName, SendMessageOptions.RequireReceiver);
			if (destroyed || playing == null || nextEvent >= playing.events.Count) EngineHost.animations.Remove(this);
		}
		public IEnumerator GetEnumerator() => states.GetEnumerator();
	}
}
