/*
 * Controls the hero created by the summon sequence. It is placed at (145, -112) under the Player
 * layer with its beam x scale at 0. Once f_Play is set it waits one second, plays "Attack" and
 * grows the beam to full width over about a second. When it touches an object carrying
 * KaijuManager, it hands the beam to that object, destroys the beam and sets f_End. The hero then
 * plays "Start" and rises until y passes 400, when it is destroyed. A game over or clear destroys
 * it on any frame.
 */
using UnityEngine;



//最初に登場するヒーロー動作の制御用
public class HeroManager : MonoBehaviour {

	public Transform BeamTrs;
	
	private tk2dSprite sprite;
	private tk2dSpriteAnimator ani;
	private Transform trs;
	
	private Vector3 StartPos = new Vector3(145.0f,-112.0f,0.0f);
	
	private float TimeCount = 1.0f;
	private float Counter;
	
	public bool f_Play {
		get;
		set;
	}
	public bool f_Init {
		get;
		set;
	}
	public bool f_End {
		get;
		set;
	}
	// Use this for initialization
	void Awake () {
		name = "HERO";
		trs = transform;
		trs.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Player);
		trs.localPosition = Vector3.zero;
		trs.localPosition = StartPos;
		ani = (tk2dSpriteAnimator)gameObject.GetComponent("tk2dSpriteAnimator");
		
		// BeamTrs must be assigned; an x scale of 0 hides the beam until BeamMove grows it.
		Vector3 pos = BeamTrs.localScale;
		
		pos.x = 0.0f;
		BeamTrs.localScale = pos;
		f_Init = false;
		f_Play = false;
		f_End = false;
		
		Counter = 0.0f;
	}
	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
		AutoDelete();
		BootCheck();			//起動
		BeamMove();
		HeroEndEffect();
	}
	//--------------------------------------------------------------------------------
	// 起動
	//--------------------------------------------------------------------------------
	void BootCheck(){
		// Waits until the spawner sets f_Play, and runs only once because f_Init is then set.
		if(!f_Play || f_Init){
			return;
		}
		if(Counter < TimeCount){
			Counter += Time.deltaTime;
		}
		else{
			Counter = 0.0f;
			f_Init = true;
			ani.Play("Attack");
		}		
	}
	
	//--------------------------------------------------------------------------------
	// ビーム動き
	//--------------------------------------------------------------------------------
	void BeamMove(){
		if(!f_Init || f_End){
			return;
		}
		Vector3 pos = BeamTrs.localScale;
		// Grows at 1 per second and is clamped to exactly 1.
		if(pos.x < 1.0f){
			pos.x += 1.0f * Time.deltaTime;
			if(pos.x > 1.0f){
				pos.x = 1.0f;
			}
			BeamTrs.localScale = pos;
		}
	}

	//--------------------------------------------------------------------------------
	// ビームの移動処理
	//--------------------------------------------------------------------------------
	void BeamEndEffect(){
		
		// はみ出し禁止
		if(!f_End || BeamTrs == null){
			return;
		}
		
		// Slides the beam left at 120 units per second and destroys it once its local x goes below
		// -400.
		Vector3 pos = BeamTrs.localPosition;
		pos.x += -120.0f * Time.deltaTime;
		BeamTrs.localPosition = pos;
		
		if(pos.x < -400){
			Destroy(BeamTrs.gameObject);
			BeamTrs = null;
		}		
	}
	
	//--------------------------------------------------------------------------------
	// ヒーローの移動処理
	//--------------------------------------------------------------------------------
	void HeroEndEffect(){
		
		// はみ出し禁止
		if(!f_End)return;
		
		// Restarts "Start" whenever it is not playing, while the hero rises at 140 units per
		// second.
		if(!ani.IsPlaying("Start")){
			ani.Play("Start");
		}		
		Vector3 pos = trs.localPosition;
		pos.y += 140.0f * Time.deltaTime;
		trs.localPosition = pos;
		
		if(pos.y > 400.0f){
			Destroy(gameObject);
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
	
	//--------------------------------------------------------------------------------
	// 衝突判定
	//--------------------------------------------------------------------------------
	void OnCollisionEnter(Collision col){
		// Kaiju
		if( col.gameObject.GetComponent("KaijuManager") != null && BeamTrs != null ){
			// The BeamTrs null check in the condition makes only the first hit count.
			KaijuManager KM = (KaijuManager)col.gameObject.GetComponent("KaijuManager");
			KM.BeamHitEffect(BeamTrs);
			KM = null;
			
			// 親子関係を崩す
			BeamTrs.parent = null;
			Destroy(BeamTrs.gameObject);
			
			f_End = true;
		}	
	}
}
