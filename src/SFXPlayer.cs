using UnityEngine;

/// <summary>
/// Plays one of a few sound effects set on the object, by index (e.g. 0 for a hit; the arena
/// plays 0 for a win and 1 for a loss). Also answers the "playSFX" message.
/// </summary>
public class SFXPlayer : MonoBehaviour
{
	public AudioClip[] clips = new AudioClip[0];
	public float volume = 1f;
	private AudioSource audioSource;

	public void playSFX(int index)
	{
		if (index < 0 || index >= clips.Length || clips[index] == null) {
			return;
		}
		if (audioSource == null) {
			audioSource = GetComponent<AudioSource>();
			if (audioSource == null) {
				audioSource = gameObject.AddComponent<AudioSource>();
			}
		}
		audioSource.PlayOneShot(clips[index], volume);
	}
}
