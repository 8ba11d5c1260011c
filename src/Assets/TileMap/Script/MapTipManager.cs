/*
 * Manages one map tip. A tip either uses a tk2dSprite on its own object through Init, or
 * instantiates a sprite prefab from Resources as a child through the Create methods, and can then
 * give that sprite a collider. After a Create method runs, ThisTrs, Sprite and BC all refer to the
 * child sprite object, so MovePos, DispCheck and the collider code act on that child rather than
 * on the tip itself. Each frame DispCheck toggles rendering and the collider by world x, and
 * deactivates tips that pass the left edge. Call Init or a Create method before AttachBoxCollider
 * or MovePos, because both dereference the stored references.
 */
using UnityEngine;

public class MapTipManager : MonoBehaviour
{
    public int		TipID { get; set; }					// Tip ID.
    public bool		Sentinel { get; set; }				// An effect part.
    public tk2dSprite		Sprite { get; set; }		// Sprite.
    public Transform		ThisTrs { get; set; }		// Transform.
    public Rigidbody  ThisRigid { get; set; }      // Rigidbody.
    /// <summary>
    /// Read by AttachBoxCollider: when true, it adds a kinematic Rigidbody with gravity off to the
    /// sprite object.
    /// </summary>
    public bool regidAttach { get; set; }           // Rigidbody control.
    public BoxCollider BC { get; set; }             // Boxcollider
    public bool f_Item { get; set; }                // Item tip?
    
    /// <summary>
    /// Start runs before this object's first Update, not when the component is created. Any
    /// regidAttach or f_Item value set before then is reset to false, although an AttachBoxCollider
    /// call made before Start still sees the earlier value.
    /// </summary>
    private void Start()
    {
        regidAttach = false;
        f_Item = false;
    }

    /// <summary>
    /// Initializes the MapTip.
    /// </summary>  
    /// <param name="ID"> Tip ID.</param>
	public void Init(int ID)
    {
        // Tip preservation.
        ThisTrs = transform;

        // TIP ID Preservation.
        TipID = ID;
        
        // Init only picks up a tk2dSprite that already exists on this object. If there is none,
        // Sprite keeps its previous value (null on a new tip), and DispCheck then skips this tip.
        if (this.gameObject.GetComponent("tk2dSprite") != null)
        {
            Sprite = (tk2dSprite)this.gameObject.GetComponent("tk2dSprite");
        }
        Sentinel = false;
    }

    /// <param name="FilePath">Sprite file path .</param>
    /// <param name="ID">TipID</param>
    public void CreateSprite(string FilePath,int ID,bool f_Sentinel = false)
    {
        // The path must name a prefab that holds a tk2dSprite. The copy becomes a child at the
        // tip's origin, and its transform replaces ThisTrs.
        GameObject SpriteObj = (GameObject)Instantiate(Resources.Load(FilePath));
        SpriteObj.transform.parent = this.transform;
        SpriteObj.transform.localPosition = Vector3.zero;

        ThisTrs = SpriteObj.transform;  //Tip のtransform を保存.

        Sprite = (tk2dSprite)SpriteObj.GetComponent("tk2dSprite");
        
        Sentinel = f_Sentinel;
        TipID = ID;
        // TipID and the sprite id are set to the same number, so ID must be a valid sprite id in
        // the prefab's collection.
        Sprite.spriteId = ID;

        Sprite.name = this.name;
        // The collider is placed on this sprite object, so copying the tip's layer decides whether
        // tk2dCC's layer-masked linecasts can hit it.
        Sprite.gameObject.layer = this.transform.gameObject.layer;
        SpriteObj = null;
    }

    /// <param name="FilePath">Sprite file path .</param>
    /// <param name="TipName">TipName</param>
    public void CreateSprite(string FilePath, string TipName, bool f_Sentinel = false)
    {
        GameObject SpriteObj = (GameObject)Instantiate(Resources.Load(FilePath));
        SpriteObj.transform.parent = this.transform;
        SpriteObj.transform.localPosition = Vector3.zero;

        ThisTrs = SpriteObj.transform;  //Tip のtransform を保存.

        Sprite = (tk2dSprite)SpriteObj.GetComponent("tk2dSprite");
        Sprite.spriteId = Sprite.GetSpriteIdByName(TipName);
        
        Sentinel = f_Sentinel;
        // TipID is read back from the sprite after the name lookup, so both always hold the same
        // id.
        TipID = Sprite.spriteId;

        Sprite.name = this.name;
        Sprite.gameObject.layer = this.transform.gameObject.layer;
        SpriteObj = null;
    }

    /// <summary>
    /// A sentinel keeps the prefab's own sprite id and gets TipID 9999, the value that
    /// tk2dCC.GroundCheck treats as game over when the player stands on it.
    /// </summary>
    public void CreateSentinelSprite(string FilePath)
    {
        GameObject SpriteObj = (GameObject)Instantiate(Resources.Load(FilePath));
        SpriteObj.transform.parent = this.transform;
        SpriteObj.transform.localPosition = Vector3.zero;

        ThisTrs = SpriteObj.transform;  //Tip のtransform を保存.

        Sprite = (tk2dSprite)SpriteObj.GetComponent("tk2dSprite");

        Sentinel = true;
        TipID = 9999;

        Sprite.name = this.name;
        Sprite.gameObject.layer = this.transform.gameObject.layer;
        SpriteObj = null;
    }

    /// <summary>
    /// Attachs the boxCollider component.
    /// </summary>
    /// <param name="PhysicMaterialPath">Physic material path.</param>
    public void AttachBoxCollider(string PhysicMaterialPath = "")
    {
        // Requires Sprite to be set. An existing BoxCollider is reused rather than duplicated.
        if (Sprite.gameObject.GetComponent("BoxCollider") == null)
        {
            Sprite.gameObject.AddComponent("BoxCollider");
        }

        BoxCollider BoxColliderComp = (BoxCollider)Sprite.gameObject.GetComponent("BoxCollider");

        Vector3 Size = BoxColliderComp.size;
        // Only the depth is forced to 32; width and height keep the collider's current values.
        Size.z = 32f;
        BoxColliderComp.size = Size;

        BC = BoxColliderComp;

        if (PhysicMaterialPath != string.Empty)
        {
            PhysicMaterial _PhysicMaterial = Resources.Load(PhysicMaterialPath) as PhysicMaterial;
            BoxColliderComp.material = _PhysicMaterial;
            _PhysicMaterial = null;
        }
        BoxColliderComp = null;

        // An existing Rigidbody is left alone, and in that case ThisRigid is not assigned here.
        if (regidAttach)
        {
            if (Sprite.gameObject.GetComponent("Rigidbody") == null)
            {
                ThisRigid = (Rigidbody)Sprite.gameObject.AddComponent("Rigidbody");
                ThisRigid.useGravity = false;
                ThisRigid.isKinematic = true;
            }
        }        
    }

    /// <summary>
    ///  MapTip Position setup.
    /// </summary>
    /// <param name="X"> X Position.</param>
    /// <param name="Y">Y Position.</param>
    public void MovePos(float X,float Y)
    {
        // Only x and y change; z is kept. After a Create method, this moves the child sprite
        // inside the tip, not the tip object.
        Vector3 P = ThisTrs.localPosition;
        P.x = X;
        P.y = Y;
        ThisTrs.localPosition = P;
    }

    /// <summary>
    /// Destroy this MapTip.
    /// </summary>
    public void Delete()
    {
        // The references are cleared first so that DispCheck returns early if it runs before the
        // queued Destroy calls complete.
        ThisTrs = null;

        if (Sprite != null)
        {
            Destroy(Sprite.gameObject);
            Sprite = null;
        }

        Destroy(this.gameObject);
    }

    private void Update()
    {
        DispCheck();
    }

    public void DispCheck()
    {
        if (Sprite == null || ThisTrs == null)
        {
            return;
        }

        // A tip is visible and collidable for world x in (-384, 640]. For example, at x = 700 it
        // is hidden but stays active, so it reappears once it moves into range.
        if (ThisTrs.position.x > -384f && ThisTrs.position.x <= 640f)
        {
            Sprite.renderer.enabled = true;
            
            if (BC != null)
            {
                BC.enabled = true;
            }
        }
        else if (ThisTrs.position.x > 640f)
        {
            Sprite.renderer.enabled = false;

            if (BC != null)
            {
                BC.enabled = false;
            }
        }
        else if (ThisTrs.position.x <= -384f)
        {
            Sprite.renderer.enabled = false;

            if (BC != null)
            {
                BC.enabled = false;
            }

            // Deactivating the object stops Update, so a tip past the left edge stays off until
            // other code reactivates it.
            gameObject.active = false;
            gameObject.SetActiveRecursively(false);
        }
    }
}
