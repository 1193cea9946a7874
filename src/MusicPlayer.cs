/*
 * Awake adds a looping music source; UpdateStatus stops it or starts it to match the music
 * setting.
 */
using UnityEngine;

public class MusicPlayer : Singleton<MusicPlayer> {
	void Awake() {
		gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "music" };
		audio.loop = true;
	}
	
	public void UpdateStatus() {
		if (!DataManager.Instance.music) {
			audio.Stop();
		} else if (!audio.isPlaying) {
			audio.Play();
		}
	}
}
