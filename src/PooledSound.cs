/*
 * Puts an AudioSource on its own GameObject and plays a clip at a world position. Awake sets the
 * source's range and falloff from the static config. One-shot plays pass the object to
 * SoundManager.put once the clip's length has elapsed, looping effects register through putLoop,
 * and both stop methods destroy the GameObject.
 */
using UnityEngine;

public class EasySoundConfig{
	/// <summary>
	/// Read only in Awake, so a change affects only sounds created afterwards.
	/// </summary>
	public static float MAX_PAN_DISTANCE = 5f;
	public static AudioRolloffMode ROLLOFF_MODE = AudioRolloffMode.Linear;
}

public class PooledSound : MonoBehaviour {

	public PooledSound(){

	}

	public static PooledSound Create(){
		GameObject soundObject = new GameObject ("PooledSound");      
		return soundObject.AddComponent<PooledSound>();
	}

	void Awake () {
		// The methods below fetch this source through GetComponent, so Awake must run before any
		// of them.
		gameObject.AddComponent<AudioSource>();	
		GetComponent<AudioSource>().maxDistance = EasySoundConfig.MAX_PAN_DISTANCE;
		GetComponent<AudioSource>().rolloffMode = EasySoundConfig.ROLLOFF_MODE;
	}
	
	public void Play(AudioClip clip,Vector3 pos,float volume = 1.0f){		
		this.name = clip.name;
		this.transform.position = pos;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().volume = volume;
		GetComponent<AudioSource>().Play();
		
		// The delay is the clip length, not the playback state: a 2.5 s clip reaches put 2.5 s
		// after Play.
		Invoke("onPlayComplete",clip.length);
	}
	
	public void Playloop(AudioClip clip,Vector3 pos,float volume = 1.0f){
		this.name = clip.name;
		this.transform.position = pos;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().volume = volume;
		GetComponent<AudioSource>().Play();
	}

	public void PlayFXLoop(AudioClip clip,Vector3 pos,float volume = 1.0f){
		Debug.Log ("play loop fx");
		this.name = clip.name;
		this.transform.position = pos;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().volume = volume;
		GetComponent<AudioSource>().Play();

		SoundManager.Instance.putLoop(this);
	}
	
	public void StopSound(){	
		// Unity's overloaded comparison treats a destroyed object as null, so calling this again
		// does nothing.
		if(null != this){
			GetComponent<AudioSource>().Stop();
			Destroy(transform.gameObject);
		}
	}
	
	public void Destroy(){
		GetComponent<AudioSource>().Stop();
		SoundManager.Instance.BackgroundMusic = null;
		Destroy(transform.gameObject);
	}
	
	void onPlayComplete(){		
		SoundManager.Instance.put(this);
	}
	
}
