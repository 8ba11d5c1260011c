/*
 * Collects static helpers used across the game. They cover debug logging gated by F_Debug, screen
 * orientation and sleep settings, back-key detection and forced garbage collection. They also open
 * share pages on Twitter and LINE, show and hide a nend banner through Android Java calls, and
 * make in-app purchases through GoogleIAB. Every helper is static, and Start and Update are empty.
 */
using UnityEngine;

public class PlatformSetUp : MonoBehaviour {
	static public bool F_Debug = false;
	static public string LINE_APP_URL    = ("http://line.naver.jp/R/msg/text/?");

	static public string TWITTER_APP_URL = ("https://twitter.com/intent/tweet?text");
	
	static private string Twitter_DataPath = "Socal/Twitter";
	static private string LINE_DataPath    = "Socal/LINE";
	
	static public string OBVOVIK_URL       = ("http://www.studio.example/index.html");
	static public string OBVOVIK_APPLICATION_PUBLICKEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	/// <summary>
	/// PurchaseChapture maps each PRODUCT_ID to the entry at the same position, so the enum and
	/// this array must keep the same order.
	/// </summary>
	static public string[] ProductIDList = {"gold_add_100","gold_add_3000", "gold_add_500", "gold_add_1000" }; //アイテムID
	
	public enum PRODUCT_ID{
		GOLD_ADD_100,
		GOLD_ADD_3000,
		GOLD_ADD_500,
		GOLD_ADD_1000,
	};

	/// <summary>
	/// Both loggers print only while F_Debug is true, and it is false by default, so nothing is
	/// logged unless debugging is switched on.
	/// </summary>
	static public void DebugLogDisp(string strLog ){
		if( F_Debug ){
			print( strLog );
		}
	}

	static public void DebugLogDispError(string strLog ){
		if( F_Debug ){
			Debug.LogError( strLog );
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	static public void InitPortrait(){
		Screen.orientation = ScreenOrientation.Portrait;
		DarkenOff();/// 画面を常に点けておく
	}

	//画面が一定時間で暗くなるように（システム設定）
	static public void DarkenOn(){
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	//画面が常についてるように
	static public void DarkenOff(){
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	// オープン戻るボタン、Escape同様の結果示す
	static public bool BackBtnCheck(){
		// Checks key-up, so this is true only on the frame the key is released. On Android the
		// Home key also counts.
		bool f = false;
		switch( Application.platform )
		{
		case RuntimePlatform.Android:
			if( Input.GetKeyUp(KeyCode.Home) || Input.GetKeyUp(KeyCode.Escape) ){
				f = true;
			}
			break;
		default:
			if( Input.GetKeyUp(KeyCode.Escape) ){
				f = true;
			}
			break;
		}
		return f;
	}
	
	/// <summary>
	/// Forces a blocking collection of every generation of the managed heap.
	/// </summary>
	static public void ForceGarbageCollection()
	{
		// マネージドヒープ領域の不使用アセットの破棄
		System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
	}

	//遷移先URLを返す
	static public string GetLINE_APP_URL(){
		return LINE_APP_URL;
	}
	
	static public string GetLINE_APP_URL( string contentkey ){
		string url = LINE_APP_URL + (  "%3d" ) + contentkey; //* コンテント間は"＝"で
			return url;
	}

	/// <summary>
	/// Shares only when some network is reachable. The comment is URL-escaped into the text
	/// parameter, and the system opens the resulting address.
	/// </summary>
	static public void TweetBtn( string strComment ){
		if( GetSimpleNetworkConnect() ){
			string Twi_URL = "https://twitter.com/intent/tweet?&text={0}";
			string str = string.Format( Twi_URL, WWW.EscapeURL( strComment ) );
			DebugLogDisp( str );
			Application.OpenURL( str );
		}
	}

	static public void TweetBtn(){
		if( GetSimpleNetworkConnect() ){
			string Twi_URL = "https://twitter.com/intent/tweet?&text={0}";
			// Unlike the overload with text, this shares the contents of a text asset loaded from
			// Resources.
			TextAsset TxtAsset = Resources.Load(Twitter_DataPath) as TextAsset;
			string strLoad = TxtAsset.text.ToString();
			string str = string.Format( Twi_URL, WWW.EscapeURL( strLoad ) );
			DebugLogDisp( str );
			Application.OpenURL( str );
		}
	}

	static public void LINEBtn(){
		if( GetSimpleNetworkConnect() ){
			string LINE_URL = "http://line.naver.jp/R/msg/text/?{0}";
			TextAsset TxtAsset = Resources.Load(LINE_DataPath) as TextAsset;
			string strLoad = TxtAsset.text.ToString();
			string str = string.Format( LINE_URL, WWW.EscapeURL( strLoad ) );
			DebugLogDisp( str );
			Application.OpenURL( str );
		}
	}

	static public void LINEBtn( string strComment ){
		if( GetSimpleNetworkConnect() ){
			string LINE_URL = "http://line.naver.jp/R/msg/text/?{0}";
			string str = string.Format( LINE_URL, WWW.EscapeURL( strComment ) );
			DebugLogDisp( str );
			Application.OpenURL( str );
		}
	}

	
	static public string GetTWITTER_APP_URL( string contentkey ){
		string url = TWITTER_APP_URL + (  contentkey );
		return url;
	}
	
	//ＨＰ用のＵＲＬゲッター
	static public string GetOBVOVIK_URL(){
		return OBVOVIK_URL;
	}

	/// <summary>
	/// Judges only the device's network type and does not confirm that any server answers.
	/// </summary>
	static public bool GetSimpleNetworkConnect ()
	{
		bool f = false;
		switch( Application.internetReachability )
		{
		case NetworkReachability.NotReachable:
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			f = true;
			break;
		}
		return f;
	}

	//nend広告プラグイン
	static public void  InitNendAdPlugin(){
		// Each ad call creates fresh Java class handles and passes the current Unity activity to a
		// static method of the plugin class. These calls work only on Android.
		AndroidJavaClass idClass = new AndroidJavaClass("com.indexstyle.nendad.NendAdActivity");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		idClass.CallStatic( "InitBanner", currentActivity );
	}

	static public void  ShowNendAd(){
		AndroidJavaClass idClass = new AndroidJavaClass("com.indexstyle.nendad.NendAdActivity");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		idClass.CallStatic( "ShowBanner", currentActivity );
	}

	static public void  HideNendAd(){
		AndroidJavaClass idClass = new AndroidJavaClass("com.indexstyle.nendad.NendAdActivity");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		idClass.CallStatic( "HideBanner", currentActivity );
	}

	//課金関係-------------------

	static public void InitBillingSetting( bool RestoreFlag = true ){
		// Initialises billing with the stored key and turns on logging and signature checks. By
		// default it then queries the inventory for every product ID so earlier purchases can be
		// restored.
		GoogleIAB.init(OBVOVIK_APPLICATION_PUBLICKEY);
		GoogleIAB.enableLogging(true);
		GoogleIAB.setAutoVerifySignatures(true);
		if( RestoreFlag ){
			CallBillingRestore();
		}
	}

	static public void CallBillingRestore(){
		GoogleIAB.queryInventory(ProductIDList);
	}

	/// <summary>
	/// Starts a purchase for the product string paired with the enum value. A value outside the
	/// four cases starts nothing.
	/// </summary>
	static public void PurchaseChapture( PRODUCT_ID id ){
		if( id == PRODUCT_ID.GOLD_ADD_100 ){
			GoogleIAB.purchaseProduct(ProductIDList[0]);// アイテムを購入
		}
		if( id == PRODUCT_ID.GOLD_ADD_3000 ){
			GoogleIAB.purchaseProduct(ProductIDList[1]);// アイテムを購入
		}
		
		if( id == PRODUCT_ID.GOLD_ADD_500 ){
			GoogleIAB.purchaseProduct(ProductIDList[2]);// アイテムを購入
		}
		
		if( id == PRODUCT_ID.GOLD_ADD_1000 ){
			GoogleIAB.purchaseProduct(ProductIDList[3]);// アイテムを購入
		}
	}
}
