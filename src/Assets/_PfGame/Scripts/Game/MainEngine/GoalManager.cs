/*
 * Ends a stage through one sliding goal object found as a scene singleton. Play turns off its
 * collider, can mark the game cleared, and starts a rightward slide in Update. When its world x
 * reaches 640 and the game is cleared, a coroutine waits half a second, plays the clear sound if
 * sound is on, saves the clear flag, shows the clear window and destroys the goal. If the game is
 * not cleared, the goal stops there. init re-enables the collider and resets the countdown text.
 */
using UnityEngine;
using System.Collections;

//ステージゴールのオブジェクト処理（同時にゲームオーバー演出制御）
public class GoalManager : MonoBehaviour {
	/// <summary>
	/// GoalManagerのインスタンスを格納
	/// </summary>
	protected static GoalManager instance;
	
	/// <summary>
	/// このクラスのインスタンスを取得する
	/// </summary>
	public static GoalManager Instance {
		// Same lazy scene lookup as GameMainManager; returns null and logs an error when there is
		// no goal object.
		get {
			if(instance == null) {
				instance = (GoalManager)FindObjectOfType(typeof(GoalManager));
				if(instance == null) {
					PlatformSetUp.DebugLogDispError("GoalManager Instance Error");
				}
			}
			return instance;
		}
	}

	//コンポーネントの登録
	public BoxCollider BC {
		get;
		set;
	}
	public Transform trs {
		get;
		set;
	}

	//ゲームオーバー演出の制御用
	public bool f_EndPlay {
		get;
		set;
	}
	//-----追加
	public bool f_NotClear {
		get;
		set;
	}
	/// <summary>
	/// Makes sure the clear coroutine starts only once for this object.
	/// </summary>
	private bool f_EndCall;

	//ゲームオーバー演出の移動スピード
	private float SpeedRate = 60.0f;
	
	// カウントダウン表示の初期値
	private float GameClearTimeCount = 30.0f;
	// Use this for initialization
	void Awake () {
		
		if(GetComponent("BoxCollider") != null){
			BC = (BoxCollider)GetComponent("BoxCollider");
		}
		trs = transform;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	//--------------------------------------------------------------------------------
	// ゲームオーバー演出の初期化（初期化と演出の再生関数は、分けるのか無しで行うか動作毎に考えること）
	//--------------------------------------------------------------------------------
	public void init(){

		if(BC == null){
			if(GetComponent("BoxCollider") != null){
				BC = (BoxCollider)GetComponent("BoxCollider");
			}
			if(BC == null){
				Debug.LogError("Not BoxCollider");
			}
		}
		
		// The collider is re-enabled so the goal can be hit again in a new run.
		BC.enabled = true;
		//ゲームオーバー演出の制御用のフラグをリセット
		f_EndPlay = false;
		GameMainManager.Instance.SetCountDownText(GameClearTimeCount.ToString("000"));
	}	
	
	//--------------------------------------------------------------------------------
	// ゲームオーバー演出の再生
	//--------------------------------------------------------------------------------
	public void Play(bool f_Clear = false){
		
		//当たり判定をはずす
		BC.enabled = false;
		
		//敵と衝突した場合は、クリアフラグを立てる。
		if(f_Clear){
			// Only a true argument marks the game cleared; CountDown passes false, so a timeout
			// slides the goal without a clear.
			GameMainManager.Instance.f_GameClear = true;
		}
		
		//演出の起動
		f_EndPlay = true;
	}

	// Update is called once per frame
	void Update () {
		Move();
	}

	//--------------------------------------------------------------------------------
	// ゲームオーバー演出の行動
	//--------------------------------------------------------------------------------
	void Move(){
		
		if(!f_EndPlay)
			return;
		
		// Checks the world x position but moves in local space, at 60 units per second.
		if(trs.position.x < 640.0f){
			//ゲームオーバー演出の移動
			Vector3 pos = trs.localPosition;
			pos += Vector3.right * SpeedRate * Time.deltaTime;
			trs.localPosition = pos;
		}
		else if(!f_EndCall && GameMainManager.Instance.f_GameClear){
			//ゲームオーバー演出の終了
			StartCoroutine(GamClearCall());
			// Set right after starting the coroutine so later frames at x 640 do not start it
			// again.
			f_EndCall = true;
		}
	}
	
	//--------------------------------------------------------------------------------
	// ゲームオーバー演出のコールバック
	//--------------------------------------------------------------------------------
	IEnumerator GamClearCall(){
		yield return new WaitForSeconds(0.5f);
		if(SystemEngine.Instance.Sound_On){
			SoundManager.Instance.StopBGM();
			SoundManager.Instance.SEPlay(SE_TAG.GameClear,false);
		}
		//クリアフラグを立ってて、各々ステージクリアページの削除
		GameMainManager.Instance.SaveClearFlag();
		GameMainManager.Instance.GameClearWindowShow();
		Destroy(gameObject);
	}
}
