/*
 * Provides a lazily located singleton that starts either the title screen or the main game,
 * according to SystemEngine's current scene number.
 */
using UnityEngine;

public class GameEngine : MonoBehaviour {

	public static GameEngine Instance {
		get {
			// The first access searches the scene and caches the result; if none is found it logs
			// an error and returns null, so the next access searches again.
			if(instance == null){
				instance = (GameEngine)FindObjectOfType (typeof(GameEngine));
				
				if(instance == null){
					PlatformSetUp.DebugLogDispError("GameEngine Instance Error");
				}
			}
			
			return instance;
		}
		
	}
	protected static GameEngine instance;

	void Awake () {
	
	}
	
	public void Run()
	{
		switch(SystemEngine.Instance.GameSceneNum){
		case StageMenuScene.MENU:	//タイトル起動
			TitleManager.Instance.Init();
			break;
			
		case StageMenuScene.GAME:	//ゲーム起動
			GameMainManager.Instance.Init();
			break;
		case 2:
			break;
		}
	}
}
