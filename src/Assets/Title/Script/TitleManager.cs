/*
 * Runs the title screen's three panels (title, about and stage select). Init and the panel events
 * switch them so that one is shown and the other two are hidden, and the select panel's buttons
 * follow GameMainManager's clear flags. Button callbacks first pass shared guards on SystemEngine
 * state. They then switch panels, call SystemEngine's external actions, or reset GameMainManager
 * and request the game scene. Init performs its setup once per instance, gated by f_Init.
 */
using UnityEngine;

public class TitleManager :  MonoBehaviour
{
    /// <summary>
    /// Cached by Instance from FindObjectOfType.
    /// </summary>
    protected static TitleManager instance;
    public enum EVENT_TAG
    {
        NONE = -1,
        START,          //  Stage start.
        About,          //  About window open.
        Infomation,     //  Infomation site open.
        BackTitle,      //  Back to title.
        TWITTER,        //  Tweet
        LINE,           //  Send to LINE.
        Select,         //  Select Stage
    }

    [SerializeField]
    public GameObject TitleSceneObj = null;     //  Title scene;
    public GameObject AboutSceneObj = null;    //  About scene;
    public GameObject SelectSceneObj = null;    //  Select Stage scene;

    public GameObject SelectFillterObj = null;        // Select filter obj;

    /// <summary>
    /// Indexed in step with GameMainManager.StageClearFlagList, so it must be at least as long as
    /// that list.
    /// </summary>
    public GameObject[] SelectBtnObj = null;        //  stage select button;

    /// <summary>
    /// false = Unintialized.
    /// </summary>
    public bool f_Init { get; set; }        // true = Intialized.
    
    /// <summary>
    /// Get a TitleManager entity instance.
    /// </summary>
    public static TitleManager Instance
    {
        // Logs an error and returns null if no TitleManager exists in the scene.
        get
        {
            if(instance == null)
            {
                instance = (TitleManager)FindObjectOfType(typeof(TitleManager));

                if(instance == null)
                {
                    PlatformSetUp.DebugLogDispError("TitleManager Instance Error");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Reset per instance, so a freshly loaded title scene runs Init again.
    /// </summary>
    private void Awake()
    {
        f_Init = false;
    }
    

    #region Init.
    /// <summary>
    /// Call initialization once when appropriate.
    /// </summary>
    public void Init()
    {
        // Later calls do nothing until f_Init is cleared, so the BGM and stage data are not
        // restarted by repeat calls.
        if (!f_Init)
        {
            if (SystemEngine.Instance.Sound_On)
            {
                SoundManager.Instance.PlayBGM(BGM_TAG.BGM, 0f);
            }

            GameMainManager.Instance.InitStageData();
            
            TitleSceneShow();
            AboutSceneHide();
            SelectSceneHide();

            f_Init = true;
        }                
    }
    #endregion

    #region Open/Close.
    public void TitleSceneShow()
    {
        if (TitleSceneObj != null)
        {
            TitleSceneObj.active = true;
            TitleSceneObj.SetActiveRecursively(true);

            // SelectFillterObj must be assigned whenever TitleSceneObj is, because it is used
            // without a null check.
            bool FillterFlag = GameMainManager.Instance.f_StageSelectFillter;           // Select Fillter is ON -> true, OFF -> false;
            SelectFillterObj.active = FillterFlag;
            SelectFillterObj.SetActiveRecursively(FillterFlag);      // Fillter Object Active change.
        }
    }

    public void AboutSceneShow()
    {
        if (AboutSceneObj != null)
        {
            AboutSceneObj.active = true;
            AboutSceneObj.SetActiveRecursively(true);
        }
    }

    public void SelectSceneShow()
    {
        if (SelectSceneObj != null)
        {
            SelectSceneObj.active = true;
            SelectSceneObj.SetActiveRecursively(true);

            // Example: flags [true, false, true] show buttons 0 and 2 and hide button 1. Buttons
            // past the list's count are left as they are, and null entries are skipped.
            for (int i = 0; i < GameMainManager.Instance.StageClearFlagList.Count; i++)
            {
                if (GameMainManager.Instance.StageClearFlagList[i])
                {
                    if (SelectBtnObj[i] != null)
                    {
                        SelectBtnObj[i].active = true;
                        SelectBtnObj[i].SetActiveRecursively(true);
                    }
                }
                else
                {
                    if (SelectBtnObj[i] != null)
                    {
                        SelectBtnObj[i].active = false;
                        SelectBtnObj[i].SetActiveRecursively(false);
                    }
                }
                
            }
        }
    }

    public void TitleSceneHide()
    {
        if (TitleSceneObj != null)
        {
            TitleSceneObj.active = false;
            TitleSceneObj.SetActiveRecursively(false);
        }
    }

    public void AboutSceneHide()
    {
        if (AboutSceneObj != null)
        {
            AboutSceneObj.active = false;
            AboutSceneObj.SetActiveRecursively(false);
        }
    }

    public void SelectSceneHide()
    {
        if (SelectSceneObj != null)
        {
            SelectSceneObj.active = false;
            SelectSceneObj.SetActiveRecursively(false);
        }
    }
    #endregion

    #region  Selct
    /// <summary>
    /// Select Stage click Event.
    /// </summary>
    public void OnSelectStage(int StageNum)
    {
        if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop)
        {
            return;
        }
        // Clicks are ignored while the system is stopped or while ProgressStateNumber is anything
        // other than -1.
        if (SystemEngine.Instance.ProgressStateNumber != -1)
        {
            return;
        }

        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        // Clearing f_Init makes GameMainManager.Init run its full setup again before the game
        // scene is requested.
        GameMainManager.Instance.f_Init = false;
        GameMainManager.Instance.Init();

        SystemEngine.Instance.NextGameSceneNum = StageMenuScene.GAME;
        SystemEngine.Instance.SceneChange(false);

        // The stage is set in the same call, after the scene change has been requested.
        GameMainManager.Instance.OnSelectStage(StageNum);
    }
    #endregion

    #region  OnButtonEvent
    /// <summary>
    /// EventId is an EVENT_TAG value passed as int. An unknown id still plays the button sound but
    /// does nothing else.
    /// </summary>
    public void OnEvent(int EventId)
    {
        if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop)
        {
            return;
        }
        if(SystemEngine.Instance.ProgressStateNumber != -1)
        {
            return;
        }

        // WebViewer使用時に、WebViewerがオープンしていた時は、タイトル画面でのクリック処理は無効化。
        if (SystemEngine.Instance.WebViewer_PluginOn && WebMediator.IsVisible())
        {
            return;
        }

        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        switch (EventId)
        {
            // Same path as OnSelectStage with stage 0, except that it is also subject to the
            // WebViewer check above.
            case (int)EVENT_TAG.START:

                GameMainManager.Instance.f_Init = false;
                GameMainManager.Instance.Init();

                SystemEngine.Instance.NextGameSceneNum = StageMenuScene.GAME;
                SystemEngine.Instance.SceneChange(false);

                GameMainManager.Instance.OnSelectStage(0);
                break;

            // Each panel event shows one panel and hides the other two.
            case (int)EVENT_TAG.About:                
                TitleSceneHide();
                AboutSceneShow();
                SelectSceneHide();
                break;

            case (int)EVENT_TAG.Infomation:
                SystemEngine.Instance.OpenOfficialSite(true);               // Official Site open conmmand.
                break;

            case (int)EVENT_TAG.BackTitle:
                // Going back also refreshes the filter object from f_StageSelectFillter through
                // TitleSceneShow.
                TitleSceneShow();
                AboutSceneHide();
                SelectSceneHide();
                break;

            case (int)EVENT_TAG.TWITTER:
                SystemEngine.Instance.TweetBtn();                           // Tweet.
               break;

            case (int)EVENT_TAG.LINE:
                SystemEngine.Instance.LINEBtn();                            // Send to LINE.
                break;
            case (int)EVENT_TAG.Select:
                TitleSceneHide();
                AboutSceneHide();
                SelectSceneShow();
                break;
        }
    }

    #endregion
}
