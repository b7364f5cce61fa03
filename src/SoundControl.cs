/*
 * Plays sounds loaded through ResourceManager from the ResourceDefine.Sounds path joined with a
 * name. Each one-shot sound gets its own new AudioSource on this object and is tracked in
 * audioSources, and Update destroys each one after it stops playing. Background and weather loops
 * use one source each, and the old one is destroyed before the new sound is loaded. Instance
 * lazily fetches the component from the scene object named "BreadMgr".
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundControl : MonoBehaviour {
	private static SoundControl _instance;
	private List<AudioSource> audioSources = new List<AudioSource> ();
	private AudioSource BG;
	private AudioSource needToDestroy;
	private AudioSource WeatherBG;

	public static SoundControl Instance {
		get {
			if (_instance == null) {
				// The result is cached in _instance, so the scene lookup only happens on the first
				// access.
				_instance = GameObject.Find ("BreadMgr").GetComponent<SoundControl> ();
				if (_instance == null) {
					_instance = new GameObject ("SoundControl").AddComponent<SoundControl> ();
				}
			}
			return _instance;
		}
	}

	public void PlaySound (string s, float _pitch = 1) {
		// The source is only created inside the load callback, so nothing plays until the clip
		// arrives; volume is fixed at 0.5.
		ResourceManager.LoadRes (UtilTools.StringBuilder(ResourceDefine.Sounds, s), (object[] args) => {
			AudioClip clip = args [0] as AudioClip;
			AudioSource source = gameObject.AddComponent<AudioSource> ();
			audioSources.Add(source);
			source.clip = clip;
			source.volume = 0.5f;
			source.pitch = _pitch;
			source.Play ();
		});
	}
	void Start(){
	}
	public void PlaySoundUI (string s, float _pitch = 1) {
		ResourceManager.LoadRes (UtilTools.StringBuilder(ResourceDefine.Sounds, s), (object[] args) => {
			AudioClip clip = args [0] as AudioClip;
			AudioSource source = gameObject.AddComponent<AudioSource> ();
			audioSources.Add(source);
			source.clip = clip;
			source.volume = 0.5f;
			source.pitch = _pitch;
			source.Play ();
		});
	}

	public void StopSound(string s){
		// Compares each tracked clip's name exactly and stops every match; Update then destroys
		// the stopped sources.
		for (int i = 0; i < audioSources.Count; i++) {
			if (audioSources [i].clip.name.Equals (s)) {
				audioSources [i].Stop ();
			}
		}
	}
	public void PlaySoundBG (string s, float _pitch = 1) {
		if (BG != null) {
			StopBG ();
		}
		ResourceManager.LoadRes (UtilTools.StringBuilder(ResourceDefine.Sounds, s), (object[] args) => {
			AudioClip clip = args [0] as AudioClip;
			BG = gameObject.AddComponent<AudioSource> ();
			BG.loop = true;
			BG.clip = clip;
			BG.pitch = _pitch;
			BG.Play ();
		});
	}
	public void SetBGPitch(float _pitch = 0){
		if (BG == null) {
			return;
		}
		BG.pitch = _pitch;
	}

	public void StopBG () {
		GameObject.Destroy (BG);
	}

	void Update () {
		// Frees every tracked one-shot source that has stopped playing, so finished sources don't
		// pile up on the object.
		for (int i = 0; i < audioSources.Count; i++) {
			needToDestroy = audioSources [i];
			if (!needToDestroy.isPlaying) {
				audioSources.Remove (needToDestroy);
				GameObject.Destroy (needToDestroy);
			}
		}
	}
	public void PlaySoundWeatherBG (string s, float _pitch = 1) {
		StopWeatherBG ();
		ResourceManager.LoadRes (UtilTools.StringBuilder(ResourceDefine.Sounds, s), (object[] args) => {
			AudioClip clip = args [0] as AudioClip;
			WeatherBG = gameObject.AddComponent<AudioSource> ();
			WeatherBG.loop = true;
			WeatherBG.clip = clip;
			WeatherBG.pitch = _pitch;
			WeatherBG.Play ();
		});
	}

	public void StopWeatherBG () {
		if (WeatherBG != null) {
			GameObject.Destroy (WeatherBG);
		}

	}
}
