/*
 * Each named call looks up the child again and drives its AudioSource. Whole-mix muting goes
 * through AudioListener.pause, while the gameplay pause and resume walk every child source except
 * PauseMusic, so that track can play over a paused game.
 */
using UnityEngine;
using System.Collections;

// Plays the game's sounds by name: each is an AudioSource on a child named like the sound.
public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	public float MaxAudibleEnemyDistance = 30f;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// The child is found on every call; a name with no matching child throws instead of being
	/// skipped.
	/// </summary>
	AudioSource Sound(string name) {
		return transform.Find(name).GetComponent<AudioSource>();
	}

	public void Play(string name) {
		Sound(name).Play();
	}

	public void Stop(string name) {
		Sound(name).Stop();
	}

	public void Pause(string name) {
		Sound(name).Pause();
	}

	public void FadeOut(string name, float time) {
		StartCoroutine(Fade(Sound(name), time));
	}

	IEnumerator Fade(AudioSource sound, float time) {
		float volume = sound.volume;
		// Linear ramp: with time 2 and a starting volume of 1, the volume is 0.75 after 0.5
		// seconds; the volume is restored after Stop so the next Play starts at the original
		// level.
		for (float t = 0; t < time; t += Time.deltaTime) {
			sound.volume = volume * (1 - t / time);
			yield return null;
		}
		sound.Stop();
		sound.volume = volume;
	}

	// The listener's pause silences every source and, unlike its volume, nothing else sets it.
	public void PauseAllSounds() {
		AudioListener.pause = true;
	}

	public void Mute() {
		AudioListener.pause = true;
	}

	public void UnMute() {
		AudioListener.pause = false;
	}

	public void PauseGameplaySounds() {
		foreach (AudioSource sound in GetComponentsInChildren<AudioSource>(true))
			if (sound.name != "PauseMusic")
				sound.Pause();
	}

	public void ResumeGameplaySounds() {
		foreach (AudioSource sound in GetComponentsInChildren<AudioSource>(true))
			if (sound.name != "PauseMusic")
				sound.UnPause();
	}

	public void PlayPauseMusic() {
		Play("PauseMusic");
	}

	public void StopPauseMusic() {
		Stop("PauseMusic");
	}

	public void BackToHome() {
		foreach (AudioSource sound in GetComponentsInChildren<AudioSource>(true))
			sound.Stop();
	}
}
