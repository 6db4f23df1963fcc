// Stands in for the Unity engine's animation, audio and particle types (Animator, legacy Animation,
// AnimationClip, AudioSource, AudioClip, ParticleSystem). Nothing moves or sounds: each component
// holds its values and records what it was told to play, so the host can show it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>A clip: a name and a length in seconds (1 s unless set).</summary>
	public class AnimationClip : Object
	{
		float m_Length = 1f;
		public AnimationClip() { }
		public float length { get => m_Length; set => m_Length = value; }
		public bool legacy { get; set; }
	}

	/// <summary>The clips an Animator can play; the host fills animationClips.</summary>
	public class RuntimeAnimatorController : Object
	{
		AnimationClip[] m_Clips = new AnimationClip[0];
		public RuntimeAnimatorController() { }
		public RuntimeAnimatorController(params AnimationClip[] clips) { m_Clips = clips ?? new AnimationClip[0]; }
		public AnimationClip[] animationClips { get => m_Clips; set => m_Clips = value ?? new AnimationClip[0]; }
	}

	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;

		/// <summary>The last state Play was asked for (null before any).</summary>
		public string CurrentState { get; private set; }

		/// <summary>An Animator that was given no controller gets an empty one on first read.</summary>
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => m_Controller == null ? (m_Controller = new RuntimeAnimatorController()) : m_Controller;
			set => m_Controller = value;
		}

		public void Play(string stateName) { CurrentState = stateName; }

		public void StopPlayback() { }
	}

	/// <summary>Legacy animation: clips added by name, Play records the clip name.</summary>
	public class Animation : Behaviour
	{
		[Serializable]
		public class NamedClip
		{
			public string name;
			public AnimationClip clip;
		}

		[SerializeField] List<NamedClip> m_Clips = new List<NamedClip>();
		[SerializeField] WrapMode m_WrapMode;

		/// <summary>The clip last played (null when stopped or before any).</summary>
		public string CurrentState { get; private set; }

		public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }

		public bool isPlaying => CurrentState != null;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips.RemoveAll(c => c.name == newName);
			m_Clips.Add(new NamedClip { name = newName, clip = clip });
		}

		public AnimationClip GetClip(string name)
		{
			foreach (NamedClip c in m_Clips)
				if (c.name == name) return c.clip;
			return null;
		}

		/// <summary>Records the name; returns whether a clip of that name was added.</summary>
		public bool Play(string animation)
		{
			CurrentState = animation;
			return GetClip(animation) != null;
		}

		public void Stop() { CurrentState = null; }
	}

	public class AudioClip : Object
	{
		public AudioClip() { }
		public float length { get; set; }
	}

	/// <summary>Holds its clip and whether it is playing; makes no sound.</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;

		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	/// <summary>Holds whether it plays and its shape scale; emits nothing.</summary>
	public class ParticleSystem : Component
	{
		[SerializeField] Vector3 m_ShapeScale = Vector3.one;

		public struct ShapeModule
		{
			readonly ParticleSystem m_System;
			internal ShapeModule(ParticleSystem system) { m_System = system; }
			public Vector3 scale { get => m_System.m_ShapeScale; set => m_System.m_ShapeScale = value; }
		}

		public ShapeModule shape => new ShapeModule(this);

		/// <summary>Playing until stopped, as a system that plays on awake (Unity's default).</summary>
		public bool isPlaying { get; private set; } = true;

		public void Play(bool withChildren = true) { Each(withChildren, p => p.isPlaying = true); }

		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmittingAndClear)
		{
			Each(withChildren, p => p.isPlaying = false);
		}

		public void Clear(bool withChildren = true) { }

		void Each(bool withChildren, Action<ParticleSystem> act)
		{
			if (!withChildren) { act(this); return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
		}
	}
}
