/*
 * A lazily created singleton owns two AudioSources on one persistent GameObject: one for one-shot
 * sounds and one for music. Volume and mute settings live in PlayerPrefs. Each setter writes the
 * preference and pushes the value to the matching source. The first Instance access copies the
 * stored values onto the new sources. An instance built any other way has no sources, so the
 * setters and playback methods must be reached through Instance.
 */
using System;
using UnityEngine;

public class AudioManager
{
	/// <summary>
	/// Count is not a channel; it only sizes the source array.
	/// </summary>
	private enum E_AudioChanel
	{
		Sound,
		Music,
		Count
	}

	private static AudioManager instance = null;
	private AudioSource[] audioSources = null;

	public static AudioManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new AudioManager();

				GameObject gameObject = new GameObject("AudioManager");
				// Keeping the object across scene loads lets music and settings carry on between
				// scenes.
				UnityEngine.Object.DontDestroyOnLoad(gameObject);

				instance.audioSources = new AudioSource[(int)E_AudioChanel.Count];
				instance.audioSources[(int)E_AudioChanel.Sound] = gameObject.AddComponent<AudioSource>();
				instance.audioSources[(int)E_AudioChanel.Music] = gameObject.AddComponent<AudioSource>();

				// The getters fall back to 0.5 volume and unmuted when nothing has been saved yet.
				instance.audioSources[(int)E_AudioChanel.Sound].volume = instance.SoundVolume;
				instance.audioSources[(int)E_AudioChanel.Music].volume = instance.MusicVolume;

				instance.audioSources[(int)E_AudioChanel.Sound].mute = instance.Mute;
				instance.audioSources[(int)E_AudioChanel.Music].mute = instance.Mute;
			}

			return instance;
		}
	}

	public void Restart()
	{
		// Going through the setters both saves the defaults and applies them to the live sources.
		SoundVolume = 0.5f;
		MusicVolume = 0.5f;

		Mute = false;
	}

	public float SoundVolume
	{
		get
		{
			return PlayerPrefs.GetFloat("audio_control_sound", 0.5f);
		}
		set
		{
			PlayerPrefs.SetFloat("audio_control_sound", value);			
			audioSources[(int)E_AudioChanel.Sound].volume = value;
		}
	}

	public float MusicVolume
	{
		get
		{
			return PlayerPrefs.GetFloat("audio_control_music", 0.5f);
		}
		set
		{
			PlayerPrefs.SetFloat("audio_control_music", value);			
			audioSources[(int)E_AudioChanel.Music].volume = value;
		}
	}

	public bool Mute
	{
		get
		{
			return PlayerPrefs.GetInt("audio_control_mute", 0) != 0 ? true : false;
		}
		set
		{
			PlayerPrefs.SetInt("audio_control_mute", (value) ? 1 : 0);			
			audioSources[(int)E_AudioChanel.Sound].mute = value;
			audioSources[(int)E_AudioChanel.Music].mute = value;
		}
	}

	public void PlaySound(AudioClip clip)
	{
		// PlayOneShot lets sounds overlap without replacing the music source's clip.
		audioSources[(int)E_AudioChanel.Sound].PlayOneShot(clip);
	}

	public void PlayMusic(AudioClip clip, bool loop)
	{
		audioSources[(int)E_AudioChanel.Music].clip = clip;
		audioSources[(int)E_AudioChanel.Music].loop = loop;

		audioSources[(int)E_AudioChanel.Music].Play();
	}

	public bool IsPlayMusic()
	{
		return audioSources[(int)E_AudioChanel.Music].isPlaying;
	}

	public void StopMusic()
	{
		audioSources[(int)E_AudioChanel.Music].Stop();
	}

	public void PauseMusic(bool pause)
	{
		if(pause)
		{
			audioSources[(int)E_AudioChanel.Music].Pause();
		}
		else
		{
			audioSources[(int)E_AudioChanel.Music].Play();
		}
	}
}
