/*
 * Relays tk2dButton events to a method on another GameObject through SendMessage. Start subscribes
 * to four button events. Each handler updates isPress and PressedTime, then forwards only if its
 * Check_ flag is set and CallObject is assigned. Every enabled event sends the same
 * strFunctionName, either with no argument or with ScriptSwitchNum parsed as an integer.
 */
using UnityEngine;

public class tk2dBtnManager : MonoBehaviour {
    public tk2dButton ButtonObj;

	public bool Check_Pressed;
	public bool Check_Down;
	public bool Check_Up;
	public bool Check_AuteFire;

	public GameObject CallObject;
	public string strFunctionName;
	public bool f_NoArgument;
	/// <summary>
	/// int.Parse reads this on every forwarded event, so it must hold an integer string unless
	/// f_NoArgument is set, or the handler throws.
	/// </summary>
	public string ScriptSwitchNum;

	// Pressed Flag関係
	public bool isPress { get; set; }

	// Pressedされた時間
	public float PressedTime{get;set;}

	// Use this for initialization
	void Start() {
		ButtonObj.ButtonAutoFireEvent += new tk2dButton.ButtonHandlerDelegate (HandleButtonObjButtonAutoFireEvent);
		ButtonObj.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate (HandleButtonObjButtonUpEvent);
		ButtonObj.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate (HandleButtonObjButtonDownEvent);
		ButtonObj.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate (HandleButtonObjButtonPressedEvent);
		
		isPress = false;
		PressedTime = 0.0f;
	}

	void HandleButtonObjButtonPressedEvent (tk2dButton source)
	{
		isPress = true;

		//リセット
		PressedTime = 0.0f;

		if( !Check_Pressed ){ return; }

		if (CallObject)
		{
			if( f_NoArgument )
			{
				CallObject.SendMessage( strFunctionName );
			}
			else
			{
				CallObject.SendMessage( strFunctionName, int.Parse( ScriptSwitchNum ) );
			}
		}
	}

	void HandleButtonObjButtonDownEvent (tk2dButton source)
	{
		isPress = true;

		//リセット
		PressedTime = 0.0f;

		if( !Check_Down ){ return; }
		
		if (CallObject)
		{
			if( f_NoArgument )
			{
				CallObject.SendMessage( strFunctionName );
			}
			else
			{
				CallObject.SendMessage( strFunctionName, int.Parse( ScriptSwitchNum ) );
			}
		}
	}

	void HandleButtonObjButtonUpEvent (tk2dButton source)
	{
		// Only the up event clears isPress; the other three set it.
		isPress = false;

		if( !Check_Up ){ return; }
		
		if (CallObject)
		{
			if( f_NoArgument )
			{
				CallObject.SendMessage( strFunctionName );
			}
			else
			{
				CallObject.SendMessage( strFunctionName, int.Parse( ScriptSwitchNum ) );
			}
		}
	}

	void HandleButtonObjButtonAutoFireEvent (tk2dButton source)
	{
		// Auto-fire events add the frame time to PressedTime, while pressed and down events reset
		// it to zero. PressedTime therefore measures how long the button has been held through
		// auto-fire.
		isPress = true;

		//オートファイアー開始まで
		PressedTime += Time.deltaTime;

		if( !Check_AuteFire ){ return; }
		
		if (CallObject)
		{
			if( f_NoArgument )
			{
				CallObject.SendMessage( strFunctionName );
			}
			else
			{
				CallObject.SendMessage( strFunctionName, int.Parse( ScriptSwitchNum ) );
			}
		}
	}
	
	// Update is called once per frame
	void Update() {
	}
}
