/*
 * Plays a clip on the object's AudioSource as an endless loop at a fixed volume of 1, starting
 * from Start. If no clip is set, the object destroys itself instead. It stays until SEDeath stops
 * the sound and destroys it.
 */
using UnityEngine;

public class EffectSound2 : MonoBehaviour {

	public AudioClip SE;      //再生するサウンド
	float Volume = 1f;  //BGMのボリューム(音量)

	// Use this for initialization
	void Start() {
		if(SE == null) {
			Destroy(gameObject);
			return;
		}
		else {
			InitSound();
		}
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	void InitSound() {
		if(audio.isPlaying) {
			audio.Stop();
		}
		
		audio.clip = SE;
		audio.loop = true;
		audio.dopplerLevel = 0f;
		audio.volume = Volume;
		audio.panLevel = 0f;
		audio.playOnAwake = true;
		
		audio.Play();
	}

	public void SEPlay()
	{
		if( !(audio.isPlaying) )
		{
			audio.Play();
		}
	}

	public void SEStop()
	{
		if( audio.isPlaying )
		{
			audio.Stop();
		}
	}

	public void  SEDeath()
	{
		if( audio.isPlaying )
		{
			audio.Stop();
		}
		Destroy( gameObject );
	}
}
