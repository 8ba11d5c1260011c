/*
 * Plays one clip on the object's AudioSource and destroys the object once the clip's length has
 * passed, unless looping was switched on meanwhile. If no clip is set, the object destroys itself
 * at Start. The public methods let a manager change volume, mute, looping or pause, or destroy the
 * object while it plays.
 */
using UnityEngine;
using System.Collections;

public class EffectSound : MonoBehaviour {
		
	public AudioClip SE;
	public float Volume = 1f;

	// Use this for initialization
	void Start() {
		if(SE == null) {
			Destroy(gameObject);
			return;
		}
		else {
			StartCoroutine(PlaySound());
		}
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	IEnumerator PlaySound() {
		if(audio.isPlaying) {
			audio.Stop();
		}
		
		audio.clip = SE;
		audio.loop = false;
		audio.dopplerLevel = 0f;
		audio.volume = Volume;
		audio.panLevel = 0f;
		audio.playOnAwake = true;
		
		audio.Play();
		
		// The loop check comes after the wait, so LoopOn must be called within the clip's length
		// to keep the object alive.
		yield return new WaitForSeconds(SE.length);
		if(audio.loop) yield break;	// A loop plays on until SEStop or SEDeath.
		
		Destroy(gameObject);	// Destroy the game object.
	}
	
	public void AjustVolume(float vol){
		Volume = vol;
		audio.volume = vol;
	}
	
	public void Mute(bool flag){
		audio.mute = flag;
	}
	
	public void LoopOn(){
		audio.loop = true;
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

	public void SEPause()
	{
		if( audio.isPlaying )
		{
			audio.Pause();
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
