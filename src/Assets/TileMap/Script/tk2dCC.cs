/*
 * Drives the player in a side-scroller. Each physics step, it casts lines around a configurable
 * box to find the ground and any walls ahead or behind. It then moves the transform directly from
 * accumulated force, rather than letting the Rigidbody move it. v3Force acts as the running
 * velocity and v3Velocity as a one-step push folded into it, and together they set
 * trs.localPosition. Jump input arrives through OnJump or the button flags, while GearCountUp in
 * Update locks, releases and speeds up MapManager's scroll. State is shared through
 * GameMainManager flags: once f_GameOver is set, Move stops and GameOverChecker plays a
 * rise-and-fall sequence before showing the game-over window.
 */
using UnityEngine;
using System.Collections;

public class tk2dCC : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance; it holds whichever tk2dCC FindObjectOfType returns.
    /// </summary>
    protected static tk2dCC instance;
    public enum JUMPTYPE
    {
        FIXED_LENGTH,               // Jump distance fixed.
        VARIABLE_LENGTH             // Jump distance variable.
    }

    public bool DebugDisp_GroundLine;                                       // DebugLine display ON/OFF.
    public bool DebugDisp_ForwardLine;

    [SerializeField]
    private Vector3 RectAngleCenterPositon;                         // RectAngle Center position.                       

    [SerializeField]
    private Vector2 v2LeftTop;                                      // RectAngle Left Top position.

    [SerializeField]
    private Vector2 v2RightBottom;                                  // RectAngle Right Bottom position.

    /// <summary>
    /// Subtracted from v3Force.y once per airborne fixed step. With a 0.02 s step, this is 19.62
    /// units/s lost per step, about 981 units/s².
    /// </summary>
    private float Gravity = 19.62f;                                 // Gravity.

    /// <summary>
    /// Reset to 0 only on a step that finds ground with no pending jump. OnJump refuses further
    /// jumps once the count reaches JumpMaxCount, so a JumpMaxCount of 2 allows one air jump.
    /// </summary>
    private int JumpCount = 0;                                      // Count of jump.

    [SerializeField]
    private int JumpMaxCount;                                       // Maximum of jump time.

    /// <summary>
    /// Example: 400 units/s upward takes 400 / 19.62 ≈ 20 steps of Gravity to cancel, about 0.4 s
    /// of rise with a 0.02 s step.
    /// </summary>
    private float JumpForce = 400f;                                 // Jump force.

    [SerializeField]
    private JUMPTYPE JumpCalculationType;                           // Jump Calculation Type.

    /// <summary>
    /// Running velocity: each fixed step adds v3Force × fixedDeltaTime to localPosition.
    /// </summary>
    private Vector3 v3Force = Vector3.zero;                         // force vector.

    /// <summary>
    /// A single-step push: Move adds it to v3Force scaled by fixedDeltaTime, then clears it.
    /// </summary>
    private Vector3 v3Velocity = Vector3.zero;                      // velocity.

    /// <summary>
    /// The x the player is pulled toward on normal stages while the scroll is unlocked; the special
    /// stage uses 0 instead.
    /// </summary>
    private float StartPosX = -80f;                                 // Adjustment

    /// <summary>
    /// After the map stops scrolling, PostionAjustUpdate pushes the player right until x reaches
    /// this value, then sets f_GameOver.
    /// </summary>
    private float EndPosX = 200f;                                   // Adjustment

    private float Accel = 600f;                                     // Main Update Adjustment.

    private float StartAccel = 2000f;                               // Acceleration at the start.

    private float GoalAccel = 3500f;

    /// <summary>
    /// The scroll speed restored when GearCountUp releases a scroll lock.
    /// </summary>
    private float minScroolSpeed = 1f;

    /// <summary>
    /// Set by OnJump so that the jump force survives the step in which GroundCheck still touches
    /// the ground; that step then clears it.
    /// </summary>
    private bool f_Jump = false;                                    // Jump flag.

    /// <summary>
    /// Seconds of Update time between speed-ups in GearCountUp.
    /// </summary>
    private float GearUpRate = 1f;                                  // Count up rate.

    private float GearUpSpeedRate = 0.5f;                           // Speed up rate(float).

    private float GearUpCount = 0f;                                 // Speed up count.

    /// <summary>
    /// GameOverChecker stage: 0 starts the sequence, 1 falls, and 2 or above does nothing.
    /// </summary>
    private int GameOverAct = 0;                                    // GameOver action switch/

    /// <summary>
    /// Set on button down or auto-fire and cleared on button up; only VARIABLE_LENGTH reads it.
    /// </summary>
    private bool isJumpBtnPush = false;
  
    #region  Property
    public tk2dSprite sprite { get; set; }
    public tk2dSpriteAnimator animator { get; set; }
    public Transform trs { get; set; }
    public bool isGround { get; set; }
    public Camera mainCamera { get; set; }
    public Rigidbody Rigid { get; set; }
    public BoxCollider BC { get; set; }
    public tk2dBtnManagerEx JumpBtnObj { get; set; }
    public bool f_MapScroolEnd { get; set; }                                   // End of sprite scrolling.

    /// <summary>
    /// Get a tk2dCC entity instance (Singleton pattern).
    /// </summary>
    public static tk2dCC Instance
    {
        // Finds the instance lazily. If none exists, it logs an error and returns null, so callers
        // that dereference the result fail.
        get
        {
            if (instance == null)
            {
                instance = (tk2dCC)FindObjectOfType(typeof(tk2dCC));
                if (instance == null)
                {
                    PlatformSetUp.DebugLogDispError("tk2dCC Instance Error");
                }
            }

            return instance;
        }
    }
    #endregion

    private void Awake()
    {
        Init();
    }


    #region Init.
    public void Init()
    {
        // This is a global physics setting and affects every Rigidbody in the scene.
        Physics.bounceThreshold = 2.0f;                                         // Threshold.

        if (GetComponent("tk2dSprite") != null)
        {
            sprite = (tk2dSprite)GetComponent("tk2dSprite");
        }

        if (GetComponent("tk2dSpriteAnimator") != null)
        {
            animator = (tk2dSpriteAnimator)GetComponent("tk2dSpriteAnimator");
        }

        if (GetComponent("Rigidbody") != null)
        {
            Rigid = (Rigidbody)GetComponent("Rigidbody");
        }
        
        if(GetComponent("BoxCollider") != null)
        {
            BC = (BoxCollider)GetComponent("BoxCollider");
        }

        if (BC != null)
        {
            BC.enabled = true;
        }

        if (sprite != null)
        {
            sprite.renderer.enabled = true;
        }

        // Requires a Rigidbody on this object, because unlike the other components Rigid is used
        // without a null check.
        Rigid.WakeUp();
        mainCamera = Camera.mainCamera;

        // Resets motion, game-over stage and flags, so Init can restart the player, including
        // after GameClear or GameOverCall have deactivated it.
        trs = transform;
        v3Velocity = Vector3.zero;
        v3Force = Vector3.zero;
        GameOverAct = 0;

        GearUpCount = 0f;
        isGround = false;

        f_MapScroolEnd = false;
        f_Jump = false;

        gameObject.active = true;
        gameObject.SetActiveRecursively(true);
}

    #endregion

    private void Start()
    {

    }

    private void Update()
    {
        GearCountUp();
    }

    /// <summary>
    /// Move runs before the side checks, and GameOverChecker runs last, so a game over set during
    /// this step starts its sequence on the same step.
    /// </summary>
    private void FixedUpdate()
    {
        Move();
        BackHitCheck();
        GameOverChecker();      // GameOver Check.
    }

    #region Player Move function.

    #region Player Move function.
    /// <summary>
    /// Player Move Function.
    /// </summary>
    public void Move()
    {
        // Returns on game over and leaves all motion to GameOverChecker.
        if (GameMainManager.Instance.f_GameStop || GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear)
        {
            return;
        }

        // Runs first because it sets isGround, and can also set f_GameOver when the player stands
        // on a TipID 9999 tip.
        GroundCheck();

        // Being pushed left of x = -300, for example while held against a wall, ends the game.
        if (trs.localPosition.x < -300f)
        {
            GameMainManager.Instance.f_GameOver = true;
            return;
        }

        switch (JumpCalculationType)
        {
            case JUMPTYPE.FIXED_LENGTH:
            #region Type I
                    
                    // Physics velocity is discarded every step, so motion comes only from v3Force
                    // written to the transform.
                    Rigid.velocity = Vector3.zero;

                    if (!isGround)
                    {
                        v3Force += Vector3.down *Gravity;
                    }
                    else
                    {
                        // Landing case: PostionAjustUpdate fills v3Velocity, then v3Force is
                        // zeroed, so the step below leaves v3Force = v3Velocity × fixedDeltaTime.
                        // Example: Accel 600 with a 0.02 s step gives 12 units/s, a move of 0.24
                        // units per step.
                        if (!f_Jump)
                        {
                            PostionAjustUpdate();

                            JumpCount = 0;
                            v3Force = Vector3.zero;
                    }
                        else
                        {
                            // A jump was just issued while the ground line still hits, so the
                            // upward force is kept this step and the flag is cleared for normal
                            // landing next time.
                            f_Jump = false;
                        }
                    }

                    v3Force += v3Velocity * Time.fixedDeltaTime;
                    v3Velocity = Vector3.zero;
                    trs.localPosition += v3Force * Time.fixedDeltaTime;
                    break;
            #endregion

            case JUMPTYPE.VARIABLE_LENGTH:
            #region Type Ⅱ

                    Rigid.velocity = Vector3.zero;

                    // JumpBtnObj is read only while the button flag is set, so it must be assigned
                    // before jump input arrives in this mode. Gravity applies when the button is
                    // up or has been held longer than 0.3.
                    if (!isJumpBtnPush || JumpBtnObj.PressedTime > 0.3f)
                    {
                        if (!isGround)
                        {
                            v3Force += Vector3.down * Gravity;
                        }
                        else
                        {
                            if (!f_Jump)
                            {
                                PostionAjustUpdate();
                                JumpCount = 0;
                                v3Force = Vector3.zero;
                            }
                            else
                            {
                                f_Jump = false;
                            }
                        }
                    }
                    else
                    {
                        // GroundCheck earlier in this step may already have set f_GameOver.
                        if (!GameMainManager.Instance.f_GameOver)
                        {
                            if (JumpBtnObj.PressedTime <= 0.3f)
                            {
                                PostionAjustUpdate();
                                // While the button is held, upward force grows by Gravity each
                                // step instead of falling, so a longer press (up to 0.3) gives a
                                // higher rise.
                                v3Force += Vector3.up * Gravity;
                                v3Velocity = Vector3.zero;
                            }
                        }
                    }

                    v3Force += v3Velocity * Time.fixedDeltaTime;
                    v3Velocity = Vector3.zero;
                    trs.localPosition += v3Force * Time.fixedDeltaTime;

                    break;
            #endregion

        }
    }
    #endregion

    #region  OnJump.
    /// <summary>
    /// Jump function.
    /// </summary>
    public void OnJump()
    {
        if (GameMainManager.Instance.f_GameStop || GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear)
        {
            return;
        }

        // Only FIXED_LENGTH is handled here. In VARIABLE_LENGTH this call does nothing, and rising
        // comes from the button flags read in Move.
        switch (JumpCalculationType)
        {
            #region Type FIXED_LENGTH.

            case JUMPTYPE.FIXED_LENGTH:

                SystemEngine.Instance.Log("Jump Call");

                // Each jump adds to whatever v3Force already holds. For example, a jump made while
                // falling at -200 leaves +200, half the lift of a jump from rest.
                if (JumpCount < JumpMaxCount)
                {

                    if (SystemEngine.Instance.Sound_On)
                    {
                        SoundManager.Instance.SEPlay(SE_TAG.Jump, false);
                    }

                    f_Jump = true;
                    SystemEngine.Instance.Log("Jump!");
                    v3Force += Vector3.up * JumpForce;

                    // While the map scrolls, jumps are purely vertical: horizontal force and any
                    // pending push are cleared. After f_MapScroolEnd, horizontal speed is kept.
                    if (!f_MapScroolEnd)
                    {
                        v3Force.x = 0f;
                        v3Velocity = Vector3.zero;
                    }

                    JumpCount++;
                    isGround = false;
                }
                break;
            #endregion

        }
    }

    public void OnJumpBtnDown()
    {
        isJumpBtnPush = true;
    }

    public void OnJumpBtnPress()
    {
    }

    public void OnJumpBtnAutoFire()
    {
        isJumpBtnPush = true;
    }

    public void OnJumpBtnUp()
    {
        isJumpBtnPush = false;
    }
    #endregion

    #region PostionAjustUpdate.
    /// <summary>
    /// Called from Move on grounded steps, and in VARIABLE_LENGTH while the jump is held. It adds a
    /// horizontal push to v3Velocity and can set game flags.
    /// </summary>
    private void PostionAjustUpdate()
    {
        // While the scroll is unlocked, the player is pulled toward a target x: 0 on the special
        // stage, StartPosX otherwise. Exactly at the target, no push is applied and the game does
        // not start.
        if (!MapManager.Instance.f_scrollLock)
        {
            Debug.Log("StageNumber:" + GameMainManager.Instance.StageNumber.ToString());

            if (GameMainManager.Instance.StageNumber == GameMainManager.Instance.GetSPStageNum())
            {
                if (trs.localPosition.x < 0f)
                {
                    // Before the game starts, the larger StartAccel is used: 2000 × 0.02 = 40
                    // units/s on a landing step, against 12 with Accel.
                    if (GameMainManager.Instance.f_GameStart)
                    {
                        v3Velocity += Vector3.right * Accel;
                    }
                    else
                    {
                        v3Velocity += Vector3.right * StartAccel;
                    }
                }

                if (trs.localPosition.x > 0f)
                {
                    v3Velocity += Vector3.left * Accel;
                    
                    if (trs.localPosition.x < 0f)
                    {
                        Vector3 Pos = trs.localPosition;
                        Pos.x = 0f;

                        v3Velocity = Vector3.zero;
                    }

                    // The first time the player is right of the target before the start, the game
                    // starts and the scroll locks. GearCountUp releases that lock on its next run.
                    if (!GameMainManager.Instance.f_GameStart)
                    {
                        GameMainManager.Instance.f_GameStart = true;
                        MapManager.Instance.f_scrollLock = true;
                    }
                }
            }
            else
            {
                #region  Start Pos function.

                if (trs.localPosition.x < StartPosX)
                {
                    if (GameMainManager.Instance.f_GameStart)
                    {
                        v3Velocity += Vector3.right * Accel;
                    }
                    else
                    {
                        v3Velocity += Vector3.right * StartAccel;
                    }
                }

                if (trs.localPosition.x > StartPosX)
                {
                    v3Velocity += Vector3.left * Accel;

                    if (trs.localPosition.x < StartPosX)
                    {
                        Vector3 Pos = trs.localPosition;
                        Pos.x = StartPosX;

                        v3Velocity = Vector3.zero;
                    }

                    if (!GameMainManager.Instance.f_GameStart)
                    {
                        GameMainManager.Instance.f_GameStart = true;
                        MapManager.Instance.f_scrollLock = true;
                    }
                }
                #endregion
            }
        }
        else
        {
            // With the scroll locked, only the end-of-map run-out acts. Example: MoveSpeedX 1
            // gives a push of 3500 + 100 = 3600.
            if (f_MapScroolEnd)
            {
                #region  End Pos function.

                if (trs.localPosition.x < EndPosX)
                {
                    v3Velocity += Vector3.right * (GoalAccel + MapManager.Instance.MoveSpeedX * 100f);
                }
                else
                {
                    // Reaching EndPosX sets f_GameOver, which halts Move and starts
                    // GameOverChecker.
                    GameMainManager.Instance.f_GameOver = true;
                }
                #endregion
            }
        }
    }
    #endregion

    #region  GearCountUp.
    /// <summary>
    /// Runs in Update, so its timer uses the frame deltaTime, not the fixed step.
    /// </summary>
    public void GearCountUp()
    {
        if (!GameMainManager.Instance.f_GameStart || GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameStop)
        {
            return;
        }

        // A wall ahead stops scrolling and resets the speed-up timer. The next clear frame
        // restarts scrolling at minScroolSpeed, so any built-up speed is lost.
        if (ForwardHitCheck())
        {
            SystemEngine.Instance.Log("ForwardHit");

            MapManager.Instance.MoveSpeedX = 0f;
            
            MapManager.Instance.f_scrollLock = true;

            GearUpCount = 0f;
            return;
        }

        // This also releases the lock set when the game starts, but never after the map has
        // finished scrolling.
        if (MapManager.Instance.f_scrollLock && !f_MapScroolEnd)
        {
            MapManager.Instance.f_scrollLock = false;

            MapManager.Instance.MoveSpeedX = minScroolSpeed;
        }

        // The counter passes GearUpRate on one frame and SpeedUp runs on the next, after which the
        // counter restarts from 0. At 60 fps this is roughly every 61 frames.
        if (GearUpCount < GearUpRate)
        {
            GearUpCount += Time.deltaTime;
        }
        else
        {
            MapManager.Instance.SpeedUp(GearUpSpeedRate);

            GearUpCount = 0f;
        }
    }
    #endregion
    #endregion

    #region Collision function.

    #region GroundCheck.
    public void GroundCheck()
    {
        if (GameMainManager.Instance.f_GameOver)
        {
            return;
        }

        // The difference serves as half extents around vCenter. Example: v2LeftTop (0,0) and
        // v2RightBottom (16,24) give a box 32 wide and 48 tall.
        Vector3 SizeHalf = v2RightBottom - v2LeftTop;                           // Half size of a rect angle.
        Vector3 vCenter = trs.position + RectAngleCenterPositon;                // The center position of a rect angle.

        Vector3 LeftTop = new Vector3(vCenter.x - SizeHalf.x, vCenter.y + SizeHalf.y, -200);          // Leftup position.
        Vector3 RightBottom = new Vector3(vCenter.x + SizeHalf.x, vCenter.y - SizeHalf.y, 200);       // RightBottom position.

        RaycastHit Temp;
        LayerMaskNumberSet LMSet = GameMainManager.Instance.LayerNumSet;
        // Builds a bit mask from the layer numbers; for example, Stage 8 and Enemy 9 give 256 |
        // 512 = 768.
        LayerMask HitLayer = ((1 << LMSet.Stage) | (1 << LMSet.Enemy));   // Stage layer/Enemy layer Hit check.
        // The ground line runs along the bottom edge from left to right while crossing z from -200
        // to 200, so it meets tiles at any depth in that range.
        Vector3 LinecastStart = new Vector3(LeftTop.x, RightBottom.y, -200f);        // LineCast start position.

        if (DebugDisp_GroundLine)
        {
            Debug.DrawLine(LeftTop, RightBottom, Color.red);
            Debug.DrawLine(LinecastStart, RightBottom, Color.blue);
        }
        
        if (Physics.Linecast(LinecastStart,RightBottom, out Temp,HitLayer))
        {
            #region　Tip regist.

            // Each hit collider must have a parent, as the child sprites made by
            // MapTipManager.CreateSprite do; a collider with no parent throws here.
            if (Temp.transform.parent.gameObject.GetComponent("MapTipManager") != null)
            {
                MapTipManager MapTip = (MapTipManager)Temp.transform.parent.gameObject.GetComponent("MapTipManager");

                // Tip of one by one prossecing.
                if (MapTip.TipID == 9999)
                {
                    // TipID 9999 marks sentinel tips from CreateSentinelSprite: standing on one
                    // ends the game and locks the scroll.
                    Debug.Log("Game Over");
                    GameMainManager.Instance.f_GameOver = true;
                    MapManager.Instance.f_scrollLock = true;
                }
                else if (MapTip.TipID == (int)Define.MAPTIP.SP)
                {
                    
                }
            }

            #endregion

            // Any hit on these layers counts as ground, including enemies and sentinel tips.
            isGround = true;
        }
        else
        {
            isGround = false;
        }
    }
    #endregion

    /// <summary>
    /// Deactivating the object stops its Update and FixedUpdate until Init reactivates it.
    /// </summary>
    public void GameClear()
    {
        gameObject.active = false;
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Acts only after f_GameOver is set. GameOverAct ensures each stage of the sequence runs in
    /// order.
    /// </summary>
    public void GameOverChecker()
    {
        if (!GameMainManager.Instance.f_GameOver)
        {
            return;
        }

        switch (GameOverAct)
        {
            case 0:
                if (BC != null)
                {
                    BC.enabled = false ;
                }

                if (SystemEngine.Instance.Sound_On)
                {
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.SEPlay(SE_TAG.GameOver, false);
                }

                // The previous force is discarded, so the death hop always starts straight up at
                // JumpForce; this first step moves without gravity.
                v3Force = Vector3.zero;
                v3Force += Vector3.up * JumpForce;
                v3Force.x = 0f;
                trs.localPosition += v3Force * Time.fixedDeltaTime;
               
                GameOverAct++;
                break;

            case 1:
                // Falls under Gravity until y ≤ -250, then hides the sprite and starts the delayed
                // window once. sprite must be non-null here.
                if (trs.localPosition.y > -250f)
                {
                    v3Force += Vector3.down * Gravity;
                    v3Force.x = 0f;
                    trs.localPosition += v3Force * Time.fixedDeltaTime;
                }
                else
                {
                    sprite.renderer.enabled = false;
                    StartCoroutine (GameOverCall());
                    GameOverAct++;
                }
                break;
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time. If the object is deactivated during the wait, Unity stops
    /// the coroutine and the window is never shown.
    /// </summary>
    private IEnumerator GameOverCall()
    {
        yield return new WaitForSeconds(1f);

        GameMainManager.Instance.GameOverWindowShow();

       
        gameObject.active = false;
        gameObject.SetActiveRecursively(false);
     
    }

    /// <summary>
    /// Forward Collision check.
    /// </summary>
    public bool ForwardHitCheck()
    {
        if( GameMainManager.Instance.f_GameOver)
        {
            return false;
        }

        bool f_Hit = false;

        Vector3 SizeHalf = v2RightBottom - v2LeftTop;       // Half size of a rect angle.
        Vector3 vCenter = trs.position + RectAngleCenterPositon;                // The center position of a rect angle.

        Vector3 LeftTop = new Vector3(vCenter.x - SizeHalf.x, vCenter.y + SizeHalf.y, -200f);          // Leftup position.
        Vector3 RightBottom = new Vector3(vCenter.x + SizeHalf.x, vCenter.y - SizeHalf.y, 200f);       // RightBottom position.

        RaycastHit Temp;
        LayerMaskNumberSet LMSet = GameMainManager.Instance.LayerNumSet;
        LayerMask HitLayer = ((1 << LMSet.Stage) | (1 << LMSet.Enemy));   // Stage layer/Enemy layer Hit check.

        // Two probes run along z at the right edge: one at centre height and one 0.2 × SizeHalf.y
        // below it, and the second is tried only if the first misses. Example: SizeHalf.y 24 puts
        // them at vCenter.y and vCenter.y - 4.8.
        Vector3 LineCastStart = new Vector3(RightBottom.x, RightBottom.y + SizeHalf.y, -200f);
        Vector3 LineCastEnd = new Vector3(RightBottom.x, RightBottom.y + SizeHalf.y, 200f);

        Vector3 LineCastStart2 = new Vector3(RightBottom.x, RightBottom.y + SizeHalf.y * 0.8f, -200f);
        Vector3 LineCastEnd2 = new Vector3(RightBottom.x, RightBottom.y + SizeHalf.y * 0.8f, 200f);

        if (DebugDisp_ForwardLine)
        {
            Debug.DrawLine(LeftTop, RightBottom, Color.red);
            Debug.DrawLine(LineCastStart, LineCastEnd, Color.yellow);
            Debug.DrawLine(LineCastStart2, LineCastEnd2, Color.yellow);
        }
        
        if (Physics.Linecast(LineCastStart,LineCastEnd,out Temp,HitLayer))
        {
            // Unlike GroundCheck, components are looked up on the hit object itself. Touching the
            // goal plays it and deactivates the player, but still counts as a hit.
            if (Temp.transform.GetComponent("GoalManager") != null)
            {
                Debug.Log("Goal Hit !"); 
                GoalManager.Instance.Play(true);
                GameClear();
            }

            f_Hit = true;
            // Objects named "MailBox" and item tips do not block, so the scroll continues through
            // them.
            if (Temp.transform.name == "MailBox")
            {
                f_Hit = false;
            }

            if (Temp.transform.GetComponent("ItemTipManager") != null)
            {
                f_Hit = false;
            }
        }
        else if (Physics.Linecast(LineCastStart2, LineCastEnd2, out Temp, HitLayer))
        {
            if (Temp.transform.GetComponent("GoalManager") != null)
            {
                Debug.Log("Goal Hit !");
                GoalManager.Instance.Play(true); 
                GameClear();
            }

            f_Hit = true;
            if (Temp.transform.name == "MailBox")
            {
                f_Hit = false;
            }

            if (Temp.transform.GetComponent("ItemTipManager") != null)
            {
                f_Hit = false;
            }
        }
        else
        {
            f_Hit = false;
        }

        return f_Hit;
    }

    /// <summary>
    /// Back Collision check.
    /// </summary>
    public bool BackHitCheck()
    {
        if (GameMainManager.Instance.f_GameOver)
        {
            return false;
        }

        bool f_Hit = false;

        Vector3 SizeHalf = v2RightBottom - v2LeftTop;                           // Half size of a rect angle.
        Vector3 vCenter = trs.position + RectAngleCenterPositon;                // The center position of a rect angle.

        Vector3 LeftTop = new Vector3(vCenter.x - SizeHalf.x, vCenter.y + SizeHalf.y, -200);          // Leftup position.
        Vector3 RightBottom = new Vector3(vCenter.x + SizeHalf.x, vCenter.y - SizeHalf.y, 200);       // RightBottom position.
        RaycastHit Temp;
        LayerMaskNumberSet LMSet = GameMainManager.Instance.LayerNumSet;
        LayerMask HitLayer = ((1 << LMSet.Stage) | (1 << LMSet.Enemy));   // Stage layer/Enemy layer Hit check.

        // Same probes as ForwardHitCheck, but at the left edge. Touching an EnemyManager object
        // from behind ends the game; other hits just return true.
        Vector3 LineCastStart = new Vector3(LeftTop.x, RightBottom.y + SizeHalf.y, -200f);
        Vector3 LineCastEnd = new Vector3(LeftTop.x, RightBottom.y + SizeHalf.y, 200f);

        Vector3 LineCastStart2 = new Vector3(LeftTop.x, RightBottom.y + SizeHalf.y * 0.8f, -200f);
        Vector3 LineCastEnd2 = new Vector3(LeftTop.x, RightBottom.y + SizeHalf.y * 0.8f, 200f);

        Debug.DrawLine(LineCastStart,  LineCastEnd, Color.green);
        Debug.DrawLine(LineCastStart2, LineCastEnd2, Color.green);

        if (Physics.Linecast(LineCastStart, LineCastEnd, out Temp, HitLayer))
        {
            if (Temp.transform.GetComponent("EnemyManager") != null)
            {
                GameMainManager.Instance.f_GameOver = true;
            }

            f_Hit = true;
        }
        else if (Physics.Linecast(LineCastStart2, LineCastEnd2, out Temp, HitLayer))
        {
            if (Temp.transform.GetComponent("EnemyManager") != null)
            {
                GameMainManager.Instance.f_GameOver = true;
            }

            f_Hit = true;
        }
        else
        {
            f_Hit = false;
        }

        return f_Hit;
    }
    #endregion

}
