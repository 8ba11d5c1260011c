/*
 * Runs the game's scene switching from the one SystemEngine found in the scene, and passes
 * logging, sharing and the official-site link on to PlatformSetUp. A switch first covers the
 * screen with a fade or a grid transition. While the screen is covered, it turns on only the
 * SceneRoot entry whose index is the new scene number and calls GameEngine.Instance.Run, then it
 * uncovers the screen. ProgressStateNumber steps through -1, 0, 1, 2 and back to -1, and a switch
 * asked for while it is not -1 is dropped. Start makes the first switch, to the title, with the
 * grid transition.
 */
using UnityEngine;
using System.Collections;

//シーン遷移・ログ・共有を総括するシステムクラス（起動点）
public class SystemEngine : MonoBehaviour {

	public static SystemEngine Instance {
		get {
			// The scene is searched once and the result cached; when no instance exists the error
			// is only logged and callers get null.
			if(instance == null){
				instance = (SystemEngine)FindObjectOfType (typeof(SystemEngine));
				
				if(instance == null){
					PlatformSetUp.DebugLogDispError("SystemEngine Instance Error");
				}
			}
			
			return instance;
		}
	}
	protected static SystemEngine instance;

	public bool Sound_On = true;
	public bool WebViewer_PluginOn = false;
	public bool isSystemStop { get; set; }
	public bool isStop { get; set; }

	// シーン番号（0:タイトル 1:ゲーム）
	public int GameSceneNum { get; set; }
	public int NextGameSceneNum { get; set; }
	// 遷移状況（-1:待機 0:覆う 1:覆った 2:開く）
	public int ProgressStateNumber { get; set; }

	// シーン毎のルート
	public GameObject[] SceneRoot;
	public tk2dEffectManager FadeEffect;
	public tk2dTransitionEffect TransitionEffect;

	void Awake () {
		ProgressStateNumber = -1;
	}

	void Start () {
		//タイトル起動
		NextGameSceneNum = StageMenuScene.MENU;
		SceneChange(false);
	}

	//シーン変更（true:フェード false:ブロック）
	public void SceneChange(bool f_Fade)
	{
		// Set NextGameSceneNum before calling: it is read only after the screen is covered, and a
		// call made during a switch does nothing at all.
		if(ProgressStateNumber != -1) return;
		ProgressStateNumber = 0;
		StartCoroutine(SceneChangeRun(f_Fade));
	}

	IEnumerator SceneChangeRun(bool f_Fade)
	{
		if(f_Fade){
			FadeEffect.FadeOutShow();
		}
		else{
			TransitionEffect.SetTransitionType(tk2dTransitionEffect.TRANSITION_TYPE.Grid_TOP_BUTTOM_IN);
			TransitionEffect.Play();
		}
		// One frame passes before the effect's flag or GetPlaying is first polled.
		yield return null;
		while(f_Fade ? FadeEffect.GetFadeOutFlag() : TransitionEffect.GetPlaying()) yield return null;

		ProgressStateNumber = 1;
		GameSceneNum = NextGameSceneNum;
		for(int i = 0; i < SceneRoot.Length; i++){
			SceneRoot[i].active = (i == GameSceneNum);
			SceneRoot[i].SetActiveRecursively(i == GameSceneNum);
		}
		GameEngine.Instance.Run();
		yield return null;

		ProgressStateNumber = 2;
		if(f_Fade){
			FadeEffect.FadeInShow();
		}
		else{
			TransitionEffect.SetTransitionType(tk2dTransitionEffect.TRANSITION_TYPE.Grid_TOP_BUTTOM_OUT);
			TransitionEffect.Play();
		}
		yield return null;
		while(f_Fade ? FadeEffect.GetFadeInFlag() : TransitionEffect.GetPlaying()) yield return null;
		ProgressStateNumber = -1;
	}

	public void Log(string msg){
		PlatformSetUp.DebugLogDisp(msg);
	}

	public void Log(string tag, string msg){
		PlatformSetUp.DebugLogDisp(tag + ":" + msg);
	}

	public void LogError(string tag, string msg){
		PlatformSetUp.DebugLogDispError(tag + ":" + msg);
	}

	public void TweetBtn(){
		PlatformSetUp.TweetBtn();
	}

	public void TweetBtn(string strComment){
		PlatformSetUp.TweetBtn(strComment);
	}

	public void LINEBtn(){
		PlatformSetUp.LINEBtn();
	}

	public void LINEBtn(string strComment){
		PlatformSetUp.LINEBtn(strComment);
	}

	//公式サイトを開く（WebViewerプラグインは未使用なのでブラウザで開く）
	public void OpenOfficialSite(bool f_Open){
		if(f_Open){
			Application.OpenURL(PlatformSetUp.GetOBVOVIK_URL());
		}
	}

	public void ForceGarbageCollection(){
		PlatformSetUp.ForceGarbageCollection();
	}
}
