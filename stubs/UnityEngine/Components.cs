// Stand-in for the Unity engine: the plain components and assets the game uses (particles, 2D physics
// bodies and colliders, textures, sprites, canvas, audio), AnimationCurve and the Android bridge.
// Nothing here simulates, renders or plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public MainModule main { get { return new MainModule(); } }
		public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(); } }

		public void Play() { }

		public struct MainModule
		{
			public float startSizeMultiplier { set { } }
		}

		public struct SizeOverLifetimeModule
		{
			public float sizeMultiplier { set { } }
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
		public float radius { set { } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { set { } }
	}

	/// <summary>Built by whoever delivers a collision (the example or a test) with the other object.</summary>
	public class Collision2D
	{
		public Collision2D(GameObject other) { gameObject = other; }

		public GameObject gameObject { get; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class Canvas : Behaviour
	{
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		/// <summary>What PlayOneShot was asked to play, in order.</summary>
		public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { PlayedOneShots.Add(clip); }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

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
