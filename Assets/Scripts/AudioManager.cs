/*
 * Keeps one audio object alive across scene loads. It plays sound effects at a stored volume,
 * cycles background music, and keeps both volumes in step between PlayerPrefs, static fields and
 * two UI sliders found by name. SetSliders must run before the volume handlers read the sliders.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AudioManager : MonoBehaviour {
	public AudioClip[] soundEffects;
	public AudioClip[] musicTracks;
	public AudioClip[] gameEffects;
	public static float soundEffectVolume;
	public static float musicVolume;
	public static Slider soundEffectVolumeSlider;
	public static Slider musicVolumeSlider;
	public static AudioSource musicAudioSource;
	private int currentMusicTrack;
	public static Text currentTrackNumber;

	public void Awake() {
		musicAudioSource = (AudioSource)gameObject.GetComponent("AudioSource");
		DontDestroyOnLoad(gameObject);
		// Saved values win; without saved keys, effects default to full volume 1 and music to 0.7.
		if(PlayerPrefs.HasKey("SoundEffectVolume")) soundEffectVolume = PlayerPrefs.GetFloat("SoundEffectVolume");
		else soundEffectVolume = 1;
		if(PlayerPrefs.HasKey("MusicVolume")) musicVolume = PlayerPrefs.GetFloat("MusicVolume");
		else musicVolume = 0.7f;
		musicAudioSource.volume = musicVolume;
	}

	public void SetSliders() {
		// The loaded scene must contain objects with exactly these names.
		soundEffectVolumeSlider = (Slider)GameObject.Find("SoundEffectVolumeSlider").GetComponent("Slider");
		musicVolumeSlider = (Slider)GameObject.Find("MusicVolumeSlider").GetComponent("Slider");
		soundEffectVolumeSlider.value = soundEffectVolume;
		musicVolumeSlider.value = musicVolume;
		musicAudioSource.volume = musicVolume;
	}

	public void PlayClip(int clipToPlay) {
		// When the game is paused, the time scale is set to 1 only around the play call and then
		// back to 0, so the pause holds.
		if(Time.timeScale == 0) {
		 	Time.timeScale = 1;
			AudioSource.PlayClipAtPoint(soundEffects[clipToPlay], Camera.main.transform.position, soundEffectVolume);
			Time.timeScale = 0;
		}
		else AudioSource.PlayClipAtPoint(soundEffects[clipToPlay], Camera.main.transform.position, soundEffectVolume); 
	}

	public void PlaySoundEffect(int clipToPlay) {
		if(Time.timeScale == 0) {
		 	Time.timeScale = 1;
			AudioSource.PlayClipAtPoint(gameEffects[clipToPlay], Camera.main.transform.position, soundEffectVolume);
			Time.timeScale = 0;
		}
		else AudioSource.PlayClipAtPoint(gameEffects[clipToPlay], Camera.main.transform.position, soundEffectVolume); 
	}

	/// <summary>
	/// Saves the slider value; only effects played after this call use it.
	/// </summary>
	public void GetSoundEffectVolume() {
		PlayerPrefs.SetFloat("SoundEffectVolume", soundEffectVolumeSlider.value);
		soundEffectVolume = soundEffectVolumeSlider.value;
	}

	public void GetMusicVolume() {
		PlayerPrefs.SetFloat("MusicVolume", musicVolumeSlider.value);
		musicVolume = musicVolumeSlider.value;
		musicAudioSource.volume = musicVolume;
	}

	public void NextMusicTrack() {
		// Wraps around: with 3 tracks, index 2 goes to 0. The index starts at 0, so the first call
		// plays the second track.
		if(currentMusicTrack == musicTracks.Length - 1) currentMusicTrack = 0;
		else currentMusicTrack++;

		musicAudioSource.clip = musicTracks[currentMusicTrack];
		musicAudioSource.Play();
		// The label is one-based, so index 0 shows "Track 1".
		currentTrackNumber.text = "Track " + (currentMusicTrack + 1);  
	}

	public void PrevMusicTrack() {
		// Stepping back from index 0 wraps to the last track.
		if(currentMusicTrack == 0) currentMusicTrack = musicTracks.Length - 1;
		else currentMusicTrack--;

		musicAudioSource.clip = musicTracks[currentMusicTrack];
		musicAudioSource.Play();
		currentTrackNumber.text = "Track " + (currentMusicTrack + 1);  
	}
}
