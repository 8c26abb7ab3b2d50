using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects, from the persistent "SFXspeaker" object. play(source, name, volume,
/// channel) loads Audio/SFX/name once and plays it; a channel of 0 or more cuts off the sound
/// last played on that channel, -1 plays it over the others. The sound setting (PlayerPrefs
/// "SFX", 1 on) mutes them all.
/// </summary>
public class SFXspeaker : MonoBehaviour
{
	static SFXspeaker runtime;
	AudioSource shared;
	Dictionary<int, AudioSource> channels = new Dictionary<int, AudioSource>();
	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	public bool mute;

	public static SFXspeaker getRuntime()
	{
		if (runtime == null)
		{
			GameObject go = GameObject.Find("SFXspeaker");
			if (go == null)
			{
				go = new GameObject("SFXspeaker");
				DontDestroyOnLoad(go);
			}
			runtime = go.GetComponent<SFXspeaker>();
			if (runtime == null)
				runtime = go.AddComponent<SFXspeaker>();
			runtime.initialize();
		}
		return runtime;
	}

	public void initialize()
	{
		runtime = this;
		if (shared == null)
			shared = gameObject.AddComponent<AudioSource>();
		mute = PlayerPrefs.GetInt("SFX", 1) == 0;
	}

	public static void play(GameObject source, string name, float volume = 1f, int channel = -1)
	{
		getRuntime().playClip(name, volume, channel);
	}

	/// <summary>Plays a clip the caller holds (a cutscene's sound, for one).</summary>
	public static void play(GameObject source, AudioClip clip, float volume = 1f, int channel = -1)
	{
		getRuntime().playClip(clip, volume, channel);
	}

	void playClip(string name, float volume, int channel)
	{
		if (mute || string.IsNullOrEmpty(name))
			return;
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip))
		{
			clip = Resources.Load<AudioClip>("Audio/SFX/" + name);
			clips[name] = clip;
		}
		playClip(clip, volume, channel);
	}

	void playClip(AudioClip clip, float volume, int channel)
	{
		if (mute || clip == null)
			return;
		if (channel < 0)
		{
			shared.PlayOneShot(clip, volume);
			return;
		}
		AudioSource source;
		if (!channels.TryGetValue(channel, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			channels[channel] = source;
		}
		source.Stop();
		source.clip = clip;
		source.volume = volume;
		source.Play();
	}
}
