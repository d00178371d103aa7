using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound settings. Lives in the first level and is kept across level loads; the
/// settings are kept in PlayerPrefs.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {

	/// <summary>
	/// Null until the first level's manager wakes.
	/// </summary>
	public static MusicManager Instance { get; private set; }

	/// <summary>
	/// Raised with the new value when InvertYAxis is set.
	/// </summary>
	public event Action<bool> invertFlipped;

	private List<AudioSource> loopingEffects = new List<AudioSource>();

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		if (MusicEnabled) {
			audio.Play();
		}
	}

	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}

	public bool MusicEnabled {
		get {
			return PlayerPrefs.GetInt(Constants.PlayerPrefKeys.Music, 1) != 0;
		}
		set {
			PlayerPrefs.SetInt(Constants.PlayerPrefKeys.Music, value ? 1 : 0);
			if (value) {
				audio.Play();
			} else {
				audio.Stop();
			}
		}
	}

	public bool EffectsEnabled {
		get {
			return PlayerPrefs.GetInt(Constants.PlayerPrefKeys.Effects, 1) != 0;
		}
		set {
			PlayerPrefs.SetInt(Constants.PlayerPrefKeys.Effects, value ? 1 : 0);
			foreach (AudioSource source in loopingEffects) {
				if (value) {
					source.Play();
				} else {
					source.Stop();
				}
			}
		}
	}

	public bool InvertYAxis {
		get {
			return PlayerPrefs.GetInt(Constants.PlayerPrefKeys.InvertYAxis, 0) != 0;
		}
		set {
			PlayerPrefs.SetInt(Constants.PlayerPrefKeys.InvertYAxis, value ? 1 : 0);
			if (invertFlipped != null) {
				invertFlipped(value);
			}
		}
	}

	/// <summary>
	/// Pitch of the music and of the looping effects.
	/// </summary>
	public void ChangePitch(float pitch) {
		audio.pitch = pitch;
		foreach (AudioSource source in loopingEffects) {
			source.pitch = pitch;
		}
	}

	/// <summary>
	/// Remembers the loop; it plays only while effects are on.
	/// </summary>
	public void PlayLoopingEffect(AudioSource source) {
		if (!loopingEffects.Contains(source)) {
			loopingEffects.Add(source);
		}
		source.loop = true;
		if (EffectsEnabled) {
			source.Play();
		}
	}

	public void StopLoopingEffect(AudioSource source) {
		loopingEffects.Remove(source);
		if (source != null) {
			source.Stop();
		}
	}

	public void PlayOneShootEffect(AudioSource source, AudioClip clip, float volume) {
		if (EffectsEnabled) {
			source.PlayOneShot(clip, volume);
		}
	}
}
