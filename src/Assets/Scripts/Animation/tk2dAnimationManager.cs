/*
 * Drives a sibling animated sprite. Play records the clip name. Each frame, if one-shot mode is on
 * and that clip has stopped, the sprite is stopped, and in dead mode the whole object is
 * destroyed.
 */
using UnityEngine;

public class tk2dAnimationManager : MonoBehaviour {

	private tk2dAnimatedSprite TK2DSA;

	public string strPlayName;
	public bool f_Once;
	public bool f_Dead;

	void Awake () {
		TK2DSA = GetComponent("tk2dAnimatedSprite") as tk2dAnimatedSprite;
	}
	
	void Start () {
	}

	public void SetOnce( bool flag ){
		f_Once = flag;
	}

	public void SetOnceDead( bool flag ){
		f_Once = flag;
		f_Dead = flag;
	}
	
	public void Play( string name ){
		strPlayName = name;
		TK2DSA.Play( name );
	}

	void ControllUpdate()
	{
		if( f_Once && !TK2DSA.IsPlaying( strPlayName ) ){
			TK2DSA.Stop();
			if( f_Dead ){
				TK2DSA = null;
				strPlayName = null;
				Destroy( gameObject );
			}
		}
	}
	
	void Update () {
		ControllUpdate();
	}
}
