// Stand-in for the Unity engine's animation: RuntimeAnimatorController, AnimationClip, Animator
// and the legacy Animation component. Nothing is drawn; a playing clip only counts its time and
// calls its events' functions on the behaviours of its object when their time comes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;

		public AnimationEvent(float time, string functionName)
		{
			this.time = time;
			this.functionName = functionName;
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];

		public AnimationClip(string name, float length, params AnimationEvent[] events)
		{
			this.name = name;
			this.length = length;
			this.events = events;
		}
	}

	/// <summary>
	/// Clips by state name. The default state, if any, plays when the animator becomes active.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal readonly Dictionary<int, AnimationClip> clips = new Dictionary<int, AnimationClip>();
		internal AnimationClip defaultClip;

		public RuntimeAnimatorController(string name)
		{
			this.name = name;
		}

		public RuntimeAnimatorController Add(AnimationClip clip, bool isDefault = false)
		{
			clips[Animator.StringToHash(clip.name)] = clip;
			if (isDefault)
			{
				defaultClip = clip;
			}
			return this;
		}

		internal AnimationClip Find(int hash)
		{
			AnimationClip clip;
			return clips.TryGetValue(hash, out clip) ? clip : null;
		}
	}

	/// <summary>
	/// Plays one clip at a time, without looping: time runs while the component is enabled and its
	/// object active, and each event fires once when its time is reached.
	/// </summary>
	public abstract class ClipPlayer : Behaviour
	{
		[NonSerialized]
		private AnimationClip current;
		[NonSerialized]
		private float clipTime;
		[NonSerialized]
		private int nextEvent;

		protected void PlayClip(AnimationClip clip)
		{
			current = clip;
			clipTime = 0;
			nextEvent = 0;
		}

		internal void Advance(float deltaTime)
		{
			if (current == null)
			{
				return;
			}
			AnimationClip clip = current;
			clipTime += deltaTime;
			while (current == clip && nextEvent < clip.events.Length && clip.events[nextEvent].time <= clipTime + 1e-4f)
			{
				string function = clip.events[nextEvent].functionName;
				nextEvent++;
				foreach (Component component in gameObject.components.ToArray())
				{
					if (component is MonoBehaviour && Engine.HasMethod(component, function))
					{
						Engine.Send(component, function);
					}
				}
			}
			if (current == clip && clipTime >= clip.length && nextEvent >= clip.events.Length)
			{
				current = null;
			}
		}

		protected abstract AnimationClip DefaultClip { get; }

		internal override void OnActivation(bool active)
		{
			PlayClip(active ? DefaultClip : null);
		}
	}

	public class Animator : ClipPlayer
	{
		private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		public RuntimeAnimatorController runtimeAnimatorController;

		[NonSerialized]
		private Dictionary<string, object> parameters = new Dictionary<string, object>();

		public static int StringToHash(string name)
		{
			int hash = 0;
			foreach (char c in name)
			{
				hash = hash * 31 + c;
			}
			lock (names)
			{
				names[hash] = name;
			}
			return hash;
		}

		public void Play(int stateNameHash)
		{
			PlayClip(runtimeAnimatorController != null ? runtimeAnimatorController.Find(stateNameHash) : null);
		}

		public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			Play(stateNameHash);
		}

		public void SetInteger(string name, int value)
		{
			parameters[name] = value;
		}

		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
		}

		protected override AnimationClip DefaultClip
		{
			get { return runtimeAnimatorController != null ? runtimeAnimatorController.defaultClip : null; }
		}
	}

	/// <summary>
	/// The legacy animation component: Play plays its clip from the start.
	/// </summary>
	public class Animation : ClipPlayer
	{
		public AnimationClip clip;

		public bool Play()
		{
			PlayClip(clip);
			return clip != null;
		}

		protected override AnimationClip DefaultClip
		{
			get { return null; }
		}
	}
}
