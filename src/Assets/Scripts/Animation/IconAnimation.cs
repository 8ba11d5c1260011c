/*
 * Moves an icon back and forth along one axis in small steps, and can move a linked transform the
 * opposite way. Awake records the starting pose, and InitPos and AnimationStart restore it.
 * Nothing moves until AnimationStart sets f_Start. Each frame adds CounterRate to a counter. Once
 * the counter passes TimeCounter, the position shifts by the cosine of a growing angle times
 * MoveWidth. MoveWidth stays zero until SetMoveWidth is called.
 */
using UnityEngine;

public class IconAnimation : MonoBehaviour {

	public enum DIRECT{
		X,
		Y,
	};
	
	public Transform Trs;
	public Transform LinkTrs;
	public DIRECT direct = DIRECT.X;

	Vector3 v3Pos;
	Vector3 v3LocalPos;
	Vector3 v3LocalScale;
	/// <summary>
	/// When true, each step also moves LinkTrs by the same amount in the opposite direction.
	/// UnLockLink sets this flag and LockLink clears it.
	/// </summary>
	public bool f_LinkStop = false;

	private bool f_Start;
	private float MoveWidth;
	private float WidthRate;
	private float WidthCountRate = 0.5f;

	private float Counter;
	private float CounterRate = 0.12f;
	private float TimeCounter = 1.0f;


	void Awake () {
		f_Start = false;
		v3LocalPos = Trs.localPosition;
		v3LocalScale = Trs.localScale;
	}
	
	void Start () {
	}

	public void SetMoveWidth( float f ){
		MoveWidth = f;
	}

	public void UnLockLink(){
		f_LinkStop = true;
		InitPos();
	}

	public void LockLink(){
		f_LinkStop = false;
		InitPos();
	}

	public void InitPos()
	{
		Trs.localPosition = v3LocalPos;
		Trs.localScale = v3LocalScale;
	}

	public void AnimationStart()
	{
		Trs.localPosition = v3LocalPos;
		Trs.localScale = v3LocalScale;
		Counter = 0.0f;
		f_Start = true;
	}

	public void AnimationUpdate()
	{
		if( f_Start ){
			
			if( f_LinkStop )
			{
				// With CounterRate 0.12 and TimeCounter 1.0, the counter reaches 1.08 after nine
				// frames. A step therefore happens on the tenth frame, and the counter restarts
				// from zero.
				if( Counter < TimeCounter ){
					Counter += CounterRate;
				}else{
					Counter = 0.0f;
					
					// The angle grows by 0.5 radians per step and never wraps. Each offset is
					// added to the current position, not the stored one.
					WidthRate += WidthCountRate % 360;
					Vector3 pos = Trs.localPosition;
					if( direct == DIRECT.X){
						pos.x += Mathf.Cos( WidthRate ) * MoveWidth;
					}
					else{
						pos.y += Mathf.Cos( WidthRate ) * MoveWidth;
					}

					Trs.localPosition = pos;

					pos = LinkTrs.localPosition;
					if( direct == DIRECT.X){
						pos.x -= Mathf.Cos( WidthRate ) * MoveWidth;
					}
					else{
						pos.y -= Mathf.Cos( WidthRate ) * MoveWidth;
					}
					
					LinkTrs.localPosition = pos;
				}
			} 
			else
			{
				if( Counter < TimeCounter ){
					Counter += CounterRate;
				}else{
					Counter = 0.0f;
					
					WidthRate += WidthCountRate % 360;
					Vector3 pos = Trs.localPosition;
					if( direct == DIRECT.X){
						pos.x += Mathf.Cos( WidthRate ) * MoveWidth;
					}
					else{
						pos.y += Mathf.Cos( WidthRate ) * MoveWidth;
					}
					Trs.localPosition = pos;
				}
			}
		}
	}
	
	void Update () {
		AnimationUpdate();
	}
}
