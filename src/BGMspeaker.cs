using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the background music on the camera: a list of tracks (Resources "Audio/BGM/name") played
/// one after another, the same one again, or in random order. It plays only while the player's
/// settings have music on.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BGMspeaker : MonoBehaviour
{
	public enum BGMplayMode
	{
		/// <summary>Repeats the first track of the list.</summary>
		repeatOne,
		/// <summary>Plays the list in order, then from the start again.</summary>
		repeatAll,
		/// <summary>Plays a random track of the list each time, not the same one twice in a row.</summary>
		shuffle
	}

	public const string clipPath = "Audio/BGM/";
	public float volume = 0.6f;

	private AudioSource source;
	private DatabaseManager dbManager;
	private List<string> trackNames = new List<string>();
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	private BGMplayMode mode;
	private int current = -1;
	private float playedTime;
	private bool playing;

	public void initialize()
	{
		source = GetComponent<AudioSource>();
		source.loop = false;
		source.playOnAwake = false;
		source.volume = volume;
		dbManager = DatabaseManager.getRuntime();
	}

	/// <summary>
	/// Loads the tracks of the list set by play, one per frame, so a long list does not stall a
	/// frame.
	/// </summary>
	public IEnumerator loadAudioClips()
	{
		foreach (string name in trackNames) {
			getClip(name);
			yield return null;
		}
	}

	AudioClip getClip(string name)
	{
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip)) {
			clip = Resources.Load<AudioClip>(clipPath + name);
			clips[name] = clip;
		}
		return clip;
	}

	/// <summary>Starts the list over with the given mode; nothing plays while music is off.</summary>
	public void play(string[] names, BGMplayMode mode)
	{
		if (source == null) {
			initialize();
		}
		trackNames.Clear();
		trackNames.AddRange(names);
		this.mode = mode;
		current = -1;
		if (trackNames.Count == 0 || !musicOn()) {
			stop();
			return;
		}
		playing = true;
		playNext();
	}

	public void play(string name, BGMplayMode mode)
	{
		play(new[] { name }, mode);
	}

	public void stop()
	{
		playing = false;
		if (source != null) {
			source.Stop();
		}
	}

	bool musicOn()
	{
		return dbManager == null || dbManager.gameSettings == null || dbManager.gameSettings.bgm;
	}

	void playNext()
	{
		switch (mode) {
		case BGMplayMode.repeatOne:
			current = 0;
			break;
		case BGMplayMode.repeatAll:
			current = (current + 1) % trackNames.Count;
			break;
		case BGMplayMode.shuffle:
			int next = Random.Range(0, trackNames.Count);
			if (trackNames.Count > 1 && next == current) {
				next = (next + 1) % trackNames.Count;
			}
			current = next;
			break;
		}
		source.clip = getClip(trackNames[current]);
		source.volume = volume;
		source.Play();
		playedTime = 0f;
	}

	/// <summary>
	/// Goes on to the next track when the current one has played its length; turning music off in
	/// the settings stops it.
	/// </summary>
	void Update()
	{
		if (!playing) {
			return;
		}
		if (!musicOn()) {
			stop();
			return;
		}
		playedTime += Time.deltaTime;
		float length = source.clip != null ? source.clip.length : 0f;
		if (playedTime >= length) {
			playNext();
		}
	}
}
