/*
 * Holds the global sound and music switches and pooled audio sources keyed by AudioType. Awake
 * reads the switches from UserPrefs. For each configured AudioPool it then creates one child
 * GameObject with an AudioSource per clip under an "AudioPool" root, fills the pool's sources and
 * length, and registers the pool in audioList. Play methods return early when sounds is off and
 * otherwise delegate to the pool for that type. Music and ambiance use their own sources, with
 * start, stop and coroutine-based fade helpers. SoundsChanged and MusicChanged write the new
 * values to UserPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	[HideInInspector]
	public bool sounds;
	[HideInInspector]
	public bool music;
	
	public AudioSource audioAmbiance;
	public AudioSource audioMusic;
	public AudioPool[] pool;
	
	private Dictionary<AudioType, AudioPool> audioList;
	
	// singleton instance
	private static SoundManager _ins;
	public static SoundManager ins {
		get {
			if (_ins == null) {
				_ins = FindObjectOfType<SoundManager>();
			}
			return _ins;
		}
	}
	
	void Awake()
	{
		// Keeps this manager, and with it the singleton and its settings, across scene loads.
		DontDestroyOnLoad(gameObject);
		
		// read user preference
		sounds = UserPrefs.GetBool("Sounds", true);
		music = UserPrefs.GetBool("Music", true);
		
		// init audio list
		GameObject poolObj = new GameObject();
		poolObj.name = "AudioPool";
		poolObj.AddComponent<DontDestroy>();
		audioList = new Dictionary<AudioType, AudioPool>();

		// set audio pools
		foreach(AudioPool item in pool) {
			// Caches the clip count. AudioPool.Play picks its next source from the range [0,
			// length).
			item.length = item.clips.Length;
			item.sources = new AudioSource[item.length];
			for(int i=0; i < item.length; ++i) {
				AudioClip clip = item.clips[i];
				GameObject obj = new GameObject();
				obj.name = clip.name;
				obj.transform.parent = poolObj.transform;
				obj.AddComponent<AudioSource>();
				obj.GetComponent<AudioSource>().clip = clip;
				obj.GetComponent<AudioSource>().volume = 1;
				obj.GetComponent<AudioSource>().rolloffMode = AudioRolloffMode.Linear;
				item.sources[i] = obj.GetComponent<AudioSource>();
			}
			// A later pool with the same type replaces an earlier one in the dictionary.
			audioList[item.type] = item;
		}
	}
	
	
	
	public void SoundsChanged(bool newValue)
	{
		sounds = newValue;
		UserPrefs.SetBool("Sounds", sounds);
		
		// Enabling sounds restarts music only if the music switch is also on.
		if(sounds) {
			if(music)
				StartMusic();
			else
				StopMusic();
		}
		else
			StopMusic();
	}
	
	public void MusicChanged(bool newValue)
	{
		music = newValue;
		UserPrefs.SetBool("Music", music);
		
		if(music)
			StartMusic();
		else
			StopMusic();
	}
	
	// PLAY AUDIO
	public void PlayFromPoolDelayed(AudioType audioType, float delay)
	{
		// dont play sound when sounds off
		if(!sounds)
			return;
	
		// The private PlayFromPool checks sounds again after the delay, so turning sounds off
		// during the wait cancels the sound.
		StartCoroutine(PlayDelayed(audioType, delay));
	}

	IEnumerator PlayDelayed(AudioType audioType, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlayFromPool(audioType, 1f);
	}
	
	public void PlayFromPool(AudioType audioType)
	{
		// dont play sound when sounds off
		if(!sounds)
			return;
	
		PlayFromPool(audioType, 1f);
	}

	private void PlayFromPool(AudioType audioType, float volume)
	{
		// dont play sound when sounds off
		if(!sounds)
			return;
	
		// Throws KeyNotFoundException if no pool was configured for this type.
		audioList[audioType].Play(volume);
	}
	
	public void PlayFromPoolPitch(AudioType audioType, float pitch)
	{
		// dont play sound when sounds off
		if(!sounds)
			return;
	
		audioList[audioType].Play(1f, pitch);
	}
	

	// MUSIC & AMBIANCE *****************************************************************

	public void StartMusic()
	{
		// dont start music when music off
		if(!music || !sounds)
			return;
	
		if(!audioMusic.isPlaying)
			audioMusic.Play();
	}
	
	public void StopMusic()
	{
		audioMusic.Stop();
	}
	
	public void ResumeMusic()
	{
		// dont resume music if music off
		if(!music || !sounds)
			return;
	
		if(!audioMusic.isPlaying)
			audioMusic.Play();
	}

	
	public void FadeInMusic()
	{
		// dont fadein music if music off
		if(!music || !sounds)
			return;
	
		StartMusic();
		StartCoroutine(FadeMusic(true));
	}
	
	public void FadeOutMusic()
	{
		// dont fadeout music if music off
		if(!music || !sounds)
			return;
	
		StartCoroutine(FadeMusic(false));
	}
	
	IEnumerator FadeMusic(bool fadeIn)
	{
		// Ten steps of 0.1, one every 0.05 s, so a fade takes about half a second. A step applies
		// only while volume is below 1 (fade in) or above 0 (fade out).
		for(int i = 0; i < 10; ++i) {
			yield return new WaitForSeconds(0.05f);
			if(fadeIn) {
				if(audioMusic.volume < 1)
					audioMusic.volume += 0.1f;
			}
			else {
				if(audioMusic.volume > 0)
					audioMusic.volume -= 0.1f;
			}
		}
	}
	
	public void FadeInAmbiance()
	{
		// dont fadein ambiance if sounds off
		if(!sounds)
			return;

		// Ambiance is started only if it is not already playing, then faded in.
		if(!audioAmbiance.isPlaying)
			audioAmbiance.Play();
		
		StartCoroutine(FadeAmbiance(true));
	}
	
	public void FadeOutAmbiance()
	{
		// dont fadeout ambiance if sounds off
		if(!sounds)
			return;

		StartCoroutine(FadeAmbiance(false));
	}
	
	IEnumerator FadeAmbiance(bool fadeIn)
	{
		for(int i = 0; i < 10; ++i) {
			yield return new WaitForSeconds(0.05f);
			if(fadeIn) {
				if(audioAmbiance.volume < 1)
					audioAmbiance.volume += 0.1f;
			}
			else {
				if(audioAmbiance.volume > 0)
					audioAmbiance.volume -= 0.1f;
			}
		}
	}

}

/// <summary>
/// Configuration for one AudioType. The NonSerialized fields sources, index and length are filled
/// at runtime by SoundManager.Awake.
/// </summary>
[System.Serializable]
public class AudioPool
{
	public string name;
	public AudioType type;
	[System.NonSerialized]
	public AudioSource[] sources;
	public AudioClip[] clips;
	[System.NonSerialized]
	public int index;
	[System.NonSerialized]
	public int length;
	public float minInterval;
	public bool loop;
	
	private float lastPlay;
	
	public void Play()
	{
		Play(1f, 1f);
	}
	
	public void Play(float volume, float pitch = 1f)
	{
		// dont play again before the minimum interval
		if(Time.time - lastPlay > minInterval) {
			lastPlay = Time.time;
			float vol = sources[index].volume;
			sources[index].loop = loop;
			sources[index].pitch = pitch;
			sources[index].volume = vol * volume;	// for fade ability
			sources[index].Play();
			sources[index].volume = vol;
			// The next source is chosen at random and may repeat the same clip. Stop and
			// SetPosition act on this next index, not necessarily the source just played.
			index = Random.Range(0, length);
		}
	}
	
	public void Stop()
	{
		sources[index].Stop();
	}
	
	public void SetPosition(Vector3 position)
	{
		sources[index].transform.position = position;
	}
	
	public void SetVolume(float newVolume)
	{
		for(int i = 0; i < length; ++i) {
			if(sources[i] != null)
				sources[i].volume = newVolume;
		}
	}

	public float GetVolume()
	{
		// Reads only the first source, so it requires at least one clip.
		return sources[0].volume;
	}
	

}
