/*
 * Plays, fades and stops named sounds set in the Inspector, each given its own AudioSource in
 * Awake. Play, Stop and StopCategory go through Instance, so they need Awake to have run. Delayed
 * starts and fades run as coroutines on the controller. A static mute flag blocks new plays, and
 * setting it stops every source.
 */
using UnityEngine;

public enum AudioPickSubItemMode {
	Disabled,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst,
	RandomNotSameTwiceOddsEvens
}

public enum AudioSubItemType {
	Clip,
	Item
}

/// <summary>
/// Plays the game's named sounds, each through an AudioSource of its own. While muted nothing
/// plays.
/// </summary>
public class AudioController : MonoBehaviour {

	[System.Serializable]
	public class AudioItem {
		public string id;
		public string category;
		public AudioClip clip;
		public float volume = 1f;
		[HideInInspector]
		public AudioSource source;
	}

	public static AudioController Instance;
	public AudioItem[] items;
	private static bool muted;

	void Awake() {
		Instance = this;
		foreach (var item in items) {
			// A source per item lets different sounds overlap and be faded one at a time.
			item.source = gameObject.AddComponent<AudioSource>();
			item.source.clip = item.clip;
		}
	}

	public static void Play(string id) {
		Play(id, 1f, 0f, 0f);
	}

	/// <summary>
	/// Plays at the item's volume times volume, after delay seconds, from startTime into the clip.
	/// </summary>
	public static void Play(string id, float volume, float delay, float startTime) {
		AudioItem item = Find(id);
		if (item == null || muted) {
			return;
		}
		// The final level is the item's volume times the argument, so 0.5 × 0.6 gives 0.3. Setting
		// it here also undoes a lowered level left behind by FadeOut.
		item.source.volume = item.volume * volume;
		item.source.time = startTime;
		if (delay > 0f) {
			Instance.StartCoroutine(PlayAfter(item.source, delay));
		} else {
			item.source.Play();
		}
	}

	public static void Stop(string id, float fadeOut) {
		AudioItem item = Find(id);
		if (item != null) {
			Instance.StartCoroutine(FadeOut(item.source, fadeOut));
		}
	}

	public static void StopCategory(string category, float fadeOut) {
		foreach (var item in Instance.items) {
			if (item.category == category) {
				Instance.StartCoroutine(FadeOut(item.source, fadeOut));
			}
		}
	}

	public static bool IsSoundMuted() {
		return muted;
	}

	public static void MuteSound(bool mute) {
		muted = mute;
		if (mute && Instance != null) {
			foreach (var item in Instance.items) {
				item.source.Stop();
			}
		}
	}

	private static AudioItem Find(string id) {
		foreach (var item in Instance.items) {
			// If ids repeat, the first match wins; a miss is logged and returns null.
			if (item.id == id) {
				return item;
			}
		}
		Debug.LogWarning("AudioController: no sound with id '" + id + "'");
		return null;
	}

	private static System.Collections.IEnumerator PlayAfter(AudioSource source, float delay) {
		yield return new WaitForSeconds(delay);
		source.Play();
	}

	private static System.Collections.IEnumerator FadeOut(AudioSource source, float fadeOut) {
		float start = source.volume;
		// Volume falls linearly from its starting value: from 0.8 over 2 seconds it is 0.4 after
		// one second. A fadeOut of zero or less stops the source at once.
		for (float t = 0f; t < fadeOut; t += Time.deltaTime) {
			source.volume = start * (1f - t / fadeOut);
			yield return null;
		}
		source.Stop();
	}
}
