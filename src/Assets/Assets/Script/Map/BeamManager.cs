/*
 * Places a beam at a fixed local spot on start and destroys it once its local x passes -400 or the
 * game ends. Hits on any object carrying KaijuManager are forwarded to HM's OnCollisionEnter.
 */
using UnityEngine;

public class BeamManager : MonoBehaviour
{
	public HeroManager HM = null;
	
	void Start ()
	{
		transform.localPosition = new Vector3(-57.0f, 10.0f, 5.0f);
	}
	
	void Update ()
	{
		AutoDelete();
	}
	
	void AutoDelete()
	{
		if (transform.localPosition.x < -400)
		{
			Destroy(gameObject);
		}
		
		if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear)
		{
			Destroy(gameObject);
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		SystemEngine.Instance.Log("BeamManager:Hit:"+ col.gameObject.name);
		if (col.gameObject.GetComponent("KaijuManager") != null)
		{
			HM.SendMessage("OnCollisionEnter", col);	
		}
	}
}
