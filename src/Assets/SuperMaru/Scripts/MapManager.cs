/*
 * Builds and scrolls a side-scrolling stage from CSV text resources. InitMapManager resets the
 * manager and calls CreateMapData, which reads a header file: its first line is the time limit,
 * and each later line names a part CSV. LoadingMapTipData turns each part into integer rows, and
 * the parts are merged side by side into one grid ringed by 9999 cells. SetMapTip then walks that
 * grid, creating ground and sentinel tiles or spawning prefabs for the special IDs, and records
 * every object it creates so the next call can destroy them. Each frame Update moves the whole map
 * left until MaxMeter is reached, and on the special stage it spawns a Kaiju once.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class MapManager : MonoBehaviour {
	//タイルの種類検査タグ
	public enum ExceptionTipTag
	{
		/// <summary>
		/// Only these five kinds can be turned into an ID through GetExceptionTip; the other
		/// special IDs have no tag.
		/// </summary>
		BUS,//バス
		ZOMBI,//ゾンビ
		BIRD,//バード
		HOUSE,//ハウス
		BUSSTOP,//バス停
	}

	//タイル種別定義
	int BusID = 9998;//バス
	private string BusObjPath = "Prefab/Characters/Bus";
	int ZombiID = 9997;//ゾンビ
	private string ZombiObjPath = "Prefab/Characters/Zombi";
	int Bird_ID = 9996;//バード
	private string BirdObjPath = "Prefab/Characters/Bird";
	int House_ID = 9995;//家
	private string HouseObjPath = "Prefab/Characters/House";
	int BusStop_ID = 9994;//バス停
	private string BusStopObjPath = "Prefab/Characters/BusStop";
	int MailBox_ID = 9993;//ポスト
	private string MailBoxObjPath = "Prefab/Characters/MailBox";
	/// <summary>
	/// These variant IDs reuse the zombie and bird prefabs; in SetMapTip they differ from the base
	/// kinds mainly in the MoveType set after spawning.
	/// </summary>
	int ZombiID_B = 9992;
	int Bird_ID_B = 9991;
	int ZombiID_C = 9990;
	
	int Item_ID_1 = 9989;
	private string ItemObjPath_1 = "Prefab/Characters/Item_1";
	
	int Moth_ID = 9988;
	private string MothObjPath = "Prefab/Characters/Moth";
	int Moth_ID_B = 9987;

	/// <summary>
	/// Cells coded "HR" are parsed to this ID and excluded from ground tiles, but SetMapTip has no
	/// branch for it, so those cells create no object.
	/// </summary>
	int HERO_ID = 9985;

	//スピード管理
	float MaxSpeed = 4.0f;

	//キングジョー
	string KaijuPath = "Prefab/Stage/Kaiju";

	//プロパティ
	public Size Tip { get; set; }
	/// <summary>
	/// Leftward scroll distance per Update call. InitMapManager resets it to 1, and SpeedUp raises
	/// it up to MaxSpeed.
	/// </summary>
	public float MoveSpeedX { get; set; }

	/////////////////
	//シングルトン化
	/////////////////
	protected static MapManager instance;
	/// <summary>
	/// Looks up the scene's MapManager on first access and caches it. If none exists, it logs an
	/// error and returns null, and the search is repeated on the next access.
	/// </summary>
	public static MapManager Instance {
		get {
			if (instance == null) {
				instance = (MapManager)FindObjectOfType(typeof(MapManager));
				
				if (instance == null) {
					PlatformSetUp.DebugLogDispError("MapManager Instance Error");
				}
			}
			
			return instance;
		}
	}

	/////////////////
	//ステージ背景初期化
	/////////////////
	public void InitStageBG()
	{
		// Hides every background and cloud whose index differs from StageNumber and initializes
		// the matching cloud. The loop is bounded by BGObj.Length but also indexes StageCloud, so
		// StageCloud must be at least as long as BGObj.
		SystemEngine.Instance.Log(GameMainManager.Instance.StageNumber.ToString());
		for (int i = 0; i < BGObj.Length; i++) {
			if(BGObj[i] != null && i != GameMainManager.Instance.StageNumber)
			{
				BGObj[i].active = false;
				BGObj[i].SetActiveRecursively(false);
			}

			if(StageCloud[i] != null)
			{
				if(i == GameMainManager.Instance.StageNumber)
				{
					StageCloud[i].Init();
				}
				else
				{
					StageCloud[i].gameObject.active = false;
					StageCloud[i].gameObject.SetActiveRecursively(false);
				}
			}
		}
	}


	/////////////////
	//初期化
	/////////////////
	public void InitMapManager(string FilePath, string TipPath, string SentinelPath, string PhysicMaterialPath, Size TipSize)
	{
		// Order matters. Tip must be set before CreateMapData, whose MaxMeter uses Tip.X, and
		// before SetMapTip, which positions tiles with it. CreateMapData must run first because
		// SetMapTip reads MapData. Zeroing the position restarts the scroll from the map's start.
		this.transform.localPosition = Vector3.zero;

		Tip = TipSize;
		
		CreateMapData(FilePath);
		SetMapTip(TipPath, SentinelPath, PhysicMaterialPath);


		MoveSpeedX = 1.0f;

		// Clearing both flags lets the Kaiju spawn again and scrolling resume on a re-initialized
		// map.
		f_SPCrate = false;

		f_scrollLock = false;
	}

	/////////////////
	//マップデータ取得
	/////////////////
	public List<List<int>> LoadingMapTipData(string FilePath)
	{
		//返却用
		List<List<int>> result = null;
		
		//ファイルパスからテキスト指定
		TextAsset MapCSV = Resources.Load(FilePath) as TextAsset;
		// Reads a part CSV into rows of IDs. Spaces are stripped and blank lines skipped; numbers
		// are kept as they are and known letter codes become special IDs. Unrecognized tokens,
		// including the empty one after a trailing comma, are dropped, so a row can end up shorter
		// than its neighbors. For example, "1,E1,,H" becomes [1, 9997, 9995].
		string MapCSV_str = MapCSV.text.ToString();
		MapCSV_str = MapCSV_str.Replace(" ",string.Empty);
		MapCSV = null;
		
		string lineData = null;
		result = new List<List<int>>();
		using (StringReader stringR = new StringReader(MapCSV_str))
		{
			while ((lineData = stringR.ReadLine()) != null)
			{
				if(lineData != string.Empty)
				{
					List<int> LineIDList = new List<int>();

					string[] lineArrayWk = lineData.Split(new char[] { ',' });
					foreach(string LineTipID in lineArrayWk)
					{
						int WkInt = -1;
						//テキスト数字変換
						if( int.TryParse(LineTipID,out WkInt))
						{
							LineIDList.Add(WkInt);
						}
						else
						{
							// Each code maps to one ID field above. E3 and E5 give zombie
							// variants, E4 a bird variant and E7 a moth variant.
							switch(LineTipID)
							{
							case "H":
								WkInt = House_ID;
								LineIDList.Add(House_ID);
								break;
							case "BS":
								WkInt = BusStop_ID;
								LineIDList.Add(BusStop_ID);
								break;
							case "B":
								WkInt = BusID;
								LineIDList.Add(BusID);
								break;
							case "P":
								WkInt = MailBox_ID;
								LineIDList.Add(MailBox_ID);
								break;
							case "E1":
								WkInt = ZombiID;
								LineIDList.Add(ZombiID);
								break;
							case "E2":
								WkInt = Bird_ID;
								LineIDList.Add(Bird_ID);
								break;
							case "E3":
								WkInt = ZombiID_B;
								LineIDList.Add(ZombiID_B);
								break;
							case "E4":
								WkInt = Bird_ID_B;
								LineIDList.Add(Bird_ID_B);
								break;
							case "E5":
								WkInt = ZombiID_C;
								LineIDList.Add(ZombiID_C);
								break;
							case "E6":
								WkInt = Moth_ID;
								LineIDList.Add(Moth_ID);
								break;
							case "E7":
								WkInt = Moth_ID_B;
								LineIDList.Add(Moth_ID_B);
								break;
							case "I1":
								WkInt = Item_ID_1;
								LineIDList.Add(Item_ID_1);
								break;
							case "HR":
								WkInt = HERO_ID;
								LineIDList.Add(HERO_ID);
								break;
							}
						}
					}
					lineArrayWk = null;
					
					result.Add(LineIDList);
					LineIDList = null;
				}
			}
			stringR.Close();
		}
		MapCSV_str = null;
		return result;
	}


	/////////////////
	//マップデータ生成
	/////////////////
	public void CreateMapData(string FilePath)
	{
		//ファイルパスから二次配列リスト生成

		//行用Listの総合List
		List<List<List<int>>> TipList = new List<List<List<int>>>();

		//ファイルパスからテキスト指定
		TextAsset MapCSV = Resources.Load(FilePath) as TextAsset;
		// The header's first nonempty line is the time limit. If it parses as a float, it sets
		// GameClearTime and the countdown text in three digits, so 90 shows as "090". The line is
		// consumed even when parsing fails. Every later nonempty line is a resource path handed to
		// LoadingMapTipData.
		string MapCSV_str = MapCSV.text.ToString();
		MapCSV = null;

		string lineData = null;
		int flgStage = 0;

		using (StringReader stringR = new StringReader(MapCSV_str))
		{
			while ((lineData = stringR.ReadLine()) != null)
			{
				if(lineData != string.Empty)
				{
					if(flgStage == 0)
					{
						float Wk_GameTimeMax = -1.0f;
						if( float.TryParse(lineData,out Wk_GameTimeMax) )
						{
							GameMainManager.Instance.GameClearTime = Wk_GameTimeMax;
							GameMainManager.Instance.SetCountDownText(Wk_GameTimeMax.ToString("000"));
						}
						flgStage ++;
					}
					else
					{
						TipList.Add(LoadingMapTipData(lineData));
					}

				}
			}
			stringR.Close();
		}
		MapCSV_str = null;




		//総合Listから横行を計算する
		int Row = 0;
		int Column = 0;

		// Row takes the last part's row count, while Column sums the width of each part's first
		// row, so parts are expected to share one height. Each part needs at least one row,
		// because FirstOrDefault on an empty part yields null.
		foreach(List<List<int>> ListPart in TipList)
		{
			Row = ListPart.Count;
			Column += ListPart.FirstOrDefault().Count;
		}



		//MapTileData初期化
		MapData = new MapTileData();

		//枠取り分の行と横
		MapData.Row = Row + 2;
		// Adding 2 leaves a one-cell border on every side. All cells start as 9999, so the border
		// and any cell no part fills become sentinel tiles in SetMapTip.
		MapData.Column = Column + 2;

		//タイルデータ設定初期化
		MapData.TipData = new int[MapData.Row * MapData.Column];
		for(int R = 0; R < MapData.Row; R ++)
		{
			for(int C = 0; C < MapData.Column; C ++)
			{
				MapData.TipData[C + R * MapData.Column] = 9999;
			}
		}



		//マージ行
		for(int m = 0; m < TipList.Count; m ++)
		{
			List<List<int>> MargerList_I = TipList[m];
			int MergerRow = TipList[m].Count;
			int MergerColumn = TipList[m].FirstOrDefault().Count;
			int TipID = 9999;
			// The start column works out to 1 + m·MergerColumn, so parts are laid left to right as
			// if each were as wide as the current one. With two 5×10 parts the grid is 7×22, and
			// part 1's cell (0,0) lands at index 2+22+0+9+0 = 33, which is row 1, column 11.
			for(int row = 0; row < MergerRow; row ++)
			{
				for(int column = 0; column < MergerColumn; column ++)
				{
					TipID = MargerList_I[row][column];

					//MapDataに対してマージ
					MapData.TipData[(m + 1) + (1 * MapData.Column) + (row * MapData.Column) + (m * (MergerColumn - 1)) + column] = TipID;
					
				}
			}
			MargerList_I = null;
		}



		//最大メートル計算
		//最終タイルから見た画面サイズ
		MapData.MaxMeter = ((MapData.Column - 2) * Tip.X) - 480.0f;
		
		//マップデータパーツ判定で使った中身の破棄
		TipList.Clear();
		TipList = null;
		
		//メモリ開放
		SystemEngine.Instance.ForceGarbageCollection();
	}

	/////////////////
	//マップデータリスト内容文字列変換
	/////////////////
	public void DebugToStringMapData()
	{
		// Writes TipData one grid row per line, comma-separated. The outer variable named column
		// walks rows, and the inner one named row walks columns.
		string strtmp = string.Empty;
		for(int column = 0; column < MapData.Row; column ++)
		{
			for(int row = 0; row < MapData.Column; row ++)
			{
				strtmp += MapData.TipData[row + (column * MapData.Column)].ToString() + ",";
			}
			strtmp += Environment.NewLine;
		}
		SystemEngine.Instance.Log("DATA" , strtmp);
		strtmp = null;
	}


	/////////////////
	//マップタイル加工
	/////////////////
	public void SetMapTip(string StageTipPath, string SentinelPath, string MaterialPath)
	{
		// Destroys the objects created by a previous call, iterating a ToArray copy, before
		// rebuilding. TipListData is only cleared because the components it holds sit on objects
		// already in ControllListData.
		if(ControllListData != null)
		{
			foreach(GameObject obj in ControllListData.ToArray())
			{
				if(obj != null)
					Destroy(obj);
			}
			ControllListData.Clear();
		}
		else
		{
			ControllListData = new List<GameObject>();
		}


		if(TipListData != null)
		{
			TipListData.Clear();
		}
		else
		{
			TipListData = new List<MapTipManager>();
		}

		Size WkTip = new Size();
		for(int row = 0; row < MapData.Row; row ++)
		{
			// Row 0, the top border, sits at Y = 240 + Tip.Y, and each row steps one Tip.Y lower.
			// Column 0 sits at X = −(240 + Tip.X). With 32×32 tips, cell (row 1, column 1) lands
			// at (−240, 240).
			WkTip.Y = 240 + Tip.Y - (row * Tip.Y);
			for(int column = 0; column < MapData.Column; column ++)
			{
				WkTip.X = (column * Tip.X) - (240 + Tip.X);
				
				//ゾンビ
				//バス
				//バード
				//家
				//バス停
				//ITEM

				//まずはタイルの有無確認
				int TipID = MapData.TipData[column + row * MapData.Column];
				// Ground tiles are every ID from 0 to 9998 that is not a special ID. Negative IDs
				// match no branch and create nothing, as does HERO_ID.
				if(0 <= TipID && TipID < 9999
				   && TipID != BusID && TipID != ZombiID && TipID != Bird_ID
				   && TipID != ZombiID_B && TipID != Bird_ID_B && TipID != ZombiID_C
				   && TipID != Moth_ID && TipID != Moth_ID_B
				   && TipID != House_ID && TipID != MailBox_ID
				   && TipID != BusStop_ID
				   && TipID != Item_ID_1
				   	&& TipID != HERO_ID)
				{
					//地面判定取得
					GameObject TipObj = new GameObject();
					ControllListData.Add(TipObj);
					TipObj.name = "Tip_Root_" + (column + (row * MapData.Column)).ToString();
					TipObj.layer = LayerMask.NameToLayer("StageLayer");
					TipObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					TipObj.transform.localPosition = Vector3.zero;

					// A ground tile is an empty object given a MapTipManager. It receives its
					// sprite from the tip sheet by ID, then a collider, and is then moved to the
					// cell.
					MapTipManager MapTip = TipObj.AddComponent<MapTipManager>();
					TipObj = null;
					
					//タイルIDを判別して格納
					//タイルの位置と性質からスプライトを生成する
					MapTip.CreateSprite(StageTipPath,TipID,false);
					
					//AttachBoxCollider
					MapTip.AttachBoxCollider(MaterialPath);
					
					//タイル位置移動
					MapTip.MovePos(WkTip.X,WkTip.Y);

					//追加
					TipListData.Add(MapTip);
					MapTip = null;

				}
				else if(TipID == MailBox_ID)
				{
					GameObject EditObj = Instantiate(Resources.Load(MailBoxObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "MailBox_Point";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					Vector3 setvec = EditObj.transform.localPosition;
					// Mailbox, item, bus, zombie and bus stop prefabs are placed one tile left and
					// one tile down from the cell position. Birds and moths instead sit one tile
					// up with no X shift, and the house moves half a tile left.
					setvec.x = WkTip.X - Tip.X;
					setvec.y = WkTip.Y - Tip.Y;
					setvec.z = 0f;
					EditObj.transform.localPosition = setvec;
					EditObj = null;
				}
				else if(TipID == Item_ID_1)
				{
					GameObject EditObj = Instantiate(Resources.Load(ItemObjPath_1)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Item_1";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					// The item prefab must already carry a MapTipManager; it is flagged as an item
					// and, unlike house and bus stop, is not added to TipListData.
					MapTipManager EditTMM = EditObj.GetComponent("MapTipManager") as MapTipManager;
					EditTMM.f_Item = true;
					EditTMM = null;
					
					Vector3 setvec = EditObj.transform.localPosition;
					setvec.x = WkTip.X - Tip.X;
					setvec.y = WkTip.Y - Tip.Y;
					setvec.z = 0f;
					EditObj.transform.localPosition = setvec;
					EditObj = null;
				}
				else if(TipID == BusID)
				{
					GameObject EditObj = Instantiate(Resources.Load(BusObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Goal_Bus";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					Vector3 setvec = EditObj.transform.localPosition;
					setvec.x = WkTip.X - Tip.X;
					setvec.y = WkTip.Y - Tip.Y;
					// Z values differ by kind: bus 5, enemies 2, house and bus stop −5, mailbox
					// and item 0.
					setvec.z = 5.0f;
					EditObj.transform.localPosition = setvec;
					EditObj = null;
				}
				else if(TipID == ZombiID)
				{
					GameObject EditObj = Instantiate(Resources.Load(ZombiObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Enamey_Zombi";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;

					Vector3 setvec = EditObj.transform.localPosition;
					Vector3 setscale = EditObj.transform.localScale;
					// Enemies are flipped horizontally by negating their x scale; the ZombiID_C
					// branch skips this flip.
					setscale.x *= -1;
					EditObj.transform.localScale = setscale;
					setvec.x = WkTip.X - Tip.X;
					setvec.y = WkTip.Y - Tip.Y;
					setvec.z = 2.0f;
					EditObj.transform.localPosition = setvec;

					EnemyManager EditEM = EditObj.GetComponent("EnemyManager") as EnemyManager;
					// Zombie branches call Init before SetTarget, while bird and moth branches
					// call SetTarget first; MoveType is always assigned after both. Keep each
					// order as it is unless EnemyManager is checked.
					EditEM.Init();
					EditEM.SetTarget(tk2dCC.Instance.transform);
					EditEM = null;

					EditObj = null;
				}
				else if(TipID == Bird_ID)
				{
					GameObject EditObj = Instantiate(Resources.Load(BirdObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Enamey_Bird";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					Vector3 setvec = EditObj.transform.localPosition;
					Vector3 setscale = EditObj.transform.localScale;
					setscale.x *= -1;
					EditObj.transform.localScale = setscale;
					setvec.x = WkTip.X;
					setvec.y = WkTip.Y + Tip.Y;
					setvec.z = 2.0f;
					EditObj.transform.localPosition = setvec;
					
					EnemyManager EditEM = EditObj.GetComponent("EnemyManager") as EnemyManager;
					EditEM.SetTarget(tk2dCC.Instance.transform);
					EditEM.Init();
					EditEM = null;

					EditObj = null;
				}
				
				//B系
				else if(TipID == ZombiID_B)
				{
					GameObject EditObj = Instantiate(Resources.Load(ZombiObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Enamey_Zombi";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;

					Vector3 setvec = EditObj.transform.localPosition;
					Vector3 setscale = EditObj.transform.localScale;
					setscale.x *= -1;
					EditObj.transform.localScale = setscale;
					setvec.x = WkTip.X - Tip.X;
					setvec.y = WkTip.Y - Tip.Y;
					setvec.z = 2.0f;
					EditObj.transform.localPosition = setvec;

					EnemyManager EditEM = EditObj.GetComponent("EnemyManager") as EnemyManager;
					EditEM.Init();
					EditEM.SetTarget(tk2dCC.Instance.transform);
					// Variant B differs from the plain zombie only in this MoveType.
					EditEM.MoveType = EnemyManager.MOVETYPE_TAG.B;
					EditEM = null;

					EditObj = null;
				}
				else if(TipID == Bird_ID_B)
				{
					GameObject EditObj = Instantiate(Resources.Load(BirdObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Enamey_Bird";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					Vector3 setvec = EditObj.transform.localPosition;
					Vector3 setscale = EditObj.transform.localScale;
					setscale.x *= -1;
					EditObj.transform.localScale = setscale;
					setvec.x = WkTip.X;
					setvec.y = WkTip.Y + Tip.Y;
					setvec.z = 2.0f;
					EditObj.transform.localPosition = setvec;
					
					EnemyManager EditEM = EditObj.GetComponent("EnemyManager") as EnemyManager;
					EditEM.SetTarget(tk2dCC.Instance.transform);
					EditEM.Init();
					EditEM.MoveType = EnemyManager.MOVETYPE_TAG.B;
					EditEM = null;

					EditObj = null;
				}

				//Ｃ系
				else if(TipID == ZombiID_C)
				{
					GameObject EditObj = Instantiate(Resources.Load(ZombiObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Enamey_Zombi";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					Vector3 setvec = EditObj.transform.localPosition;
					setvec.x = WkTip.X - Tip.X;
					setvec.y = WkTip.Y - Tip.Y;
					setvec.z = 2.0f;
					EditObj.transform.localPosition = setvec;

					EnemyManager EditEM = EditObj.GetComponent("EnemyManager") as EnemyManager;
					EditEM.Init();
					EditEM.SetTarget(tk2dCC.Instance.transform);
					EditEM.MoveType = EnemyManager.MOVETYPE_TAG.C;
					EditEM = null;

					EditObj = null;
				}

				//ガ系
				else if(TipID == Moth_ID)
				{
					GameObject EditObj = Instantiate(Resources.Load(MothObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Enamey_Moth";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;

					Vector3 setvec = EditObj.transform.localPosition;
					Vector3 setscale = EditObj.transform.localScale;
					setscale.x *= -1;
					EditObj.transform.localScale = setscale;
					setvec.x = WkTip.X;
					setvec.y = WkTip.Y + Tip.Y;
					setvec.z = 2.0f;
					EditObj.transform.localPosition = setvec;
					
					EnemyManager EditEM = EditObj.GetComponent("EnemyManager") as EnemyManager;
					EditEM.SetTarget(tk2dCC.Instance.transform);
					EditEM.Init();
					EditEM = null;
					
					EditObj = null;
				}
				else if(TipID == Moth_ID_B)
				{
					GameObject EditObj = Instantiate(Resources.Load(MothObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					EditObj.name = "Enamey_Moth_B";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					Vector3 setvec = EditObj.transform.localPosition;
					Vector3 setscale = EditObj.transform.localScale;
					setscale.x *= -1;
					EditObj.transform.localScale = setscale;
					setvec.x = WkTip.X;
					setvec.y = WkTip.Y + Tip.Y;
					setvec.z = 2.0f;
					EditObj.transform.localPosition = setvec;
					
					EnemyManager EditEM = EditObj.GetComponent("EnemyManager") as EnemyManager;
					EditEM.SetTarget(tk2dCC.Instance.transform);
					EditEM.Init();
					EditEM.MoveType = EnemyManager.MOVETYPE_TAG.B;
					EditEM = null;
					
					EditObj = null;
				}

				//家
				else if(TipID == House_ID)
				{
					GameObject EditObj = Instantiate(Resources.Load(HouseObjPath)) as GameObject;
					ControllListData.Add(EditObj);

					// setvec is read before reparenting, but all three components are overwritten
					// below, so the prefab's own position has no effect.
					Vector3 setvec = EditObj.transform.localPosition;
					EditObj.name = "House";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;

					setvec.x = WkTip.X - (Tip.X * 0.5f);
					setvec.y = WkTip.Y - Tip.Y;
					setvec.z = -5.0f;
					EditObj.transform.localPosition = setvec;

					// House and bus stop get a new MapTipManager initialized with their ID and
					// join TipListData, unlike enemies and items.
					MapTipManager EditMTM = EditObj.AddComponent("MapTipManager") as MapTipManager;
					EditMTM.Init(House_ID);
					TipListData.Add(EditMTM);
					EditMTM = null;

					EditObj = null;
				}

				//バス停
				else if(TipID == BusStop_ID)
				{
					GameObject EditObj = Instantiate(Resources.Load(BusStopObjPath)) as GameObject;
					ControllListData.Add(EditObj);
					
					Vector3 setvec = EditObj.transform.localPosition;
					EditObj.name = "BusStop";
					EditObj.layer = LayerMask.NameToLayer("StageLayer");
					EditObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					EditObj.transform.localPosition = Vector3.zero;
					
					setvec.x = WkTip.X - Tip.X;
					setvec.y = WkTip.Y - Tip.Y;
					setvec.z = -5.0f;
					EditObj.transform.localPosition = setvec;
					
					MapTipManager EditMTM = EditObj.AddComponent("MapTipManager") as MapTipManager;
					EditMTM.Init(BusStop_ID);
					TipListData.Add(EditMTM);
					EditMTM = null;
					
					EditObj = null;
				}



				//センチネル判定取得
				else if(MapData.TipData[column + row * MapData.Column] == 9999)
				{
					// Cells still holding 9999, meaning the border and any unfilled cells, become
					// sentinel tiles with colliders that close off the map edges.
					GameObject TipObj = new GameObject();
					ControllListData.Add(TipObj);
					TipObj.name = "Tip_" + (column + (row * MapData.Column)).ToString();
					TipObj.layer = LayerMask.NameToLayer("StageLayer");
					TipObj.transform.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
					TipObj.transform.localPosition = Vector3.zero;

					MapTipManager MapTip = TipObj.AddComponent<MapTipManager>();
					TipObj = null;

					MapTip.CreateSentinelSprite(SentinelPath);
					
					//BoxCollider付与
					MapTip.AttachBoxCollider(MaterialPath);

					//位置
					MapTip.MovePos(WkTip.X,WkTip.Y);

					//追加
					TipListData.Add(MapTip);
					MapTip = null;
				}
			}

		}
	}





	/////////////////
	//Start
	/////////////////
	void Start ()
	{
	}
	
	/////////////////
	//更新
	/////////////////
	void Update ()
	{
		// Runs every frame: both timers, then the scroll, the meter gauge, and finally the
		// special-stage check.
		GameMainManager.Instance.CountDown();
		GameMainManager.Instance.CountUp();

		LayerGroupMove();

		MeterUpdate();

		SPCheck();
	}


	/////////////////
	//スペシャル特性
	/////////////////
	private bool f_SPCrate = false;
	void SPCheck()
	{
		// Runs its body once per InitMapManager. On the stage number from GetSPStageNum, once the
		// map has scrolled past x = −100, it spawns and initializes the Kaiju prefab and sets
		// f_SPCrate so it does not spawn again until reset.
		if(!f_SPCrate)
		{
			if(GameMainManager.Instance.StageNumber == GameMainManager.Instance.GetSPStageNum())
			{
				if(this.transform.localPosition.x < -100.0f)
				{
					GameObject EditObj = Instantiate(Resources.Load(KaijuPath)) as GameObject;
					KaijuManager kj = EditObj.GetComponent("KaijuManager") as KaijuManager;
					kj.Init();
					kj = null;
					EditObj = null;

					f_SPCrate = true;
				}
			}
		}
		else
		{
			return;
		}
	}

	/////////////////
	//距離の検査
	/////////////////
	public void MeterUpdate()
	{
		GameMainManager.Instance.MeterGaugeUpdate();
	}

	/////////////////
	//スピードアップ
	/////////////////
	public void SpeedUp(float Rate)
	{
		// Adds Rate and clamps only at the top, so 3.5 with Rate 1 gives 4.0, not 4.5. There is no
		// lower bound.
		MoveSpeedX += Rate;
		if(MoveSpeedX > MaxSpeed)
		{
			MoveSpeedX = MaxSpeed;
		}
	}



	/////////////////
	//マップ移動処理
	/////////////////
	public bool f_scrollLock = false;
	void LayerGroupMove()
	{
		// The map scrolls only while the game has started and is not over, cleared, stopped, or
		// scroll-locked.
		if(GameMainManager.Instance.f_GameStart && !GameMainManager.Instance.f_GameOver && !GameMainManager.Instance.f_GameClear && !GameMainManager.Instance.f_GameStop
		&& !f_scrollLock)
		{
			// MaxMeter is (Column − 2)·Tip.X − 480, so 20 inner columns of width 32 give 160. The
			// map moves MoveSpeedX left per call until x is no longer above −MaxMeter, then snaps
			// exactly to it. At speed 3, x goes …, −159, −162, then snaps to −160.
			if(this.transform.localPosition.x > -MapData.MaxMeter)
			{
				this.transform.Translate(Vector3.left  * MoveSpeedX);
			}
			else
			{
				Vector3 vec = this.transform.localPosition;
				vec.x = -MapData.MaxMeter;
				this.transform.localPosition = vec;
				
				// Signals tk2dCC that scrolling has ended; f_scrollLock then keeps this branch
				// from running again.
				tk2dCC.Instance.f_MapScroolEnd = true;
				
				f_scrollLock = true;
			}
		}
		
	}
	
	/////////////////
	//タイルの名称を取得する
	/////////////////
	public int GetExceptionTip(ExceptionTipTag tag)
	{
		// Returns the ID for each of the five tags, and −1 for any other value.
		int tip = -1;
		switch(tag)
		{
		case ExceptionTipTag.BUS:
			tip = this.BusID;
			break;
		case ExceptionTipTag.ZOMBI:
			tip = this.ZombiID;
			break;
		case ExceptionTipTag.BIRD:
			tip = this.Bird_ID;
			break;
		case ExceptionTipTag.HOUSE:
			tip = this.House_ID;
			break;
		case ExceptionTipTag.BUSSTOP:
			tip = this.BusStop_ID;
			break;
		default:
			break;
		}
		return tip;
	}
	
	////////////////////
	//リスト
	/////////////////
	//マップタイルデータ
	public MapTileData MapData;

	/// <summary>
	/// Holds the MapTipManagers of ground, sentinel, house and bus stop cells that SetMapTip
	/// builds.
	/// </summary>
	private List<MapTipManager> TipListData = null;

	//破棄用
	private List<GameObject> ControllListData = null;


	//背景リスト
	public GameObject[] BGObj = new GameObject[3];

	//雲リスト
	public CloudManager[] StageCloud = new CloudManager[3];
}
