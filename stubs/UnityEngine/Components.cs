// Stand-in for the Unity engine: the plain components and assets the game uses (particles, 2D physics
// bodies and colliders, textures, sprites, canvas, audio), AnimationCurve and the Android bridge.
// Nothing here simulates, renders or plays: each keeps the values it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] private float m_startSizeMultiplier = 1f;
		[SerializeField] private float m_sizeMultiplier = 1f;

		public bool isPlaying { get; private set; }
		public MainModule main { get { return new MainModule(this); } }
		public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		/// <summary>A view on the system, as in Unity: setting it on a copy changes the system.</summary>
		public struct MainModule
		{
			private readonly ParticleSystem m_system;

			internal MainModule(ParticleSystem system) { m_system = system; }

			public float startSizeMultiplier { get { return m_system.m_startSizeMultiplier; } set { m_system.m_startSizeMultiplier = value; } }
		}

		public struct SizeOverLifetimeModule
		{
			private readonly ParticleSystem m_system;

			internal SizeOverLifetimeModule(ParticleSystem system) { m_system = system; }

			public float sizeMultiplier { get { return m_system.m_sizeMultiplier; } set { m_system.m_sizeMultiplier = value; } }
		}
	}

	public sealed class Rigidbody2D : Component
	{
		[SerializeField] private Vector2 m_velocity;

		public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; } }

		/// <summary>Unit mass, applied at once: the force is added to the velocity. Nothing moves.</summary>
		public void AddForce(Vector2 force) { m_velocity += force; }
	}

	public class Collider2D : Behaviour
	{
	}

	public sealed class CircleCollider2D : Collider2D
	{
		[SerializeField] private float m_radius = 0.5f;

		public float radius { get { return m_radius; } set { m_radius = value; } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_size = new Vector2(1f, 1f);

		public Vector2 size { get { return m_size; } set { m_size = value; } }
	}

	/// <summary>Built by whoever delivers a collision (the example or a test) with the other object.</summary>
	public class Collision2D
	{
		public Collision2D(GameObject other) { gameObject = other; }

		public GameObject gameObject { get; }
	}

	public class Texture : Object
	{
		[SerializeField] private int m_width = 1;
		[SerializeField] private int m_height = 1;

		public int width { get { return m_width; } set { m_width = value; } }
		public int height { get { return m_height; } set { m_height = value; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D() { }
	}

	public sealed class Sprite : Object
	{
		[SerializeField] private Texture2D m_texture = null;

		public Texture2D texture { get { return m_texture; } }
	}

	public sealed class Canvas : Behaviour
	{
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_clip;
		[SerializeField] private float m_volume = 1f;
		[SerializeField] private bool m_loop;

		/// <summary>What PlayOneShot was asked to play, in order.</summary>
		public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { PlayedOneShots.Add(clip); }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		/// <summary>Straight lines between the keys, flat beyond the ends; 1 for a curve without keys (no art set).</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 1f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	/// <summary>The Android side: static calls are recorded in StandIn.JavaCalls as "Class.method(arg1,arg2)".</summary>
	public class AndroidJavaClass
	{
		private readonly string m_className;

		public AndroidJavaClass(string className) { m_className = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			StandIn.JavaCalls.Add(m_className + "." + methodName + "(" + string.Join(",", args ?? new object[0]) + ")");
		}
	}
}

namespace UnityEngine.Assertions
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	internal static class NamespacePlaceholder
	{
	}
}
