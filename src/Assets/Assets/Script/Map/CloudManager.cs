/*
 * Scrolls a cloud left at SpeedRate units per second and wraps it to MaxX once it passes MinX;
 * Init restores the position captured in Awake. Movement pauses only while the game is stopped and
 * not yet started.
 */
using UnityEngine;

public class CloudManager : MonoBehaviour
{
	private Transform trs = null;
	private Vector3 DefaultPos = Vector3.zero;
	public float SpeedRate;
	
	public float MinX;
	public float MaxX;
	
	void Awake()
	{
		trs = transform;
		DefaultPos = trs.position;
	}
	
	public void Init()
	{
		trs.position = DefaultPos;
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		
		Move();
	}
	
	void Move()
	{
		if (!GameMainManager.Instance.f_GameStart && GameMainManager.Instance.f_GameStop)
		{
			return;	
		}
		
		if (trs.position.x < MinX)
		{
			Vector3 v1 = trs.position;
			v1.x = MaxX;
			trs.position = v1;
		}
		trs.position += Vector3.left * SpeedRate * Time.deltaTime;
	}
}
