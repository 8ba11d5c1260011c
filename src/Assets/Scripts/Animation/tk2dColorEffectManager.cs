/*
 * Fades the alpha of whichever tk2d components are assigned, up and down between MinColorRange and
 * MaxColorRange, on each physics step. Awake captures their original colours, and OnEnable and
 * OnDisable put them back and restart the fade at full alpha. When the shared alpha leaves the
 * range, it is clamped and stepping pauses. A coroutine then waits CountWaitTime before reversing
 * the direction.
 */
using UnityEngine;
using System.Collections;

public class tk2DColorEffectManager : MonoBehaviour {

	public tk2dSprite tk2ds;
	public tk2dSlicedSprite tk2dss;
	public tk2dTextMesh tk2dTM;

	public float  CountWaitTime = 0.2f;
	public float  CountRate = 1.0f;

	public float  MaxColorRange = 1.0f;
	public float  MinColorRange = 0.0f;

	Color defColor;
	Color defColor2;
	Color EditColor;
	Color EditColor2;

	float ColorRate;

	bool f_RateWait;
	
	void Awake () {
		if( tk2ds != null ){
			defColor = tk2ds.color;
		}

		if( tk2dss != null ){
			defColor = tk2dss.color;
		}

		if( tk2dTM != null ){
			defColor = tk2dTM.color;
			defColor2 = tk2dTM.color2;
		}
	}
	
	void Start () {

	}

	void OnEnable()
	{
		if( tk2ds != null ){
			tk2ds.color = defColor;
		}

		if( tk2dss != null ){
			tk2dss.color = defColor;
		}
		
		if( tk2dTM != null ){
			tk2dTM.color = defColor;
			tk2dTM.color2 = defColor2;
		}

		EditColor = defColor;
		EditColor2 = defColor2;
		ColorRate = 1.0f;
		// Forcing CountRate positive makes every enable start with the fade heading upward,
		// whatever direction it had when disabled.
		CountRate = Mathf.Abs( CountRate );
		f_RateWait = false;
	}

	void OnDisable()
	{
		if( tk2ds != null ){
			tk2ds.color = defColor;
		}

		if( tk2dss != null ){
			tk2dss.color = defColor;
		}
		
		if( tk2dTM != null ){
			tk2dTM.color = defColor;
			tk2dTM.color2 = defColor2;
		}

		EditColor = defColor;
		ColorRate = 1.0f;
		CountRate = Mathf.Abs( CountRate );
		f_RateWait = false;
	}
	
	void Update () {
	}

	void FixedUpdate () {
		ColorPingPong();
	}

	void ColorPingPong()
	{
		if( tk2dTM != null ){
			EditColor = tk2dTM.color;
			EditColor2 = tk2dTM.color2;
			// RateUpdate runs once per assigned target. With two targets and a fixed step of 0.02
			// s, a CountRate of 1 moves the alpha by 0.04 per step.
			RateUpdate();
			EditColor.a = ColorRate;
			EditColor2.a = ColorRate;
			tk2dTM.color = EditColor;
			tk2dTM.color2 = EditColor2;
			tk2dTM.Commit();
		}

		if( tk2ds != null ){
			EditColor = tk2ds.color;
			RateUpdate();
			EditColor.a = ColorRate;
			tk2ds.color = EditColor;
		}
		
		if( tk2dss != null ){
			EditColor = tk2dss.color;
			RateUpdate();
			EditColor.a = ColorRate;
			tk2dss.color = EditColor;
		}
	}

	void RateUpdate()
	{
		if( !f_RateWait ){
			// Starting from 1.0 with CountRate 1, the first step gives 1.02, which is above
			// MaxColorRange 1.0. The alpha is clamped to 1, waits 0.2 s, and then fades down at -1
			// per second.
			ColorRate += CountRate * Time.fixedDeltaTime;
			if( ColorRate < MinColorRange || ColorRate > MaxColorRange )
			{
				f_RateWait = true;
				StartCoroutine(CountWait());

				if( ColorRate < MinColorRange ){
					ColorRate = MinColorRange;
				}
				
				if( ColorRate > MaxColorRange ){
					ColorRate = MaxColorRange;
				}
			}
		}
	}

	/// <summary>
	/// f_RateWait stops RateUpdate from starting a second coroutine while this one waits. Clearing
	/// it last resumes stepping in the new direction.
	/// </summary>
	IEnumerator CountWait(){
		yield return new WaitForSeconds( CountWaitTime );
		CountRate *= -1.0f;
		
		if( ColorRate < MinColorRange ){
			ColorRate = MinColorRange;
		}
		if( ColorRate > MaxColorRange ){
			ColorRate = MaxColorRange;
		}
		
		f_RateWait = false;
	}
}
