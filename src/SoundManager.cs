/*
 * Plays background music in random order and keeps the player alive across scene loads, with the
 * static soundEnable flag controlling volume. Start keeps only the first instance, reads the
 * "music" preference and starts the PlayRandomMusic coroutine.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	public static SoundManager soundManager = null;
	public static bool soundEnable;
	
	public AudioSource mainAudioSource;
	public AudioClip[] musicSound = new AudioClip[0];

	void Start() {
		if (soundManager != null) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);
		soundManager = this;
		mainAudioSource = GetComponent<AudioSource>();
		soundEnable = bool.Parse(PlayerPrefs.GetString("music"));
		if (!soundEnable) {
			mainAudioSource.volume = 0;
		}
		StartCoroutine(PlayRandomMusic());
	}
	
	public void SwitchSound() {
		Debug.Log(soundEnable);
		// Stores and applies soundEnable as it already stands; this method does not flip it.
		PlayerPrefs.SetString("music", soundEnable.ToString());
		if (soundEnable) {
			mainAudioSource.volume = 1;
		} else {
			mainAudioSource.volume = 0;
		}
	}
	
	public IEnumerator PlayRandomMusic() {
		
		int currentTrack = Random.Range(0, musicSound.Length);
		int oldTreck = currentTrack;
		mainAudioSource.audio.clip = musicSound[currentTrack];
		mainAudioSource.audio.Play();
		while(true) {
			yield return new WaitForSeconds(mainAudioSource.audio.clip.length);
			// Redraws until a different track comes up; with only one clip, that track simply
			// repeats.
			while(currentTrack == oldTreck && musicSound.Length > 1) {
				currentTrack = Random.Range(0, musicSound.Length);
			}
			oldTreck = currentTrack;
			mainAudioSource.audio.clip = musicSound[currentTrack];
			mainAudioSource.audio.Play();
		}
	}
}
