/*
 * Plays a summon sequence under the Player layer, using nAct as the step. In step 0 the object
 * rises from (150, -500) at 140 units per second to y -240 while "Start" plays. Step 1 starts
 * "Roll", and step 2 waits for Roll to finish, then creates the HERO prefab with f_Play set and
 * destroys itself. A game over or clear destroys it on any frame.
 */
using UnityEngine;

//プレイヤーの吸い付き用演出（吸い付ける順番を把握する）
//マンダが向かってくる演出中にヒーロー召喚
public class HeroCreateManager : MonoBehaviour {
	
	private Transform trs;
	
	private Vector3 StartPos = new Vector3(150.0f,-500.0f,5.0f);

	//制御用
	private tk2dSpriteAnimator ani;
	private Vector2 ScaleData;
	private int nAct;

	// Use this for initialization
	void Awake () {
		trs = transform;
		// Requires GameMainManager to have set up its layers already.
		trs.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Player);
		trs.localPosition = StartPos;	// 指定の座標にセット
		ani = (tk2dSpriteAnimator)gameObject.GetComponent("tk2dSpriteAnimator");
		nAct = 0;
	}
	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
		Move();
	}
	//--------------------------------------------------------------------------------
	// 移動処理
	//--------------------------------------------------------------------------------
	void Move(){
		AutoDelete();
		Vector3 pos = trs.localPosition;
		switch(nAct){
			case 0:
				//ジャンプ
				if(!ani.IsPlaying("Start")){
					ani.Play("Start");
				}
				// From y -500 at 140 units per second, reaching -240 takes about 1.86 seconds, and
				// any overshoot is clamped.
				if(pos.y < -240.0f){
					pos.y += 140.0f * Time.deltaTime;
					if(pos.y > -240.0f){
						pos.y = -240.0f;
						nAct = 1;
					}
				}
				trs.localPosition = pos;
				break;

			case 1:
				//ロール（ただの持ち上げなので省略してもいいかも）
				ani.Play("Roll");
				nAct = 2;
				break;

			case 2:
				// Stops the sequence without spawning the hero if the game has already ended.
				if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){
					nAct = 3;	
					return;
				}
				
				if(!ani.IsPlaying("Roll")){
					nAct = 3;
					GameObject obj = Instantiate(Resources.Load("Prefab/Characters/HERO")) as GameObject;
					HeroManager HM = (HeroManager)obj.GetComponent("HeroManager");
					HM.f_Play = true;
					HM = null;
					//自分のクラス破棄
					Destroy(gameObject);
				}
				break;
		}		
	}
	
	//--------------------------------------------------------------------------------
	// 削除判定
	//--------------------------------------------------------------------------------
	void AutoDelete(){
		if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){
			Destroy(gameObject);
		}
	}	
}
