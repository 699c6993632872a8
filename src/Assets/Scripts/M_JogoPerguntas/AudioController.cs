/*
 * Plays one-shot sound effects through the AudioSource on the same GameObject. Callers pick a
 * sound either by passing its holder or by a numeric id.
 */
using UnityEngine;
using System;

[Serializable]
public class AudioClipHolder {
	public AudioClip clip;
	public float volume = 1f;
}

public class AudioController : MonoBehaviour {

	public AudioClipHolder sfxClick;
	public AudioClipHolder sfxUnclick;
	public AudioClipHolder sfxRight;
	public AudioClipHolder sfxWrong;
	public AudioClipHolder sfxFinish;

	AudioClipHolder[] sfxs;

	void Awake()
	{
		// Ids follow this order: 0 click, 1 unclick, 2 right, 3 wrong, 4 finish. Ids past the end
		// are ignored.
		sfxs = new AudioClipHolder[] {sfxClick, sfxUnclick, sfxRight, sfxWrong, sfxFinish};
	}

	public void PlayEffect(int id)
	{
		if (id < sfxs.Length) {
			PlayEffect (sfxs[id]);
		}
	}

	public void PlayEffect(AudioClipHolder effect)
	{
		// Each holder's volume is applied to the source before its clip plays.
		GetComponent<AudioSource> ().volume = effect.volume;
		GetComponent<AudioSource> ().PlayOneShot (effect.clip);
	}
}
