/*
 * Holds volume and mute settings, plus one audio manager that persists across scenes. SoundVolumes
 * keeps the current values and a saved copy to reset to. When sound is enabled, SoundManager
 * creates a looping music source and loads music clips and effect prefabs from text lists in
 * Resources. Each frame it pushes volume and mute onto the music source and every live effect.
 * Effects are spawned as children, tracked in a list, and dropped from it as they are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SoundVolumes
{
	//コンストラクタ
	public SoundVolumes(){
		BGM_Volume = 1f;
		SE_Volume = 1f;
		Mute = false;
		NowDataDafault();
	}

	//コンストラクタ
	public SoundVolumes( float bgmVol, float seVol, bool muteFlag, bool NowDef = true ){
		// The defaults are first set to 1, 1 and unmuted, and are replaced by the given values
		// only when NowDef is true. With NowDef false, a later ResetToDafaule restores 1, 1 and
		// unmuted.
		SetDafault( 1f, 1f, false );	
		BGM_Volume = bgmVol;
		SE_Volume = seVol;
		Mute = muteFlag;
		if( NowDef ){
			NowDataDafault();
		}
	}

	//プロパティー
	public float BGM_Volume { get; set; }
	public float SE_Volume { get; set; }
	public bool  Mute { get; set; }

	private float Def_BGM_Volume { get; set; }
	private float Def_SE_Volume { get; set; }
	private bool  Def_Mute_Flag { get; set; }

	public void  SetDafault( float bgmVol, float seVol, bool muteFlag ){
		Def_BGM_Volume = bgmVol;
		Def_SE_Volume = seVol;
		Def_Mute_Flag = muteFlag;
	}

	public void NowDataDafault(){
		Def_BGM_Volume = BGM_Volume;
		Def_SE_Volume = SE_Volume;
		Def_Mute_Flag = Mute;
	}

	/// <summary>
	/// Reverts the current settings to whatever SetDafault or NowDataDafault last stored.
	/// </summary>
	public void ResetToDafaule(){
		BGM_Volume = Def_BGM_Volume;
		SE_Volume = Def_SE_Volume;
		Mute = Def_Mute_Flag;
	}
}


public class SoundManager : MonoBehaviour {

	string ResourcesRootSEPath = "Sound/SE/";
	string ResourcesRootBGMPath = "Sound/BGM/";

	string ResourcesSEListPath = "Sound/SE/SEList";
	string ResourcesBGMListPath = "Sound/BGM/BGMList";

	public SoundVolumes volumes = new SoundVolumes();

	//AudioSource管理
	AudioSource BGMsource;
	AudioClip[] BGM;

	//---SEsource管理---
	GameObject[] SEObj;
	List<EffectSound> ESList;

	//-SINGLETON
	protected static SoundManager instance;
	
	//SINGLETON
	public static SoundManager Instance {
		get {
			if(instance == null) {
				// Finds the scene object on first use and caches it. When none exists it returns
				// null, and it logs only when debug output is on.
				instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
				if (instance == null) {
					PlatformSetUp.DebugLogDispError("SoundManager Instance Error");
				}

			}
			
			return instance;
		}
	}

	//初期化
	void Awake() {
	}
	
	void Start () {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("SoundManager");
		
		// More than one tagged object means another manager already exists, so this copy removes
		// itself before creating any sources.
		if(objs.Length > 1) {
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(this);
		
		if( gameObject.GetComponent("AudioListener") == null) {
			gameObject.AddComponent("AudioListener");
		}

		// When sound is off, no source or list is created, and Update returns early so it never
		// touches them.
		if( SystemEngine.Instance.Sound_On )
		{
			BGMsource = gameObject.AddComponent<AudioSource>();
			BGMsource.loop = true;

			//---SE---
			if( ESList == null )
			{
				ESList = new List<EffectSound>();
			}
			else
			{
				ESList.Clear();
			}
			
			//音楽データのロード
			LoadingBGMObject();
			LoadingSEObject();
		}
	}
	

	void Update () {
		if( !SystemEngine.Instance.Sound_On ){
			return;
		}

		VolumeUpdate();
		MuteUpdate();
		// Destroyed effects compare equal to null, and Remove drops only the first match, so at
		// most one stale entry is removed per frame.
		if( ESList != null) ESList.Remove(null);
		
	}

	/// <summary>
	/// Maps a name to its SE_TAG index. Any other name gives -1, which SEPlay treats as nothing to
	/// play.
	/// </summary>
	public int SearchSETag( string SEName )
	{
		int Num = -1;
		switch( SEName )
		{
		case "Button":
			Num = (int)SE_TAG.Button;
			break;
		case "Jump":
			Num = (int)SE_TAG.Jump;
			break;
		case "GameOver":
			Num = (int)SE_TAG.GameOver;
			break;
		case "GameClear":
			Num = (int)SE_TAG.GameClear;
			break;
			
		}

		return Num;
	}

	//Resourcesフォルダから音楽をロードする
	void LoadingBGMObject()
	{
		TextAsset TxtAsset = Resources.Load(ResourcesBGMListPath) as TextAsset;
		string strLoad = TxtAsset.text.ToString();
		TxtAsset = null;

		if( strLoad == null || strLoad == string.Empty ){
			return;
		}

		//１行毎に読み込む
		string line = string.Empty;
		List<string> logAll = new List<string>();

		using( StringReader reader = new StringReader(strLoad) )
		{
			// Each line names one asset under the root folder. A line's index is the index an enum
			// value selects, and blank lines keep their slot as null.
			while(( line = reader.ReadLine()) != null)
			{
				logAll.Add( line );
			}
			reader.Close();
		}

		//状態リストの作成
		BGM = new AudioClip[ logAll.Count ];
	
		for( int i = 0; i < logAll.Count; i++ )
		{
			if( logAll.ToArray()[ i ] != string.Empty )
			{
				BGM[ i ] = Resources.Load( ResourcesRootBGMPath + logAll.ToArray()[ i ]) as AudioClip;
			}
		}
		
		logAll.Clear();
		logAll = null;
			
		Resources.UnloadUnusedAssets();
	}

	void LoadingSEObject()
	{
		TextAsset TxtAsset = Resources.Load(ResourcesSEListPath) as TextAsset;
		string strLoad = TxtAsset.text.ToString();
		TxtAsset = null;
		
		if( strLoad == null || strLoad == string.Empty ){
			return;
		}
		
		//１行毎に読み込む
		string line = string.Empty;
		List<string> logAll = new List<string>();
		
		using( StringReader reader = new StringReader(strLoad) )
		{
			while(( line = reader.ReadLine()) != null)
			{
				logAll.Add( line );
			}
			reader.Close();
		}
		
		//状態リストの作成
		SEObj = new GameObject[ logAll.Count ];
		
		for( int i = 0; i < logAll.Count; i++ )
		{
			if( logAll.ToArray()[ i ] != string.Empty )
			{
				SEObj[ i ] = Resources.Load( ResourcesRootSEPath + logAll.ToArray()[ i ]) as GameObject;
			}
		}
		
		logAll.Clear();
		logAll = null;

		Resources.UnloadUnusedAssets();
	}

	public void MuteUpdate()
	{
		BGMsource.mute = volumes.Mute;
		foreach( EffectSound ES in ESList.ToArray() ){
			if( ES != null )
			{
				ES.Mute( volumes.Mute );
			}
		}
	}

	public void VolumeUpdate()
	{
		BGMsource.volume = volumes.BGM_Volume;
		foreach( EffectSound ES in ESList.ToArray() ){
			if( ES != null )
			{
				ES.AjustVolume( volumes.SE_Volume );
			}
		}
	}

	public void SEPlay( string SEName, bool CheckFlag = false ){
		int playNo = SearchSETag( SEName );
		
		if( playNo == -1 ){
			return;
		}
		
		// With CheckFlag set, playback is skipped when a tracked effect's object name, minus the
		// "(Clone)" suffix Instantiate adds, matches the prefab name. This keeps one effect from
		// overlapping itself.
		if( CheckFlag ){
			bool Check = true;
			string strObjName = SEObj[ playNo ].name;
			foreach( EffectSound ES in ESList.ToArray() ){
				if( ES != null ){
					string CheckStr = ES.name.Replace("(Clone)", string.Empty);
					if( strObjName == CheckStr ){
						Check = false;
					}
				}
			}
			
			if( !Check ){ return; } //再生されているならリターン
		}

		GameObject SEObject;
		SEObject = Instantiate(SEObj[playNo]) as GameObject;
		SEObject.transform.parent = gameObject.transform;
		SEObject.transform.localPosition = Vector3.zero;
		// Only instances with an EffectSound are tracked and given the current volume. Later
		// volume and mute changes reach them through Update.
		EffectSound ef = SEObject.GetComponent("EffectSound") as EffectSound;
		if( ef != null ){
			ESList.Add( ef );
			ef.AjustVolume( volumes.SE_Volume );
		}
	}

	/// <summary>
	/// Works like the string overload, but indexes SEObj directly by the enum value with no -1
	/// check.
	/// </summary>
	public void SEPlay( SE_TAG PlayName, bool CheckFlag = false ){
		if( CheckFlag ){
			bool Check = true;
			string strObjName = SEObj[ (int)PlayName ].name;
			foreach( EffectSound ES in ESList.ToArray() ){
				if( ES != null ){
					string CheckStr = ES.name.Replace("(Clone)", string.Empty);
					if( strObjName == CheckStr ){
						Check = false;
					}
				}
			}
			
			if( !Check ){ return; } //再生されているならリターン
		}
		
		GameObject SEObject;
		SEObject = Instantiate(SEObj[ (int)PlayName ]) as GameObject;
		SEObject.transform.parent = gameObject.transform;
		SEObject.transform.localPosition = Vector3.zero;
		EffectSound ef = SEObject.GetComponent("EffectSound") as EffectSound;
		if( ef != null ){
			ESList.Add( ef );
			ef.AjustVolume( volumes.SE_Volume );
		}
	}

	public void PlayBGM( BGM_TAG bgmName, float StartTime = 0.0f ){
		int bgmNum = (int)bgmName;
		// Out-of-range indices are ignored, and asking for the clip already assigned does nothing,
		// so repeated calls do not restart the music.
		if( bgmNum < 0 || BGM.Length <= bgmNum ){ return; }
		
		if( BGMsource.clip == BGM[ bgmNum ] ){ return;}

		BGMsource.Stop();
		BGMsource.clip = BGM[ bgmNum ];
		// A nonzero StartTime is a delay in seconds, not an offset into the clip. For example, 1.5
		// assigns the clip now and starts it 1.5 seconds later.
		if( StartTime == 0 )
		{
			BGMsource.Play();
		}
		else
		{
			StartCoroutine(BGMPlay( StartTime ));
		}
	}

	IEnumerator BGMPlay( float startTime )
	{
		yield return new WaitForSeconds( startTime );
		BGMsource.Play();
	}

	public void StopBGM( ){
		// Stopping all coroutines cancels a pending delayed start, along with any other coroutine
		// on this component.
		StopAllCoroutines();
		if( BGMsource.isPlaying || BGMsource.clip != null ){
			BGMsource.Stop();
			BGMsource.clip = null;
		}
	}		
}
