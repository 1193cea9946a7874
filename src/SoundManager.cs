using UnityEngine;

public class SoundManager : Singleton<SoundManager> {
	public AudioClip clickSound = new AudioClip { name = "click" };
	public AudioClip tickSound = new AudioClip { name = "tick" };
	public AudioClip extraBugSound = new AudioClip { name = "extra_bug" };
	public AudioClip winSound = new AudioClip { name = "win" };
	
	void Awake() {
		gameObject.AddComponent<AudioSource>();
		UpdateStatus();
	}
	
	// The sound source is muted while sfx is off.
	public void UpdateStatus() {
		audio.mute = !DataManager.Instance.sfx;
	}
	
	public void ClickSound() {
		audio.PlayOneShot(clickSound);
	}
	
	public void PlaySound(AudioClip clip, float volume) {
		audio.PlayOneShot(clip, volume);
	}
	
	public void BugIntro(LevelData.BugTypes type) {
		audio.PlayOneShot(new AudioClip { name = type + "_intro" });
	}
	
	public void BugDrop(LevelData.BugTypes type) {
		audio.PlayOneShot(new AudioClip { name = type + "_drop" });
	}
}
