// Stand-in for the Unity engine's scene components and assets: Camera, AudioSource, AudioClip,
// AudioListener, GUILayer, FlareLayer, SpriteRenderer, Sprite and Texture. Art and sound are
// blank placeholders that carry a name and nothing else.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class Texture : Object
	{
		public Texture(string name)
		{
			this.name = name;
		}
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(string name) : base(name)
		{
		}
	}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public sealed class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>
		/// The first enabled camera on an active object.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject gameObject in Engine.LiveObjects())
				{
					Camera camera = gameObject.GetComponent<Camera>();
					if (camera != null && camera.enabled && gameObject.activeInHierarchy)
					{
						return camera;
					}
				}
				return null;
			}
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class GUILayer : Behaviour
	{
	}

	public sealed class FlareLayer : Behaviour
	{
	}

	/// <summary>
	/// Keeps what it is told: clip, volume, mute, loop and whether it plays. Nothing is heard, so a
	/// one-shot sound leaves nothing behind.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;

		[NonSerialized]
		private bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
