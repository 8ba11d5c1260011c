/*
 * Each button press swaps which of Panel and SceneObj is active, activating one and deactivating
 * the other together with their children.
 */
using UnityEngine;

public class tk2dPanelControl : MonoBehaviour {

    public tk2dButton ButtonObj;

    public GameObject SceneObj;
	public GameObject Panel;

    public bool f_HTMLControll;
    public tk2dTextMesh tm;

    void Start()
    {
        ButtonObj.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(HandleButtonObjButtonPressedEvent);
    }

    private void HandleButtonObjButtonPressedEvent(tk2dButton source)
    {
        if (Panel != null)
        {
            // Panel's own active flag sets the direction; SceneObj must be assigned whenever Panel
            // is.
            if (Panel.active == true)
            {
                Panel.SetActiveRecursively(false);
                SceneObj.SetActiveRecursively(true);
            }
            else
            {
                Panel.SetActiveRecursively(true);
                SceneObj.SetActiveRecursively(false);
            }
        }
    }


    // Update is called once per frame
	void Update () {
	
	}
}
