/*
 * Runs the play screen as a singleton found in the scene. OnSelectStage, OnRetry and OnNextStage
 * set StageNumber, reset Phase to 0 and raise PhaseShiftCall. On the next Update where
 * SystemEngine reports progress state 1, PhaseShiftRun shows only the current phase root, and
 * InitPhase rebuilds the player, map, gauge and counters for that stage. The stage list is read
 * line by line from a text resource into InfoList; StageNumber indexes that list and its count
 * limits stage advance. The public per-frame timer and gauge methods do nothing once the game is
 * stopped, over or cleared, and stage clear flags are kept in PlayerPrefs under STAGE_n keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

//ゲーム画面全体を総括するマネージャクラス
public class GameMainManager : MonoBehaviour
{
	/// <summary>
	/// GameMainManagerのインスタンスを格納
	/// </summary>
	protected static GameMainManager instance;
	
	/// <summary>
	/// このクラスのインスタンスを取得する
	/// </summary>
	public static GameMainManager Instance {
		// Looks up the first GameMainManager in the scene on first access and caches it; if none
		// exists it logs an error and returns null.
		get {
			if(instance == null) {
				instance = (GameMainManager)FindObjectOfType(typeof(GameMainManager));
				if(instance == null) {
					PlatformSetUp.DebugLogDispError("GameMainManager Instance Error");
				}
			}
			return instance;
		}
	}
	/// <summary>
	/// 初期化フラグ.
	/// </summary>
	public bool f_Init {
		get;
		set;
	}
	
	//フェーズ番号
	public int Phase {
		get;
		set;
	}
	
	//ステージ番号
	public int StageNumber {
		get;
		set;
	}
	
	/// <summary>
	/// Phase毎のルートを格納.
	/// </summary>
	public GameObject[] PhaseRoot;
	/// <summary>
	/// Raised by Init, OnSelectStage and OnNextStage and cleared by PhaseShiftRun after InitPhase,
	/// so each request rebuilds the phase once instead of every frame.
	/// </summary>
	private bool PhaseShiftCall;	//フェーズが変わる時のコール制御
	
	//レイヤーグループ
	private Transform[] LayerList;
	//レイヤーナンバー
	public LayerMaskNumberSet LayerNumSet;
	
	/// <summary>
	/// ジャンプボタン.
	/// </summary>
	public tk2dBtnManagerEx JumpButton;
	
	// ゲージの種類
	public Transform trsMeterGauge;		//メーターゲージ
	/// <summary>
	/// Taken from the stage's map data in InitPhase; MeterGaugeUpdate divides the map offset by it,
	/// so it has to be set before the gauge updates.
	/// </summary>
	private float MaxMeter;
	
	
	//カウンター
	public tk2dTextMesh CountDownText;
	public tk2dTextMesh CountUpText;
	
	// GameOverWindow
	public GameObject GameOverWindow;
	// GameClearWindow
	public GameObject GameClearWindow;
	// NextStageFillter
	public GameObject NextStageFillter;
	// ResultClearTimeText
	public tk2dTextMesh ResultClearTimeText;
	
	//ゲーム進行状況系
	public MapManager MM {
		get;
		set;
	}
	public tk2dCC PM {
		get;
		set;
	}
	public bool f_GameStart {
		get;
		set;
	}
	public bool f_GameStop {
		get;
		set;
	}

	public bool f_GameClear {
		get;
		set;
	}	
	public bool f_GameOver {
		get;
		set;
	}

	/// <summary>
	/// 制限時間格納用.
	/// </summary>
	public float GameClearTime {
		get;
		set;
	}
	//経過時間
	public float GameCountTime {
		get;
		set;
	}
	/// <summary>
	/// Makes CountDown start the goal end sequence only once after time runs out; InitPhase resets
	/// it for each stage.
	/// </summary>
	private bool f_GameOverCall;
	
	/// <summary>
	/// SetUpLayer finds the scene objects by these exact names, and the Stage, Player and Enemy
	/// names are also looked up as project layer names.
	/// </summary>
	public string StageLayerName = "StageLayer";
	public string LayoutLayerName = "LayoutLayer";
	public string PlayerLayerName = "PlayerLayer";
	public string EnemyLayerName = "EnemyLayer";
	public string BGLayerName = "BGLayer";


	/// <summary>
	/// Resources paths passed to MapManager.InitMapManager each time a stage is initialized.
	/// </summary>
	public string StageTip_FilePath = "Prefab/Stage/TestStageTip";
	public string SentinelTip_FilePath = "Prefab/Stage/SentinelTip";
	
	//リザルトポップアップのテンプレート読み取り
	private string TwitterTemplate_DataPath = "Socal/Twitter_GameClear";
	/// <summary>
	/// Each template's text is used as a string.Format pattern, where {0} is the stage label and
	/// {1} is the three-digit clear time.
	/// </summary>
	private string LINETemplate_DataPath = "Socal/LINE_GameClear";



	// フェーズ内の定義
	// レイヤーのタグ
	public enum GameLayerTag {
		/// <summary>
		/// The enum order is the LayerList index, and SetUpLayer sizes LayerList from the number of
		/// values, so adding a tag adds a slot.
		/// </summary>
		Stage,
		Layout,
		Player,
		Enemy,
		BG
	}

	// チップのサイズを固定にする。
	private int TipSize = 32;

	// スペシャルステージの定義
	private int SP_STAGE = 3;

	//リストのファイルパス
	private string InfoListPath = "Stage/InfoList";

	/// <summary>
	/// The last three-digit strings shown, so text meshes are committed only when the visible
	/// number changes; f_ColorChange keeps the red switch to once per stage.
	/// </summary>
	private string strTime;
	private string strTimeUp;
	private bool f_ColorChange;

	// デバック用
	public bool DebugCompOpen;		// コンプ用
	public bool DebugSaveDelete;	// 保存削除
	//--------------------------------------------------------------------------------
	//標準系
	//--------------------------------------------------------------------------------
	void Awake(){
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	public void Init ()
	{
		// Runs only once until OnRetry or OnNextStage clears f_Init.
		if(!f_Init){
			// インフォリストの取得
			f_InfoListLoad = false;	// 未ロード
			// f_InfoListLoad is cleared first so InfoListLoad re-reads the resource instead of
			// keeping the old list.
			InfoListLoad();	// GameMainManagerでのロード
			
			//------------------------
			// 初期化
			Phase = 0;
			PhaseShiftCall = true;
			// 初期化完了フラグを立てる
			f_Init = true;
		}
	}

	//--------------------------------------------------------------------------------
	// UPDATE
	//--------------------------------------------------------------------------------
	// Update is called once per frame
	void Update ()
	{
		// Checked every frame, but nothing is rebuilt until SystemEngine's progress state is 1 and
		// a shift has been requested.
		PhaseShiftRun();
	}
	//--------------------------------------------------------------------------------
	// FUNCTION
	//--------------------------------------------------------------------------------
	//プレイステートの外部起点場所切り替え
	public void OnSelectStage(int SelectStageNum){
		// ゲームスタートのフラグをリセット
		f_GameStart = false;
		
		Phase = 0;	// ゲーム中の演出を行う場合は指定フェーズにしてもいいかも
		// InitPhase uses StageNumber as an index into InfoList, so it must be between 0 and
		// InfoList.Count-1.
		StageNumber = SelectStageNum;
		PhaseShiftCall = true;
		SystemEngine.Instance.SceneChange(true);

	}

	/// <summary>
	/// フェーズシフトの実行.
	/// </summary>
	void PhaseShiftRun(){
		//フェーズが変わった時の処理（外部起点の場合は変更する必要がある）
		if(SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop){
			// Mirrors SystemEngine's two stop states every frame, overwriting whatever value was
			// set elsewhere.
			f_GameStop = true;
		}
		else{
			f_GameStop = false;
		}
		// 遷移開始
		if(SystemEngine.Instance.ProgressStateNumber == 1){
			if(PhaseShiftCall){
				//オブジェクトのリセット
				//全てのオブジェクトを非表示にしてありすの現在のフェーズを表示する
				for(int i = 0; i < PhaseRoot.Length; i++){
					// Every root is deactivated before the current one is activated, so one phase
					// root is visible; Phase must be a valid index into PhaseRoot.
					PhaseRoot[i].active = false;
					PhaseRoot[i].SetActiveRecursively(false);
				}
				PhaseRoot[Phase].active = true;
				PhaseRoot[Phase].SetActiveRecursively(true);
				//フェーズよって初期化
				InitPhase();
				// Without this reset the same phase would be rebuilt on every frame while the
				// progress state stays at 1.
				PhaseShiftCall = false;	//無限ループ対策
	
			}
		}
	}

	public List<string> InfoList {
		get;
		set;
	}

	// フェーズ0（ゲーム開始直前）となった場合の初期化
	void InitPhase(){
		// Only phase 0 has setup; any other phase number just switches the visible root.
		if(Phase == 0){
			//selectSceneを非表示にする
			if( TitleManager.Instance.SelectSceneObj.active ){
				TitleManager.Instance.SelectSceneHide();
			}

			// フラグのリセット
			f_GameStart = false;
			f_GameStop = false;
			f_GameClear = false;
			f_GameOver = false;
			// ゲームオーバーのコールのリセット
			f_GameOverCall = false;
			
			//レイヤー情報セットアップ
			SetUpLayer();
			

			// The player is created from the prefab once and reused for later stages, where it is
			// only re-initialized and moved back to (-220, -100).
			if(PM == null){
				GameObject obj = Instantiate(Resources.Load("Prefab/Characters/Player")) as GameObject;
				JumpButton.CallObject = obj;
				PM = obj.GetComponent("tk2dCC") as tk2dCC;
				PM.Init();						
				PM.JumpBtnObj = JumpButton;
				
				// 生成したオブジェクトに名前を指定して、レイヤーの設定
				obj.name = "Player";
				// Depends on SetUpLayer having found the Player layer object; otherwise this slot
				// is null.
				obj.layer = LayerList[(int)GameLayerTag.Player].gameObject.layer;
				//生成したオブジェクトの親に、指定の親レイヤーを指定
				obj.transform.parent = LayerList[(int)GameLayerTag.Player];
				obj.transform.localPosition = new Vector3(-220.0f, -100.0f, 0.0f);
				
				//オブジェクト変数解放
				obj = null;			
			}
			else{
				PM.Init();
				PM.trs.localPosition = new Vector3(-220.0f, -100.0f, 0.0f);
			}
			// 怪獣の強制破棄
			GameObject Kaiju = GameObject.Find("Kaiju");
			// Any object named Kaiju left from the previous run is destroyed so the new stage
			// starts without it.
			if(Kaiju != null){
				Destroy(Kaiju);
				Kaiju = null;
			}
			//----ここまでがゲーム本編の初期化
			//マップマネージャの初期化
			if(MM == null){
				// The MapManager component on the Stage layer object is looked up once and then
				// cached.
				MM = (MapManager)LayerList[(int)GameLayerTag.Stage].gameObject.GetComponent("MapManager");
			}
			// The InfoList line for the stage is the map data string, and tiles are fixed at 32 by
			// 32. OnBackTilte sets StageNumber to -1, so a stage has to be selected again before
			// the next phase shift reaches this line.
			MM.InitMapManager(InfoList[StageNumber], StageTip_FilePath, SentinelTip_FilePath, string.Empty, new Size(TipSize,TipSize));

			
			// The gauge x scale is reset to 0 so it starts empty for each stage.
			if(trsMeterGauge != null){
				Vector3 pos = trsMeterGauge.localScale;
				pos.x = 0.0f;
				trsMeterGauge.localScale = pos;
			}
			// メーター速度の決定
			MaxMeter = MM.MapData.MaxMeter;
			
			//--------------------------------------------------------------------------------
			InitCountDownColor();

			//カウンターの初期化（カウントアップ）
			GameCountTime = 0.0f;
			// The "000" format pads and rounds, so 0 shows as "000" and 7.6 shows as "008".
			SetCountUpText(GameCountTime.ToString("000"));

			//背景の初期化を遅らせて呼ぶ
			StartCoroutine(InitGameWindow());


		}
	}
	
	//---WindowObject系統の初期化
	IEnumerator InitGameWindow(){
		//演出系が重なるので遅らせて実行する
		yield return new WaitForSeconds(0.2f);
		//背景のセットアップ
		MM.InitStageBG();
		
		//GameOverWindowの非表示
		if(GameOverWindow != null){
			// Hidden after the 0.2 second delay, together with the background setup, rather than
			// when InitPhase runs.
			GameOverWindow.active = false;
			GameOverWindow.SetActiveRecursively(false);
		}
		//GameClearWindow
		if(GameClearWindow != null){
			GameClearWindow.active = false;
			GameClearWindow.SetActiveRecursively(false);
		}
	}
	// GameOverWindowShow
	public void GameOverWindowShow(){
		// Shows the game over window; does nothing if no window is assigned.
		if(GameOverWindow != null){
			GameOverWindow.active = true;
			GameOverWindow.SetActiveRecursively(true);
		}
	}
	// GameClearWindowShow
	public void GameClearWindowShow(){
		if(GameClearWindow != null){
			GameClearWindow.active = true;
			GameClearWindow.SetActiveRecursively(true);
			
			//クリア時間のテキスト設定
			SetResultClearTime();
			
			//現在の鯖が指定の最終数以下の場合は、NextStageを表示する
			//最終ステージ内の場合は、フィルターをつける
			if(StageNumber < InfoList.Count-1){
				// For example, with 4 lines in InfoList, stages 0 to 2 hide the filter and stage 3
				// shows it over the next-stage button.
				NextStageFillter.active = false;
				NextStageFillter.SetActiveRecursively(false);
			}
			else{
				NextStageFillter.active = true;
				NextStageFillter.SetActiveRecursively(true);
			}
			
		}
	}
	
	

	//--------------------------------------------------------------------------------
	//インフォリストの読み取り
	//--------------------------------------------------------------------------------
	public bool f_InfoListLoad {
		get;
		set;
	}
	public void InfoListLoad(){
		// Reads the file only when no list is loaded yet; callers clear f_InfoListLoad to force a
		// reload.
		if(!f_InfoListLoad){
			SystemEngine.Instance.Log("InfoListLoad Boot");
			//ステージ情報Fileの読み込み
			if(InfoList == null){
				InfoList = new List<string>();
			}
			else{
				InfoList.Clear();
			}
		    // Resources.Load returns null when the resource is missing, and the next line then
		    // throws.
		    TextAsset textAsset = Resources.Load(InfoListPath) as TextAsset;
		    string txt = textAsset.text.ToString();
		    textAsset = null;
		    
		    //改行読み取り
		    string lineString = null;
		    using (StringReader reader = new StringReader(txt)) {

		        // Each line becomes one entry, including empty lines; a final line break does not
		        // add an extra empty entry.
		        while ((lineString = reader.ReadLine()) != null) {
		        	InfoList.Add(lineString);
		        }
		        reader.Close();
		    }
		    txt = null;
		
		    f_InfoListLoad = true;
		}
	}
	//--------------------------------------------------------------------------------
	//インフォリストの破棄
	//--------------------------------------------------------------------------------
	void OnApplicationQuit(){
		// Releases the stage list when the application quits.
		if(InfoList != null){
			InfoList.Clear();
			InfoList = null;
		}
	}
	//--------------------------------------------------------------------------------
	//レイヤーのセットアップ
	//--------------------------------------------------------------------------------
	void SetUpLayer(){
		//レイヤーがからの場合セットする
		if(LayerList == null || LayerList.Length <= 0){
			//ゲーム用のレイヤーグループの定義
			LayerList = new Transform[System.Enum.GetValues(typeof(GameMainManager.GameLayerTag)).Length];
			//ゲーム用のレイヤーナンバーの定義
			LayerNumSet = new LayerMaskNumberSet();
			// NameToLayer returns -1 for a layer name that is not defined in the project.
			LayerNumSet.Stage = LayerMask.NameToLayer(StageLayerName);
			LayerNumSet.Player = LayerMask.NameToLayer(PlayerLayerName);
			LayerNumSet.Enemy = LayerMask.NameToLayer(EnemyLayerName);
			
			//各々のゲームオブジェクトを検索
			GameObject obj = null;
			// Each object that is not found logs an error and leaves its slot null, so
			// GetLayerTrans later returns null for that tag.
			obj = GameObject.Find(StageLayerName);
			if(obj != null){
				LayerList[(int)GameLayerTag.Stage] = obj.transform;
				obj = null;
			}
			else{
				SystemEngine.Instance.LogError("SetUpLayer", "Stage");
			}
			obj = GameObject.Find(LayoutLayerName);
			if(obj != null){
				LayerList[(int)GameLayerTag.Layout] = obj.transform;
				obj = null;
			}
			else{
				SystemEngine.Instance.LogError("SetUpLayer", "Layout");
			}
			obj = GameObject.Find(PlayerLayerName);
			if(obj != null){
				LayerList[(int)GameLayerTag.Player] = obj.transform;
				obj = null;
			}
			else{
				SystemEngine.Instance.LogError("SetUpLayer", "Player");
			}
			obj = GameObject.Find(EnemyLayerName);
			if(obj != null){
				LayerList[(int)GameLayerTag.Enemy] = obj.transform;
				obj = null;
			}
			else{
				SystemEngine.Instance.LogError("SetUpLayer", "Enemy");
			}
			obj = GameObject.Find(BGLayerName);
			if(obj != null){
				LayerList[(int)GameLayerTag.BG] = obj.transform;
				obj = null;
			}
			else{
				SystemEngine.Instance.LogError("SetUpLayer", "BG");
			}
		}
	}

	//レイヤーの取得
	public Transform GetLayerTrans(GameLayerTag LayerTag){
		// Only valid after SetUpLayer has run inside InitPhase; before that LayerList is null.
		return LayerList[(int)LayerTag];
	}

	// ステージ数の取得
	public int GetSPStageNum(){
		// A fixed value of 3 that this class does not change.
		return SP_STAGE;	// スペシャルステージの数を返す
	}

	public void MeterGaugeUpdate(){
		// はみ出し禁止
		if(trsMeterGauge == null || !trsMeterGauge.gameObject.active){
			return;
		}

		// Uses the absolute x offset of the map. For example, x = -600 with MaxMeter 1200 gives a
		// scale of 0.5, and anything beyond 1200 is held at 1.
		float Rate = Mathf.Abs(MM.transform.localPosition.x)/MaxMeter;
		if(Rate > 1.0f){
			Rate = 1.0f;
		}

		Vector3 pos =  trsMeterGauge.localScale;
		pos.x = Rate;	
		trsMeterGauge.localScale = pos;
	}
	
	//--------------------------------------------------------------------------------
	//カウントダウン色セット
	//--------------------------------------------------------------------------------
	public void InitCountDownColor(){
		// Sets the text back to white and clears f_ColorChange so the red switch can happen again
		// in the next stage.
		if(CountDownText != null){
			CountDownText.color = Color.white;
			CountDownText.Commit();
			f_ColorChange = false;
		}
		
	}
	
	//--------------------------------------------------------------------------------
	//カウントダウン
	//--------------------------------------------------------------------------------
	public void CountDown(){
		
		// はみ出し禁止
		if(!f_GameStart || f_GameStop || f_GameOver || f_GameClear){
			// The timer stands still before the start, while paused, and after the game is over or
			// cleared.
			return;
		}

		// Counts down by frame time, so GameClearTime has to be set to the time limit before the
		// game starts.
		GameClearTime -= 1.0f * Time.deltaTime;
		//時間経過でゲームオーバー演出
		if(GameClearTime <= 0.0f){
			// Clamped to 0 so the display never shows a negative time. Play(false) starts the
			// goal's end slide without setting the clear flag.
			GameClearTime = 0.0f;
			if(!f_GameOverCall){
				
				//bigfootにCallBackを呼ぶ方法がわからなかったので、
				// GoalManagerのコールとフラグの処理を代用する
				GoalManager.Instance.Play(false);
				
				f_GameOverCall = true;
			}
		}
		
		//----ENDING CountSE系-----
		// 色の変更
		if(!f_ColorChange && GameClearTime <= 30.0f){
			// Once 30 seconds or less remain, the text turns red, and only once.
			CountDownText.color = Color.red;
			CountDownText.Commit();
			f_ColorChange = true;
		}
		
		// 変更箇所のみ
		if(strTime != GameClearTime.ToString ("000")){
			// For example, 29.4 and 29.2 both format as "029", so only the first of those frames
			// commits the text.
			strTime = GameClearTime.ToString ("000");
			//カウンター
			SetCountDownText(strTime);	
		}
	}
	//カウントダウンのテキスト更新用
	public void SetCountDownText(string text)
	{
		CountDownText.text = text;
		CountDownText.Commit();
	}

	public void SetCountUpText(string text)
	{
		CountUpText.text = text;
		CountUpText.Commit();
	}
	//--------------------------------------------------------------------------------
	//カウントアップ
	//--------------------------------------------------------------------------------
	public void CountUp(){
		
		// はみ出し禁止
		if(!f_GameStart || f_GameStop || f_GameOver || f_GameClear){
			return;
		}
		
		// Counts up by frame time and is held at 999 so it always fits three digits.
		GameCountTime += 1.0f * Time.deltaTime;
		if(GameCountTime > 999.0f){
			GameCountTime = 999.0f;
		}

		//----ENDING CountSE系-----
		// 変更箇所のみ
		if(strTimeUp != GameCountTime.ToString ("000")){
			strTimeUp = GameCountTime.ToString ("000");
			//カウンター
			SetCountUpText(strTimeUp);	
		}
	}
	// リザルトのクリアタイムの文字列セット
	public void SetResultClearTime(){
		if(ResultClearTimeText != null){
			// The result shows the elapsed count-up time, not the remaining time.
			ResultClearTimeText.text = GameCountTime.ToString ("000");
			ResultClearTimeText.Commit();
		}	
	}





	//--------------------------------------------------------------------------------
	//アドボタン
	//--------------------------------------------------------------------------------
	public void OnTwitterBtn() {
		//ポップアップ中は動かないようにする
		if(SystemEngine.Instance.ProgressStateNumber != -1)return;
		
		//SoundFunc	SEE
		if(SystemEngine.Instance.Sound_On == true)SoundManager.Instance.SEPlay(SE_TAG.Button,false);
		
		//テンプレートを読み込んで、取得
		TextAsset textAsset = Resources.Load(TwitterTemplate_DataPath) as TextAsset;
		// The template is loaded again on each press.
		string txt = textAsset.text.ToString();
		textAsset = null;
		//ツイート文章の作成

		string[] st = new string[2];
		// For example, StageNumber 0 gives the label "1", and StageNumber 3 gives StageNumber+1 =
		// 4, so the label becomes "FINAL".
		if(StageNumber+1 != 4){
			st[0] = (StageNumber+1).ToString();
		}
		else{
			st[0] = "FINAL";
		}
		st[1] = GameCountTime.ToString("000");

		//置換えを行う
		string str = string.Format(txt, st);
		
		SystemEngine.Instance.TweetBtn(str);
	}
	
	//--------------------------------------------------------------------------------
	//LINEボタン
	//--------------------------------------------------------------------------------
	public void OnLINEBtn() {
		//ポップアップ中は動かないようにする
		if(SystemEngine.Instance.ProgressStateNumber != -1)return;
		
		//SoundFunc	SEE
		if(SystemEngine.Instance.Sound_On == true)SoundManager.Instance.SEPlay(SE_TAG.Button,false);
		
		//テンプレートを読み込んで、取得
		TextAsset textAsset = Resources.Load(LINETemplate_DataPath) as TextAsset;
		// Uses the same stage-label and time rules as the other share button, but with its own
		// template.
		string txt = textAsset.text.ToString();
		textAsset = null;
		//ツイート文章の作成

		string[] st = new string[2];
		if(StageNumber+1 != 4){
			st[0] = (StageNumber+1).ToString();
		}
		else{
			st[0] = "FINAL";
		}
		st[1] = GameCountTime.ToString("000");

		//置換えを行う
		string str = string.Format(txt, st);
		
		SystemEngine.Instance.LINEBtn(str);		
	}
	
	//--------------------------------------------------------------------------------
	//リトライボタン
	//--------------------------------------------------------------------------------
	public void OnRetry(){
		//ポップアップ中は動かないようにする
		if(SystemEngine.Instance.ProgressStateNumber != -1)return;
		//SoundFunc	SEE
		if(SystemEngine.Instance.Sound_On == true){
			// Restarts the BGM at 0 before playing the button sound.
			SoundManager.Instance.PlayBGM(BGM_TAG.BGM,0.0f);
			SoundManager.Instance.SEPlay(SE_TAG.Button,false);
		}

		f_GameStart = false;
		// Clearing f_Init lets Init run again.
		Instance.f_Init = false;	// GameMainManagerの初期化を可能にする
		
    	//ゲーム本編にシーン変更
    	SystemEngine.Instance.NextGameSceneNum = StageMenuScene.GAME;  //次のゲームシーンのナンバーをセット
    	
    	// The scene change with false comes first. OnSelectStage then requests the phase rebuild
    	// for the same StageNumber and calls SceneChange(true) itself.
    	SystemEngine.Instance.SceneChange(false);	// ここの最初にStageNumberを初期化した後
    	Instance.OnSelectStage(StageNumber);		// ステージ番号によって同ステージの初期化を呼ぶ
	}

	//--------------------------------------------------------------------------------
	//次のステージへボタン
	//--------------------------------------------------------------------------------
	public void OnNextStage(){
		//ポップアップ中は動かないようにする
		if(SystemEngine.Instance.ProgressStateNumber != -1)return;
		//SoundFunc	SEE
		if(SystemEngine.Instance.Sound_On){
			SoundManager.Instance.PlayBGM(BGM_TAG.BGM,0.0f);
			SoundManager.Instance.SEPlay(SE_TAG.Button,false);
		}
		// These steps run even on the last stage, where nothing else follows.
		f_GameStart = false;
		Instance.f_Init = false;
		
		//ゲーム本編にシーン変更
		SystemEngine.Instance.NextGameSceneNum = StageMenuScene.GAME;  //次のゲームシーンのナンバーをセット
		
		
		//現在の鯖が指定の最終数以下の場合は、NextStageを表示する
		if(StageNumber < InfoList.Count-1){
			Phase = 0;
			// Advances only when another stage exists; on the last index no scene change starts.
			StageNumber++;
			PhaseShiftCall = true;
			
			// OnSelectStage sets Phase, StageNumber and PhaseShiftCall again and calls
			// SceneChange(true) a second time.
			SystemEngine.Instance.SceneChange(true);	// ここの最初にStageNumberを初期化した後
			Instance.OnSelectStage(StageNumber);	// ステージ番号によって同ステージの初期化を呼ぶ
			
			
		}

	}
	
	
	
	
	//--------------------------------------------------------------------------------
	//バックタイトルへボタン
	//--------------------------------------------------------------------------------
	public void OnBackTilte(){
		//ポップアップ中は動かないようにする
		if(SystemEngine.Instance.ProgressStateNumber != -1)return;
		//SoundFunc	SEE
		if(SystemEngine.Instance.Sound_On){
			SoundManager.Instance.PlayBGM(BGM_TAG.BGM,0.0f);
			SoundManager.Instance.SEPlay(SE_TAG.Button,false);
		}
		// -1 marks that no stage is selected. TitleManager's f_Init is cleared so the title screen
		// initializes again.
		StageNumber = -1;
		TitleManager.Instance.f_Init = false;
		//タイトルにシーン変更
    	SystemEngine.Instance.NextGameSceneNum = StageMenuScene.MENU;  //次のゲームシーンのナンバーをセット
    	SystemEngine.Instance.SceneChange(false);
	}


	//--------------------------------------------------------------------------------
	//ステージデータの永続保存処理（PlayerPrefsなどにセーブする場合に必要）
	//--------------------------------------------------------------------------------
	// ゲームデータの参照
	public List<string> StageDataHashName {
		// One PlayerPrefs key per InfoList line, in the form "STAGE_1" to "STAGE_n".
		get;
		set;
	}
	/// <summary>
	/// Runs in parallel with StageDataHashName and holds whether each stage is cleared.
	/// </summary>
	public List<bool> StageClearFlagList {
		get;
		set;
	}

	// ステージが1以外ならフィルターフラグを立てる
	public bool f_StageSelectFillter {
		// Stays true until any stage is found cleared, or until DebugCompOpen opens all stages.
		get;
		set;
	}
	/// <summary>
	/// 初期化を呼び出す前に呼んでおいたほうが良い
	/// ステージ数を決め、クリアフラグを巡回させ、初期化を行う
	/// ゲーム開始前に呼ぶ
	/// </summary>
	public void InitStageData(){
		// デバックフラグのみの処理
		SystemEngine.Instance.Log("InitStageData Boot");
		// The debug wipe runs before any saved data is read.
		DebugSaveDeleteUpdate();
		

		//初期化のフラグを立てる
		f_StageSelectFillter = true;
		
		//InfoListの初期化
		f_InfoListLoad = false;
		InfoListLoad();
		//情報が取得できなかった場合エラー
		if(InfoList.Count <= 0){
			// An empty list ends the method early and leaves the earlier key and flag lists
			// unchanged.
			SystemEngine.Instance.Log("InfoList.Count Error");
			return;
		}
		//------
		//ステージマックス数を決める
		//配列の初期化
		if(StageDataHashName == null){
			StageDataHashName = new List<string>();
		}
		else{
			StageDataHashName.Clear();
		}
		
		//機能に必要な配列のセットをしておく
		if(StageClearFlagList == null){
			StageClearFlagList = new List<bool>();
		}
		else{
			StageClearFlagList.Clear();
		}
	
		//配列数を、ステージ数に合わせる
		for(int i = 0; i < InfoList.Count; i++){
			// For example, 3 lines give STAGE_1, STAGE_2 and STAGE_3; index i uses key i+1.
			StageDataHashName.Add("STAGE_"+(1+i));
		}
		
		//ステージ数分回し、セットされているかの確認を行う
		for(int i = 0; i < InfoList.Count; i++){
			//PlayerPrefsにあらかじめ、ハッシュ名が設定されているか
			if(!PlayerPrefs.HasKey(StageDataHashName[i])){

				//デバックフラグが立っている場合は1データをセットし、ステージを解放する
				if(DebugCompOpen){
					// デフォルト1ステージ目を開けておく
					PlayerPrefs.SetInt(StageDataHashName[i], 1);
					// A missing key is written as 1 and counted as cleared when DebugCompOpen is
					// on, and as 0 otherwise, so both lists stay as long as InfoList.
					f_StageSelectFillter = false;
				}
				else{
					// デフォルト0をセットしておく
					PlayerPrefs.SetInt(StageDataHashName[i], 0);
				}
				// 初期のフラグを立てておく
				StageClearFlagList.Add(DebugCompOpen);
				// PlayerPrefsにあらかじめハッシュ名がセットされていたら
			}//設定されているので徹底したい数分のステージ数の取得を行う
			else{
				// それぞれのクリアしたデータを取得し、リストに追加する
				int ClearFlag = PlayerPrefs.GetInt(StageDataHashName[i]);
				// Only a stored value of exactly 1 counts as cleared; any other integer counts as
				// not cleared.
				if(ClearFlag == 1)
					StageClearFlagList.Add(true);
				else
					StageClearFlagList.Add(false);
			}
		}// ここまでがひとまとめの処理
		
		//PlayerPrefsのセーブ
		PlayerPrefs.Save();
		
		// クリアフラグリストの内容を見て、どこまでクリアしているか確認し、ステージを解放する
		for ( int i = 0; i < StageClearFlagList.Count; i++ ){
			// The filter is dropped if any stage is cleared, not only the first one.
			if(StageClearFlagList[i]){
				// クリアフラグが立っていた場合は、フィルターを解除
				f_StageSelectFillter = false;
			}	
		}// ここが解除処理
		
	
	}
	
	//--------------------------------------------------------------------------------
	//クリアフラグを立てて、PlayerPrefsに保存処理
	//--------------------------------------------------------------------------------
	public void SaveClearFlag(){
		// 配列内に現在のステージが存在していたら
		if(StageClearFlagList.Count > StageNumber){
			// Stages beyond the list length are ignored. The stored value is written only when its
			// key exists, and InitStageData creates a key for every listed stage.
			StageClearFlagList[StageNumber] = true;
			// PlayerPrefsに格納されているかチェックする
			if(PlayerPrefs.HasKey(StageDataHashName[StageNumber])){
				// 保存
				PlayerPrefs.SetInt(StageDataHashName[StageNumber], 1);
			}	
			// Save flushes PlayerPrefs to storage straight away.
			PlayerPrefs.Save();
		}
	}
	
	//--------------------------------------------------------------------------------
	//PlayerPrefs削除
	//--------------------------------------------------------------------------------
	public void DebugSaveDeleteUpdate(){
		if(DebugSaveDelete){
			// Deletes every PlayerPrefs key, then clears the flag so the wipe happens once each
			// time the flag is turned on.
			PlayerPrefs.DeleteAll();
			DebugSaveDelete = false;
		}
	}
}
