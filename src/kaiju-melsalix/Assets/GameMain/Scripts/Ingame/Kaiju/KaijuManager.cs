/*
 * Drives a kaiju that advances along local x in steps while the map scroll is locked, and reacts
 * to its collisions. Update runs Move, TargetCountUp, BeamEffectUpdate and EndCheck in that order
 * each frame, sharing TargetPosX, f_Move and f_BeamEffect. Init must run before play to set the
 * start position and target. Once BeamHitEffect sets f_BeamEffect, movement stops, the hit
 * object's x scale shrinks, and the kaiju is destroyed when its world x falls below -400.
 */
using UnityEngine;

public class KaijuManager : MonoBehaviour
{
    //--------------------------
    // Component
    private Transform trs;
    //--------------------------
    // Member
    private float StartPosX = -150f;
    /// <summary>
    /// Local x units per second. From StartVec x -350 to the first target StartPosX -150, the first
    /// advance takes 200 / 25 = 8 seconds.
    /// </summary>
    private float MoveSpeed = 25.0f;
    /// <summary>
    /// Local x where Move halts. TargetCountUp raises it by 30 per step, or to 670 on game over.
    /// </summary>
    private float TargetPosX;
    private Vector3 StartVec = new Vector3(-350f,-112f,0.0f);
    /// <summary>
    /// Cached in Awake. It is disabled when a tk2dCC object is hit, so later contacts stop.
    /// </summary>
    private CapsuleCollider CC;
    //--------------------------
    // Flag Control
    private bool f_Move = true;
    /// <summary>
    /// Once set, Move and TargetCountUp return early, and BeamEffectUpdate and EndCheck start
    /// working. Only Init clears it.
    /// </summary>
    private bool f_BeamEffect;
    //--------------------------
    // Attach Param
    public GameObject BeamHitObj;
    //--------------------------
    //--------------------------
    #region MonoBehavior Function
    void Awake()
    {
        trs = transform;
        CC = (CapsuleCollider)gameObject.GetComponent("CapsuleCollider");
    }

    void Start ()
    {
    }

    void Update ()
    {
        // Move consumes the target set by TargetCountUp on the previous frame. EndCheck runs last,
        // so a destroyed kaiju does nothing more this frame.
        Move();
        TargetCountUp();
        BeamEffectUpdate();
        EndCheck();
    }

    void OnCollisionEnter(Collision collision)
    {
        // No contact handling while stopped or cleared. Beam objects are ignored entirely.
        if(GameMainManager.Instance.f_GameStop || GameMainManager.Instance.f_GameClear) return;
        if(collision.gameObject.GetComponent("BeamManager")) return;

        // Touching a tk2dCC object sets game over, turns off this collider, and pushes the kaiju
        // back to z 20.
        if(collision.gameObject.GetComponent("tk2dCC"))
        {
            GameMainManager.Instance.f_GameOver = true;
            if(CC != null) CC.enabled = false;
            Vector3 vec = trs.localPosition;
            vec.z = 20.0f;      // カイジュウサンドウィッチ状態用
            trs.localPosition = vec;
            return;
        }
        else{
            // Any other object becomes a falling body. A Rigidbody is added if absent, or the
            // existing one is reused.
            if(collision.gameObject.GetComponent("Rigidbody") == null)
            {
                Rigidbody rig = (Rigidbody)collision.gameObject.AddComponent("Rigidbody");
                if(rig)
                {
                    rig.useGravity = true;
                    // The body can move only in the x-y plane and can spin only about z.
                    rig.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    rig = null;
                }
                // Only objects that got a new Rigidbody have their MapTipManager disabled.
                if(collision.gameObject.GetComponent("MapTipManager") != null)
                {
                    MapTipManager mtm = (MapTipManager)collision.gameObject.GetComponent("MapTipManager");
                    mtm.enabled = false;
                    mtm = null;
                }
            }else{
                Rigidbody rig = (Rigidbody)collision.gameObject.GetComponent("Rigidbody");
                if(rig)
                {
                    rig.useGravity = true;
                    rig.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    rig = null;
                }
                // Objects that already had a Rigidbody have their EnemyManager disabled instead.
                if(collision.gameObject.GetComponent("EnemyManager") != null)
                {
                    EnemyManager em = (EnemyManager)collision.gameObject.GetComponent("EnemyManager");
                    em.enabled = false;
                    em = null;
                }
            }
        }
    }

    /// <summary>
    /// Same handling as OnCollisionEnter, applied on every frame of contact, plus the z shift
    /// below.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if(GameMainManager.Instance.f_GameStop || GameMainManager.Instance.f_GameClear) return;
        if(collision.gameObject.GetComponent("BeamManager")) return;

        if(collision.gameObject.GetComponent("tk2dCC"))
        {
            GameMainManager.Instance.f_GameOver = true;
            if(CC != null) CC.enabled = false;
            Vector3 vec = trs.localPosition;
            vec.z = 20.0f;      // カイジュウサンドウィッチ状態用
            trs.localPosition = vec;
            return;
        }
        else{
            if(collision.gameObject.GetComponent("Rigidbody") == null)
            {
                Rigidbody rig = (Rigidbody)collision.gameObject.AddComponent("Rigidbody");
                if(rig)
                {
                    rig.useGravity = true;
                    rig.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    rig = null;
                }
                if(collision.gameObject.GetComponent("MapTipManager") != null)
                {
                    MapTipManager mtm = (MapTipManager)collision.gameObject.GetComponent("MapTipManager");
                    mtm.enabled = false;
                    mtm = null;
                }
            }else{
                Rigidbody rig = (Rigidbody)collision.gameObject.GetComponent("Rigidbody");
                if(rig)
                {
                    rig.useGravity = true;
                    rig.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    rig = null;
                }
                if(collision.gameObject.GetComponent("EnemyManager") != null)
                {
                    EnemyManager em = (EnemyManager)collision.gameObject.GetComponent("EnemyManager");
                    em.enabled = false;
                    em = null;
                }
            }
        }
        // The touched object goes to z -10, away from the kaiju's z 20 set on game over.
        Transform objTrs = collision.gameObject.transform;
        Vector3 objVec = objTrs.transform.localPosition;
        objVec.z = -10.0f;      // カイジュウサンドウィッチ状態用
        objTrs.transform.localPosition = objVec;
        objTrs = null;
    }

    /// <summary>
    /// Same as OnCollisionStay. The object is also returned to the Default layer as it separates.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if(GameMainManager.Instance.f_GameStop || GameMainManager.Instance.f_GameClear) return;
        if(collision.gameObject.GetComponent("BeamManager")) return;

        if(collision.gameObject.GetComponent("tk2dCC"))
        {
            GameMainManager.Instance.f_GameOver = true;
            if(CC != null) CC.enabled = false;
            Vector3 vec = trs.localPosition;
            vec.z = 20.0f;      // カイジュウサンドウィッチ状態用
            trs.localPosition = vec;
            return;
        }
        else{
            if(collision.gameObject.GetComponent("Rigidbody") == null)
            {
                Rigidbody rig = (Rigidbody)collision.gameObject.AddComponent("Rigidbody");
                if(rig)
                {
                    rig.useGravity = true;
                    rig.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    rig = null;
                }
                if(collision.gameObject.GetComponent("MapTipManager") != null)
                {
                    MapTipManager mtm = (MapTipManager)collision.gameObject.GetComponent("MapTipManager");
                    mtm.enabled = false;
                    mtm = null;
                }
            }else{
                Rigidbody rig = (Rigidbody)collision.gameObject.GetComponent("Rigidbody");
                if(rig)
                {
                    rig.useGravity = true;
                    rig.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    rig = null;
                }
                if(collision.gameObject.GetComponent("EnemyManager") != null)
                {
                    EnemyManager em = (EnemyManager)collision.gameObject.GetComponent("EnemyManager");
                    em.enabled = false;
                    em = null;
                }
            }
        }
        Transform objTrs = collision.gameObject.transform;
        Vector3 objVec = objTrs.transform.localPosition;
        objVec.z = -10.0f;      // カイジュウサンドウィッチ状態用
        objTrs.transform.localPosition = objVec;
        objTrs = null;
        collision.gameObject.layer = LayerMask.NameToLayer("Default");
    }
    #endregion
    //--------------------------
    //--------------------------
    #region Original Function
    // Public
    public void Init()
    {
        // Parents to the Enemy layer transform, places at StartVec with target -150, hides the hit
        // object and resets both flags, so a reused kaiju starts over.
        name = "Kaiju";
        trs.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Enemy);
        this.gameObject.layer = LayerMask.NameToLayer("EnemyLayer");
        trs.localPosition = Vector3.zero;
        trs.localPosition = StartVec;
        TargetPosX = StartPosX;
        if(BeamHitObj != null)
        {
            BeamHitObj.active = false;
            BeamHitObj.SetActiveRecursively(false);
        }
        f_BeamEffect = false;
        f_Move = true;
    }
    /// <summary>
    /// Shows BeamHitObj sized and placed at hitPos's height, then freezes the kaiju's own movement.
    /// </summary>
    public void BeamHitEffect(Transform hitPos)
    {
        if(BeamHitObj != null)
        {
            BeamHitObj.active = true;
            BeamHitObj.SetActiveRecursively(true);
        }
        Transform objTrs = BeamHitObj.transform;
        Vector3 objVec = objTrs.localPosition;
        // Takes hitPos's scale and y only. The hit object keeps its own x and z.
        objTrs.localScale = hitPos.localScale;
        objVec.y = hitPos.localPosition.y;
        objTrs.localPosition = objVec;

        // Assigning parent keeps the world position. From here the kaiju's world x follows the
        // Stage layer transform, which EndCheck watches.
        trs.parent = GameMainManager.Instance.GetLayerTrans(GameMainManager.GameLayerTag.Stage);
        f_BeamEffect = true;
    }
    //--------------------------

    // Private
    private void Move()
    {
        // Needs the game started and not stopped or cleared.
        if(!GameMainManager.Instance.f_GameStart 
            || GameMainManager.Instance.f_GameStop || GameMainManager.Instance.f_GameClear) return;
        if(f_BeamEffect) return;

        if(f_Move)
        {
            Vector3 vec = trs.localPosition;
            // At 60 fps, deltaTime is about 0.0167, so x gains about 0.42 per frame. Overshooting
            // TargetPosX clamps x to it and ends the step.
            vec.x += MoveSpeed * Time.deltaTime;
            if(vec.x > TargetPosX)
            {
                vec.x = TargetPosX;
                f_Move = false;
            }
            // Tests the position from before this frame's step, so destruction comes the frame
            // after x passes 640.
            if(trs.localPosition.x > 640.0f) Destroy(gameObject);
            trs.localPosition = vec;
        }
    }
    /// <summary>
    /// Starts a new step only when the kaiju is stationary and MapManager reports the scroll
    /// locked.
    /// </summary>
    private void TargetCountUp()
    {
        if(f_BeamEffect) return;
        if(GameMainManager.Instance.f_GameOver)
        {
            // Falls through to the lines below, so the target becomes 640 + 30 = 670 each frame.
            // Move then carries the kaiju past 640, where it is destroyed.
            TargetPosX = 640f;
            f_Move = true;
        }else if (GameMainManager.Instance.f_GameStop || GameMainManager.Instance.f_GameClear
                || f_Move || !MapManager.Instance.f_scrollLock) return;
        f_Move = true;
        // Each step is 30 units. At 25 units per second that is 1.2 seconds of movement.
        TargetPosX += 30.0f;
    }
    /// <summary>
    /// Shrinks the hit object's x scale by 1 per second, floored at 0. A scale of 1.5 vanishes
    /// after 1.5 seconds.
    /// </summary>
    public void BeamEffectUpdate()
    {
        if(!f_BeamEffect) return;

        Transform objTrs = BeamHitObj.transform;
        Vector3 objVec = objTrs.localScale;
        if(objVec.x > 0)
        {
            objVec.x -= Time.deltaTime;
            if(objVec.x < 0) objVec.x = 0;
        }
        objTrs.localScale = objVec;
    }
    /// <summary>
    /// Checks world position, not local, because the kaiju is parented to the Stage layer after the
    /// hit.
    /// </summary>
    public void EndCheck()
    {
        if(!f_BeamEffect) return;

        if(trs.transform.position.x < -400.0f)
        {
            Death();
        }
    }
    #endregion
    //--------------------------
    //--------------------------
    #region Death Function
    public void Death()
    {
        // Logs before destroying.
        SystemEngine.Instance.Log("Kaiju Death");
        Destroy(this.gameObject);
    }
    #endregion
    //--------------------------
}
