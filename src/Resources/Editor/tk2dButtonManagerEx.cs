/*
 * Routes the pressed, down, up and auto-fire events of a tk2dButton to methods on other
 * GameObjects through SendMessage, passing either an int parsed from a string or no argument.
 * Start picks one of two handler sets once, based on Advanced_Mode. The basic set sends every
 * enabled event to the single CallObject and FunctionName pair. The Ex set gives each event its
 * own target, function name and argument, and falls back to CallObject when that event's target is
 * unassigned. Every handler also updates isPress and PressedTime so other scripts can poll the
 * button's hold state.
 */
using UnityEngine;

public class tk2dBtnManagerEx : MonoBehaviour {

    public tk2dButton ButtonObj;

    /// <summary>
    /// Per-event enable flags, read at event time by both handler sets; a cleared flag still lets
    /// the handler update isPress and PressedTime before it returns.
    /// </summary>
    public bool Check_Pressed;
    public bool Check_Down;
    public bool Check_Up;
    public bool Check_AuteFire;

    public GameObject CallObject = null;
    public string FunctionName = string.Empty;

    /// <summary>
    /// Parsed with int.Parse on every send when the matching NoArgument flag is false, so it must
    /// hold an integer string such as "3" or the handler throws a FormatException.
    /// </summary>
    public string ScriptSwitchNum = string.Empty;
    public bool NoArgument;


    /// <summary>
    /// Read in Start to choose which handler set is subscribed; the Ex handlers recheck it, so
    /// clearing it later silences them, but the basic set is never subscribed afterwards.
    /// </summary>
    public bool Advanced_Mode;
    /// <summary>
    /// When an event's own call object is unassigned, the Ex handler sends that event's function
    /// name and argument to the shared CallObject instead.
    /// </summary>
    public GameObject OnPressed_CallObject = null;
    public string OnPressed_FunctionName = string.Empty;
    public string OnPressed_ScriptSwitchNum = string.Empty;
    public bool OnPressed_NoArgument;

    public GameObject OnDown_CallObject = null;
    public string OnDown_FunctionName = string.Empty;
    public string OnDown_ScriptSwitchNum = string.Empty;
    public bool OnDown_NoArgument;

    public GameObject OnUp_CallObject = null;
    public string OnUp_FunctionName = string.Empty;
    public string OnUp_ScriptSwitchNum = string.Empty;
    public bool OnUp_NoArgument;

    public GameObject OnAuteFire_CallObject = null;
    public string OnAuteFire_FunctionName = string.Empty;
    public string OnAuteFire_ScriptSwitchNum = string.Empty;
    public bool OnAuteFire_NoArgument;



    /// <summary>
    /// Set true by pressed, down and auto-fire events and false by up.
    /// </summary>
    public bool isPress
    {
        get;
        set;
    }

    /// <summary>
    /// Reset to zero on down, and also on pressed in basic mode; each auto-fire event adds
    /// Time.deltaTime, so the value sums the frame times of the auto-fire events since the last
    /// reset.
    /// </summary>
    public float PressedTime
    {
        get;
        set;
    }

    // Use this for initialization
    void Start()
    {

        // ButtonObj must be assigned before Start runs; the handlers are added once here and are
        // not removed.
        if (!Advanced_Mode)
        {
            ButtonObj.ButtonAutoFireEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonAutoFireEvent);
            ButtonObj.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonUpEvent);
            ButtonObj.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonDownEvent);
            ButtonObj.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonPressedEvent);
        }
        else
        {
            ButtonObj.ButtonAutoFireEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonAutoFireExEvent);
            ButtonObj.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonUpExEvent);
            ButtonObj.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonDownExEvent);
            ButtonObj.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonPressedExEvent);
        }

        isPress = false;
        PressedTime = 0.0f;
    }

    private void HandleButtonObjButtonPressedEvent(tk2dButton source)
    {

        isPress = true;
        PressedTime = 0.0f;
        if(!Check_Pressed)
        {
            return;
        }

        // An unassigned CallObject makes the event do nothing, and an inactive one also skips the
        // send.
        if(CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            // With NoArgument the method is called with no parameter; otherwise it receives the
            // parsed int, so ScriptSwitchNum "2" sends 2.
            if(NoArgument)
            {
                CallObject.SendMessage(FunctionName);
            }
            else
            {
                CallObject.SendMessage(FunctionName,int.Parse(ScriptSwitchNum));
            }
        }
    }

    /// <summary>
    /// Same shape as the pressed handler, gated by Check_Down instead.
    /// </summary>
    private void HandleButtonObjButtonDownEvent(tk2dButton source)
    {
        isPress = true;
        PressedTime = 0.0f;
        if (!Check_Down)
        {
            return;
        }

        if(CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            if(NoArgument)
            {
                CallObject.SendMessage(FunctionName);
            }
            else
            {
                CallObject.SendMessage(FunctionName,int.Parse(ScriptSwitchNum));
            }
        }
    }

    private void HandleButtonObjButtonUpEvent(tk2dButton source)
    {
        // Up clears isPress but leaves PressedTime, so the last hold duration stays readable until
        // the next down.
        isPress = false;
        if (!Check_Up)
        {
            return;
        }

        if(CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            if(NoArgument)
            {
                CallObject.SendMessage(FunctionName);
            }
            else
            {
                CallObject.SendMessage(FunctionName,int.Parse(ScriptSwitchNum));
            }
        }
    }

    private void HandleButtonObjButtonAutoFireEvent(tk2dButton source)
    {
        isPress = true;
        // Accumulated before the Check_AuteFire gate, so the hold time grows even when auto-fire
        // sends nothing.
        PressedTime += Time.deltaTime;
        if (!Check_AuteFire)
        {
            return;
        }

        if(CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            if(NoArgument)
            {
                CallObject.SendMessage(FunctionName);
            }
            else
            {
                CallObject.SendMessage(FunctionName,int.Parse(ScriptSwitchNum));
            }
        }
    }

    private void HandleButtonObjButtonPressedExEvent(tk2dButton source)
    {

        // Unlike the basic pressed handler, PressedTime is left unchanged here.
        isPress = true;

        if (!Advanced_Mode)
        {
            return;
        }

        if (!Check_Pressed)
        {
            return;
        }

        // An empty function name stops the event before any target is chosen, in both the direct
        // and the fallback path.
        if (OnPressed_FunctionName == string.Empty) 
        {
            return;
        }

        // The event's own object wins when assigned; if it is assigned but inactive, the event is
        // dropped without trying CallObject.
        if (OnPressed_CallObject)
        {
            if (!OnPressed_CallObject.active)
            {
                return;
            }

            if (OnPressed_NoArgument)
            {
                OnPressed_CallObject.SendMessage(OnPressed_FunctionName);
            }
            else
            {
                OnPressed_CallObject.SendMessage(OnPressed_FunctionName, int.Parse(OnPressed_ScriptSwitchNum));
            }
        }
        else
        //-->Pressed_callobjectがない場合は、GameObjectが呼ばれるようにする
        if (CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            // The fallback uses this event's own name, NoArgument flag and switch number, not the
            // basic-mode FunctionName and ScriptSwitchNum.
            if (OnPressed_NoArgument)
            {
                CallObject.SendMessage(OnPressed_FunctionName);
            }
            else
            {
                CallObject.SendMessage(OnPressed_FunctionName, int.Parse(OnPressed_ScriptSwitchNum));
            }
        }

    }

    private void HandleButtonObjButtonDownExEvent(tk2dButton source)
    {
        isPress = true;
        // Down restarts the hold timer, so later auto-fire events measure from this press.
        PressedTime = 0.0f;

        if (!Advanced_Mode)
        {
            return;
        }

        if (!Check_Down)
        {
            return;
        }

        if (OnDown_FunctionName == string.Empty)
        {
            return;
        }

        if (OnDown_CallObject)
        {
            if (!OnDown_CallObject.active)
            {
                return;
            }

            if (OnDown_NoArgument)
            {
                OnDown_CallObject.SendMessage(OnDown_FunctionName);
            }
            else
            {
                OnDown_CallObject.SendMessage(OnDown_FunctionName, int.Parse(OnDown_ScriptSwitchNum));
            }
        }
        else
            //-->Pressed_callobjectがない場合は、GameObjectが呼ばれるようにする
        if (CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            if (OnDown_NoArgument)
            {
                CallObject.SendMessage(OnDown_FunctionName);
            }
            else
            {
                CallObject.SendMessage(OnDown_FunctionName, int.Parse(OnDown_ScriptSwitchNum));
            }
        }
    }

    private void HandleButtonObjButtonUpExEvent(tk2dButton source)
    {
        // Cleared before the gates, so isPress shows release even when Advanced_Mode or Check_Up
        // is off.
        isPress = false;

        if (!Advanced_Mode)
        {
            return;
        }

        if (!Check_Up)
        {
            return;
        }

        if (OnUp_FunctionName == string.Empty)
        {
            return;
        }

        if (OnUp_CallObject)
        {
            if (!OnUp_CallObject.active)
            {
                return;
            }

            if (OnUp_NoArgument)
            {
                OnUp_CallObject.SendMessage(OnUp_FunctionName);
            }
            else
            {
                OnUp_CallObject.SendMessage(OnUp_FunctionName, int.Parse(OnUp_ScriptSwitchNum));
            }
        }
        else
            //-->Pressed_callobjectがない場合は、GameObjectが呼ばれるようにする
        if (CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            if (OnUp_NoArgument)
            {
                CallObject.SendMessage(OnUp_FunctionName);
            }
            else
            {
                CallObject.SendMessage(OnUp_FunctionName, int.Parse(OnUp_ScriptSwitchNum));
            }
        }
    }

    private void HandleButtonObjButtonAutoFireExEvent(tk2dButton source)
    {
        isPress = true;
        // Example: three auto-fire events in frames of 0.02 s each after a down leave PressedTime
        // at 0.06.
        PressedTime += Time.deltaTime;

        if (!Advanced_Mode)
        {
            return;
        }

        if (!Check_AuteFire)
        {
            return;
        }

        if (OnAuteFire_FunctionName == string.Empty)
        {
            return;
        }

        if (OnAuteFire_CallObject)
        {
            if (!OnAuteFire_CallObject.active)
            {
                return;
            }

            if (OnAuteFire_NoArgument)
            {
                OnAuteFire_CallObject.SendMessage(OnAuteFire_FunctionName);
            }
            else
            {
                OnAuteFire_CallObject.SendMessage(OnAuteFire_FunctionName, int.Parse(OnAuteFire_ScriptSwitchNum));
            }
        }
        else
            //-->Pressed_callobjectがない場合は、GameObjectが呼ばれるようにする
        if (CallObject)
        {
            if (!CallObject.active)
            {
                return;
            }

            if (OnAuteFire_NoArgument)
            {
                CallObject.SendMessage(OnAuteFire_FunctionName);
            }
            else
            {
                CallObject.SendMessage(OnAuteFire_FunctionName, int.Parse(OnAuteFire_ScriptSwitchNum));
            }
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
