/*
 * Drives one side-scrolling enemy. It stays hidden and inert until the game has started and it has
 * scrolled to x 512 or less. From then on, each physics step moves it by hand and probes for
 * ground and obstacles with line casts. It is destroyed once it passes x -384. FixedUpdate runs
 * StartCheck, ForwardHitCheck, Move and RemoveCheck in that order. Move reads the isGround flag
 * that GroundCheck sets and flips facing through Direction, and ForwardHitCheck uses that facing
 * to place its probes. Touching an object that carries tk2dCC sets the game-over flag on
 * GameMainManager.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {

	public enum DirectionType : int
	{
		Left,
		Right,
	}

	public enum EnemyType_Tag : int
	{
		Zombi,
		Bird,
		Moth,
	}

	public enum MOVETYPE_TAG : int
	{
		A,
		B,
		C,
		D,
		E,
		F,
		G,
	}

	public Transform trs{ get; set;}
	public BoxCollider BC{ get; set;}
	public Rigidbody Rigid{ get; set;}
	public bool f_MoveStart{ get; set;}
	public tk2dSprite Sprite{ get; set;}
	public tk2dSpriteAnimator Animator{ get; set;}
	public Vector3 StartPos{ get; set;}
	public Vector3 MinRatePos{ get; set;}
	public Vector3 MaxRatePos{ get; set;}
	public bool isGround = false;
	public DirectionType isDirection;
	public EnemyType_Tag EnemyType;
	public MOVETYPE_TAG MoveType;
	/// <summary>
	/// Move applies this speed scale through fixedDeltaTime twice: with MoveSpeedX 0 and a 0.02
	/// step, a grounded Zombi A moves 4000 × 0.02 × 0.02 = 1.6 units per step.
	/// </summary>
	private float SpeedRate = 4000f;
	private Vector3 v3Force;
	private Vector3 v3Velocity = Vector3.zero;
	public bool f_d;

	/// <summary>
	/// Added to v3Force on each airborne step, so fall speed grows by 19.62 per step until
	/// GroundCheck reports ground again.
	/// </summary>
	private float Gravity = 19.620f;
	public Transform TargetTrs{ get; set;}
	public Size TipSize{ get; set;}

	void Start () {
	
	}
	
	void Awake () {
		// Components are looked up once; the sprite is hidden, the collider disabled and the
		// rigidbody put to sleep so the enemy neither shows nor collides until StartCheck wakes
		// it.
		trs = transform;
		if(GetComponent("tk2dSprite") != null){
			Sprite = (tk2dSprite)GetComponent("tk2dSprite");
			Sprite.renderer.enabled = false;
		}
		
		if(GetComponent("tk2dSpriteAnimator") != null){
			Animator = (tk2dSpriteAnimator)GetComponent("tk2dSpriteAnimator");
		}
		if(GetComponent("BoxCollider") != null){
			BC = (BoxCollider)GetComponent("BoxCollider");
			BC.enabled = false;
		}
		
		if(GetComponent("Rigidbody") != null){
			Rigid = (Rigidbody)GetComponent("Rigidbody");
			Rigid.Sleep();
		}
		
		
		
		Init();
	}
	
	public void Init(){
		f_MoveStart = false;
		
	}
	
	public void SetTipSize(int X ,int Y){
		TipSize = new Size(X,Y);
	}
	
	public void SetTarget(Transform trs){
		TargetTrs = trs;
	}
	
	
	void Update () {

	}
	
	void FixedUpdate() {
		// RemoveCheck nulls trs before Destroy, which only takes effect at frame end; this guard
		// keeps later steps from touching the removed enemy.
		if(trs == null)return;
		StartCheck ();
		// The result is discarded here, but the call still matters because a hit on a tk2dCC
		// object sets game over.
		ForwardHitCheck();
		Move ();
		RemoveCheck ();
	}
	
	
	/// <summary>
	/// Only the sign of localScale.x changes, so the sprite mirrors without resizing;
	/// ForwardHitCheck multiplies by this scale to put its probe on the facing side.
	/// </summary>
	public void Direction(DirectionType dirType){
		Vector3 temp = trs.localScale ;
		isDirection = dirType;
		if(dirType == DirectionType.Left){
			temp.x = Mathf.Abs(temp.x) * -1f;
		}else{
			temp.x = Mathf.Abs(temp.x);
		}
		
		trs.localScale = temp;
	}
	
	
	
	void StartCheck(){
		if(!GameMainManager.Instance.f_GameStart)return;
		// Nothing here clears f_MoveStart again (only Init does), so once woken the enemy keeps
		// moving wherever it goes.
		if(trs.position.x <= 512f){
			f_MoveStart = true;
			Sprite.renderer.enabled = true;
			BC.enabled  = true;
			Rigid.WakeUp ();
		}else{
			if(Animator != null)
				Animator.Play("Stay");
		}
	}
	

	
	
	void Move(){
		// Velocity is zeroed every step because movement is written straight to localPosition; the
		// rigidbody is not used to move the enemy.
		Rigid.velocity = Vector3.zero;
		if(!f_MoveStart)return;
		if(Animator != null)
				Animator.Play("Run");
		switch(EnemyType){
		case EnemyType_Tag.Zombi:
			GroundCheck();
			switch(MoveType){
			case MOVETYPE_TAG.A: //走る。たまに後ろを振り向く。
				
				// Faces left while the target is at most 25 units ahead (or anywhere behind) and
				// the enemy is not already facing right; once it faces right this test always
				// fails, so it keeps running right.
				if((TargetTrs.position - trs.position).x <= 25f && isDirection != DirectionType.Right){
					Direction(DirectionType.Left);
				}else{
					Direction (DirectionType.Right);
					// The push is added only on the ground with nothing ahead, so an airborne or
					// blocked Zombi A just falls or stands.
					if(isGround && !ForwardHitCheck())
						v3Velocity += Vector3.right * (SpeedRate + MapManager.Instance.MoveSpeedX * 100f);
				}
				
				// In the air, gravity accumulates and any carried horizontal part is dropped; on
				// the ground v3Force resets, cancelling the fall speed.
				if(!isGround){
					v3Force += Vector3.down * Gravity;
					v3Force.x = 0f;
				}else{
					v3Force = Vector3.zero;
				}
				
				// Velocity is consumed each step: it is folded into v3Force once and cleared, so
				// every step must add it again.
				v3Force += v3Velocity * Time.fixedDeltaTime;
				v3Velocity = Vector3.zero;
				
				trs.localPosition += v3Force*Time.fixedDeltaTime;
				break;
			case MOVETYPE_TAG.B: //読めない
				
				// Walks left at half SpeedRate; unlike A, it pushes even while airborne as long as
				// ForwardHitCheck finds nothing.
				Direction(DirectionType.Left);
				
				if(!ForwardHitCheck())
					v3Velocity += Vector3.left * (SpeedRate * 0.5f + MapManager.Instance.MoveSpeedX * 100f);
				
				if(!isGround){
					v3Force += Vector3.down * Gravity;
					v3Force.x = 0f;
				}else{
					v3Force = Vector3.zero;
				}
				
				v3Force += v3Velocity * Time.fixedDeltaTime;
				v3Velocity = Vector3.zero;
				
				trs.localPosition += v3Force*Time.fixedDeltaTime;
				break;
			case MOVETYPE_TAG.C: //読める
				
				
				// Mirror of B to the right: half speed, pushed whenever nothing is ahead, grounded
				// or not.
				Direction (DirectionType.Right);
				if(!ForwardHitCheck())
					v3Velocity += Vector3.right * (SpeedRate * 0.5f + MapManager.Instance.MoveSpeedX * 100f);
				
				if(!isGround){
					v3Force += Vector3.down * Gravity;
					v3Force.x = 0f;
				}else{
					v3Force = Vector3.zero;
				}
				
				v3Force += v3Velocity * Time.fixedDeltaTime;
				v3Velocity = Vector3.zero;
				
				trs.localPosition += v3Force*Time.fixedDeltaTime;
				break;
			}
			break;
		case EnemyType_Tag.Bird:
		case EnemyType_Tag.Moth:
			switch(MoveType){
			case MOVETYPE_TAG.A: //飛行 直線
				// Flyers skip GroundCheck and gravity, and v3Force is reset so only this step's
				// push moves them: 2000 × 0.02 × 0.02 = 0.8 units left per step with MoveSpeedX 0.
				v3Force = Vector3.zero;
				v3Velocity += Vector3.left * (SpeedRate * 0.5f + MapManager.Instance.MoveSpeedX * 100f);
				v3Force += v3Velocity * Time.fixedDeltaTime;
				v3Velocity = Vector3.zero;
				trs.localPosition += v3Force*Time.fixedDeltaTime;
				break;
			case MOVETYPE_TAG.B:
				
				break;
			}
			break;
		}
	
	}
	
	/// <summary>
	/// Casts two lines along z from -200 to 200 one unit below the base, at the collider centre
	/// minus and plus its width, against the Stage, Player and Enemy layers. The right line is cast
	/// only when the left misses, and a hit on either counts as ground.
	/// </summary>
	bool GroundCheck(){

		bool f_ret = false;
		Vector3 checkSize = BC.size  ;

		Vector3 pos = trs.position + BC.center;
		Vector3 _pos = new Vector3(pos.x - checkSize.x,pos.y + checkSize.y,-200f);
		Vector3 _pos2 = new Vector3(pos.x + checkSize.x, trs.position.y-1f, 200f);
		RaycastHit hit ;
		LayerMaskNumberSet tempLayerSetNum = GameMainManager.Instance.LayerNumSet;
		LayerMask layerMask = ( 1 << tempLayerSetNum.Stage 
		                       | 1 << tempLayerSetNum.Player 
		                       | 1 << tempLayerSetNum.Enemy );
		
		Vector3 a = new Vector3(_pos.x,_pos2.y,-200f);
		Vector3 b = new Vector3(_pos.x,_pos2.y,200f);
		Vector3 c = new Vector3(_pos2.x,_pos2.y,-200f);
		Vector3 e = new Vector3(_pos2.x,_pos2.y,200f);
		

		Debug.DrawLine(a,b, Color.blue);
		Debug.DrawLine(c,e, Color.blue);
		
		
		if(Physics.Linecast(a, b, out hit, layerMask)){

			if(hit.transform.parent.gameObject.GetComponent("MapTipManager") != null){
				MapTipManager temp =(MapTipManager)hit.transform.parent.gameObject.GetComponent("MapTipManager");
				// A map tip with TipID 9999 destroys the enemy instead of grounding it.
				if(temp.TipID == 9999){
					isGround = false;
					f_ret = false;
					Destroy(gameObject);
				}else{
					isGround = true;
					f_ret = true;
				}
				
				// Only the left probe checks for tk2dCC; standing on such an object ends the game
				// and leaves the enemy airborne.
				if(hit.transform.GetComponent("tk2dCC") != null){
					GameMainManager.Instance.f_GameOver = true;
					isGround = false;
					f_ret = false;
				}
				
				
			}else{
				isGround = true;
				f_ret = true;
			}
		}else if(Physics.Linecast(c, e, out hit, layerMask)){
			
			if(hit.transform.parent.gameObject.GetComponent("MapTipManager") != null){
				MapTipManager temp =(MapTipManager)hit.transform.parent.gameObject.GetComponent("MapTipManager");
				if(temp.TipID == 9999){
					isGround = false;
					f_ret = false;
					Destroy(gameObject);
				}else{
					isGround = true;
					f_ret = true;
				}
			}else{
				isGround = true;
				f_ret = true;
			}
		}else{
			isGround = false;
			f_ret = false;
		}
		if(f_d){
			
		}
		return f_ret;
	}
	
	void RemoveCheck(){
		if(!GameMainManager.Instance.f_GameStart)return;
		if(trs.position.x < -384f){
			trs = null;
			Animator = null;
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Only a Zombi probes; Bird and Moth never report a block. Two z-lines sit at the collider
	/// centre plus width times localScale.x, at 0.3 and 1.3 collider heights above the base. A hit
	/// on either blocks, and a tk2dCC hit also sets game over.
	/// </summary>
	private bool ForwardHitCheck(){
		bool ret = false;
		
		switch(EnemyType){
			case EnemyType_Tag.Zombi:
			Vector3 checkSize = BC.size ;
			Vector3 pos = trs.position + BC.center;
			Vector3 _pos = new Vector3(pos.x + checkSize.x*trs.localScale.x, trs.position.y+(checkSize.y * 0.3f) ,-200f);
			Vector3 _pos2 = new Vector3(pos.x + checkSize.x*trs.localScale.x, trs.position.y, 200f);
			
			
			Vector3 a = Vector3.zero;
			Vector3 b = Vector3.zero;
			Vector3 c = Vector3.zero;
			Vector3 e = Vector3.zero;
			
			RaycastHit hit ;
			LayerMaskNumberSet tempLayerSetNum = GameMainManager.Instance.LayerNumSet;
			LayerMask layerMask = ( 1 << tempLayerSetNum.Stage 
			                       | 1 << tempLayerSetNum.Player 
			                       | 1 << tempLayerSetNum.Enemy );
			if(isDirection == DirectionType.Left){
				a = new Vector3(_pos.x,_pos.y,-200f);
				b = new Vector3(_pos.x,_pos.y,200f);
				c = new Vector3(_pos.x,_pos.y+checkSize.y,-200f);
				e = new Vector3(_pos.x,_pos.y+checkSize.y,200f);
			}else{
				a = new Vector3(_pos2.x,_pos.y,-200f);
				b = new Vector3(_pos2.x,_pos.y,200f);
				c = new Vector3(_pos2.x,_pos.y+checkSize.y,-200f);
				e = new Vector3(_pos2.x,_pos.y+checkSize.y,200f);
				
			}
			
			Debug.DrawLine(a,b, Color.yellow);
			Debug.DrawLine(c,e, Color.yellow);
			
			if(Physics.Linecast (a, b, out hit , layerMask)){
				if(hit.transform.GetComponent("tk2dCC") != null){
					GameMainManager.Instance.f_GameOver = true;
				}
				ret = true;
			}else if(Physics.Linecast (c, e, out hit , layerMask)){
				if(hit.transform.GetComponent("tk2dCC") != null){
					GameMainManager.Instance.f_GameOver = true;
				}
				ret = true;
			}else{
				ret = false;
			}
			break;
		case 	EnemyType_Tag.Bird:
		case EnemyType_Tag.Moth:
				ret = false;
			break;
			
			
		}
		
		return ret;
	}
}
