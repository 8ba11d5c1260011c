/*
 * Covers the screen with a grid of cloned blocks and fills or clears it in timed steps to make
 * scene transitions. Init builds 29 rows by 19 columns of inactive blocks under TrsParent.
 * SetColor tints them, SetTransitionType picks a pattern and places the row or column cursor, and
 * Play or Show starts the run. Update then calls TranstionUpdate each frame, which waits a
 * frame-counted interval and then calls one step method. Each sweep step switches the rows or
 * columns the cursor has passed and moves the cursor one place. The step after the last one clears
 * f_Start and sets TransType to NONE.
 */
using UnityEngine;
using System;

public class tk2dTransitionEffect : MonoBehaviour
{
	public Transform TrsParent = null;
	/// <summary>
	/// Template cloned once per grid cell; SetColor looks for a tk2dSprite or tk2dSlicedSprite on
	/// each clone.
	/// </summary>
	public GameObject BlockObj = null;
	
	/// <summary>
	/// Row-major grid: the block in row r, column c sits at r * 19 + c (19 = 16 + RandBoxNum), 551
	/// entries in all.
	/// </summary>
	private Transform[] TrsList;
	
	/// <summary>
	/// Set by Play and Show and cleared by each finishing step; while it is false, TranstionUpdate
	/// does nothing.
	/// </summary>
	private bool f_Start = false;		// start flag
	
	public enum TRANSITION_COLOR
	{
		BLACK,
		WHITE,
		RED,
		GREEN,
		BLUE,
	}
	
	public enum TRANSITION_TYPE
	{
		NONE,
		ON,
		OFF,
		Grid_TOP_BUTTOM_IN, //上下
		Grid_TOP_BUTTOM_OUT,
		Grid_BUTTOM_TOP_IN, //下上
		Grid_BUTTOM_TOP_OUT,
		Grid_RIGHT_LEFT_IN, //右左
		Grid_RIGHT_LEFT_OUT,
		Grid_LEFT_RIGHT_IN, //左右
		Grid_LEFT_RIGHT_OUT,
		RAND_TOP_BUTTOM_IN, //上下
		RAND_TOP_BUTTOM_OUT,
		RAND_BUTTOM_TOP_IN, //下上
		RAND_BUTTOM_TOP_OUT,
		RAND_RIGHT_LEFT_IN, //右左
		RAND_RIGHT_LEFT_OUT,
		RAND_LEFT_RIGHT_IN, //左右
		RAND_LEFT_RIGHT_OUT,
	}
	
	/// <summary>
	/// Extra rows and columns added to the 26 by 16 grid, and also the width of the partly filled
	/// band at a sweep's leading edge.
	/// </summary>
	private int RandBoxNum = 3;			//並べるマス
	/// <summary>
	/// Row cursor of the vertical sweeps, set by SetTransitionType and reset to 0 when a run
	/// finishes. The loops in Init and SetColor declare their own y and x, which hide these fields.
	/// </summary>
	private int y = 0;					//y偏移
	/// <summary>
	/// Column cursor of the horizontal sweeps, used the same way as y.
	/// </summary>
	private int x = 0;					//x偏移
	private TRANSITION_TYPE TransType;	//演出タイプ

	/// <summary>
	/// Amount added to Counter per frame, not per second, so the pacing depends on frame rate.
	/// </summary>
	private float CountRate = 0.2f;		//カウント間隔
	/// <summary>
	/// Threshold that Counter must reach before the next step runs.
	/// </summary>
	private float CountTimer = 1.0f;	//カウント秒数
	private float Counter;				//演出用カウント
	
	private Color EditColor;			//演出カラー
	
	/// <summary>
	/// When true, the leading band is filled at random; when false, it is filled in a checkerboard.
	/// </summary>
	private bool f_Rand;				//ランダム演出
	
	//デバッグ
	public bool f_Debug = false;
	/// <summary>
	/// Inspector test values, applied by Update once each time f_Debug and f_Reset are both set.
	/// </summary>
	public float TestCountTimer;
	public float TestCountRate;
	public TRANSITION_TYPE TestType;
	public bool f_Reset;
	
	
	/// <summary>
	/// Blocks exist only after this runs, so SetColor and any run need Start to have happened
	/// first.
	/// </summary>
	void Start()
	{
		Init();
	}
	
	/// <summary>
	/// Init this instance.
	/// マス配置
	/// </summary>
	private void Init()
	{
		TrsList = new Transform[(26 + RandBoxNum) * (16 + RandBoxNum)];
		for (int y = 0; y < 26 + RandBoxNum; y++)
		{
			for (int x = 0; x < 16 + RandBoxNum; x++)
			{
				// Each clone is created at the origin and then placed relative to TrsParent.
				GameObject obj = Instantiate(BlockObj, Vector3.zero, Quaternion.identity) as GameObject;
				obj.name = "TransitionBlock_" + ((y * (16 + RandBoxNum)) + x);
				obj.transform.parent = TrsParent;
				// Columns step +32 and rows step -32 from a corner shifted back by RandBoxNum
				// cells. Cell (0,0) is at (-96, 96), and cell (3,3), the first of the 26 by 16
				// area, lands at (0, 0).
				obj.transform.localPosition = new Vector3((RandBoxNum * -32.0f) + 32.0f * x, (RandBoxNum * 32.0f) + -32.0f * y, 0.0f);
				TrsList[y * (16 + RandBoxNum) + x] = obj.transform;
				// Blocks start hidden; every switch in this class sets both the legacy active
				// property and SetActiveRecursively.
				TrsList[y * (16 + RandBoxNum) + x].gameObject.active = false;
				TrsList[y * (16 + RandBoxNum) + x].gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Gets the type of the playing.
	/// 再生タイプ取得
	/// </summary>
	/// <returns>The playing type.</returns>
	public TRANSITION_TYPE GetPlayingType()
	{
		return TransType;
	}
	
	/// <summary>
	/// Gets the playing.
	/// 再生フラグ取得
	/// </summary>
	/// <returns>The playing.</returns>
	public bool GetPlaying()
	{
		return f_Start;
	}
	
	/// <summary>
	/// Sets the color.
	/// カラー設定
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetColor(TRANSITION_COLOR color)
	{
		// Values outside the five cases leave EditColor as it was; the colour is then pushed to
		// every block.
		switch (color)
		{
		case TRANSITION_COLOR.BLACK:
			EditColor = Color.black;
			break;
		case TRANSITION_COLOR.WHITE:
			EditColor = Color.white;
			break;
		case TRANSITION_COLOR.RED:
			EditColor = Color.red;
			break;
		case TRANSITION_COLOR.GREEN:
			EditColor = Color.green;
			break;
		case TRANSITION_COLOR.BLUE:
			EditColor = Color.blue;
			break;
		}
		
		for (int y = 0; y < 26 + RandBoxNum; y++)
		{
			for (int x = 0; x < 16 + RandBoxNum; x++)
			{
				// Components are looked up by type name, so a block carrying both sprite kinds is
				// tinted on both.
				if (TrsList[y * (16 + RandBoxNum) + x].gameObject.GetComponent("tk2dSprite"))
				{
					tk2dSprite sp = TrsList[y * (16 + RandBoxNum) + x].gameObject.GetComponent("tk2dSprite") as tk2dSprite;
					sp.color = EditColor;
				}
				if (TrsList[y * (16 + RandBoxNum) + x].gameObject.GetComponent("tk2dSlicedSprite"))
				{
					tk2dSlicedSprite sp = TrsList[y * (16 + RandBoxNum) + x].gameObject.GetComponent("tk2dSlicedSprite") as tk2dSlicedSprite;
					sp.color = EditColor;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the count rate.
	/// カウント間隔
	/// </summary>
	/// <param name="t">T.</param>
	public void SetCountRate(float t)
	{
		CountRate = t;
	}
	
	/// <summary>
	/// Sets the count timer.
	/// カウント秒数
	/// </summary>
	/// <param name="t">T.</param>
	public void SetCountTimer(float t)
	{
		CountTimer = t;
	}
	
	/// <summary>
	/// Sets the type of the transition.
	/// 演出タイプ
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetTransitionType(TRANSITION_TYPE type)
	{
		TransType = type;
		// Only the cursor and f_Rand are set here, and the Grid and RAND variants differ only in
		// f_Rand. Top-to-bottom starts at row 0, bottom-to-top at row 28, and left-right at column
		// 18.
		switch (type)
		{
		case TRANSITION_TYPE.Grid_TOP_BUTTOM_IN:
			y = 0;
			f_Rand = false;
			break;
		case TRANSITION_TYPE.Grid_TOP_BUTTOM_OUT:
			y = 0;
			f_Rand = false;
			break;
		case TRANSITION_TYPE.Grid_BUTTOM_TOP_IN:
			y = 25 + RandBoxNum;
			f_Rand = false;
			break;
		case TRANSITION_TYPE.Grid_BUTTOM_TOP_OUT:
			y = 25 + RandBoxNum;
			f_Rand = false;
			break;
		// The RIGHT_LEFT cases leave x unchanged, so the run starts from its current value. That
		// value is 0 at startup and after a horizontal run completes.
		case TRANSITION_TYPE.Grid_RIGHT_LEFT_IN:
			f_Rand = false;
			break;
		case TRANSITION_TYPE.Grid_RIGHT_LEFT_OUT:
			f_Rand = false;
			break;
		case TRANSITION_TYPE.Grid_LEFT_RIGHT_IN:
			x = 15 + RandBoxNum;
			f_Rand = false;
			break;
		case TRANSITION_TYPE.Grid_LEFT_RIGHT_OUT:
			x = 15 + RandBoxNum;
			f_Rand = false;
			break;
		case TRANSITION_TYPE.RAND_TOP_BUTTOM_IN:
			y = 0;
			f_Rand = true;
			break;
		case TRANSITION_TYPE.RAND_TOP_BUTTOM_OUT:
			y = 0;
			f_Rand = true;
			break;
		case TRANSITION_TYPE.RAND_BUTTOM_TOP_IN:
			y = 25 + RandBoxNum;
			f_Rand = true;
			break;
		case TRANSITION_TYPE.RAND_BUTTOM_TOP_OUT:
			y = 25 + RandBoxNum;
			f_Rand = true;
			break;
		case TRANSITION_TYPE.RAND_RIGHT_LEFT_IN:
			f_Rand = true;
			break;
		case TRANSITION_TYPE.RAND_RIGHT_LEFT_OUT:
			f_Rand = true;
			break;
		case TRANSITION_TYPE.RAND_LEFT_RIGHT_IN:
			x = 15 + RandBoxNum;
			f_Rand = true;
			break;
		case TRANSITION_TYPE.RAND_LEFT_RIGHT_OUT:
			x = 15 + RandBoxNum;
			f_Rand = true;
			break;
		}
	}
	
	/// <summary>
	/// Play this instance.
	/// 演出開始
	/// </summary>
	public void Play()
	{
		// Setting Counter to CountTimer makes the first step run on the very next update, without
		// waiting an interval. The cursor is not touched, so SetTransitionType must come first.
		Counter = CountTimer;
		f_Start = true;
	}
	
	/// <summary>
	/// Show this instance.
	/// 演出開始
	/// </summary>
	public void Show()
	{
		// Same as Play.
		Counter = CountTimer;
		f_Start = true;
	}
	
	/// <summary>
	/// Transtions the update.
	/// 演出アップデート
	/// </summary>
	private void TranstionUpdate()
	{
		if (!f_Start)
		{
			return;
		}
		
		// Pacing example: with CountTimer 1.0 and CountRate 0.2, Counter rises 0.2, 0.4 and so on
		// and is clamped at 1.0 after five frames. One step therefore runs every sixth frame.
		if (Counter < CountTimer)
		{
			Counter += CountRate;
			if (Counter > CountTimer)
			{
				Counter = CountTimer;
			}
		}
		else
		{
			// Counter is reset before dispatch so the next interval counts from zero.
			Counter = 0.0f;
			switch (TransType)
			{
			case TRANSITION_TYPE.NONE:
				break;
			case TRANSITION_TYPE.ON:
				TransOn();
				break;
			case TRANSITION_TYPE.OFF:
				TransOff();
				break;
			// The Grid and RAND member of each pair go to the same method; the f_Rand value chosen
			// in SetTransitionType decides the band pattern.
			case TRANSITION_TYPE.Grid_TOP_BUTTOM_IN:
			case TRANSITION_TYPE.RAND_TOP_BUTTOM_IN:
				RandTransInTB();
				break;
			case TRANSITION_TYPE.Grid_BUTTOM_TOP_OUT:
			case TRANSITION_TYPE.RAND_BUTTOM_TOP_OUT:
				RandTransOutBT();
				break;
			case TRANSITION_TYPE.Grid_BUTTOM_TOP_IN:
			case TRANSITION_TYPE.RAND_BUTTOM_TOP_IN:
				RandTransInBT();
				break;
			case TRANSITION_TYPE.Grid_TOP_BUTTOM_OUT:
			case TRANSITION_TYPE.RAND_TOP_BUTTOM_OUT:
				RandTransOutTB();
				break;
			case TRANSITION_TYPE.Grid_RIGHT_LEFT_IN:
			case TRANSITION_TYPE.RAND_RIGHT_LEFT_IN:
				RandTransInRL();
				break;
			case TRANSITION_TYPE.Grid_LEFT_RIGHT_OUT:
			case TRANSITION_TYPE.RAND_LEFT_RIGHT_OUT:
				RandTransOutLR();
				break;
			case TRANSITION_TYPE.Grid_LEFT_RIGHT_IN:
			case TRANSITION_TYPE.RAND_LEFT_RIGHT_IN:
				RandTransInLR();
				break;
			case TRANSITION_TYPE.Grid_RIGHT_LEFT_OUT:
			case TRANSITION_TYPE.RAND_RIGHT_LEFT_OUT:
				RandTransOutRL();
				break;
			}
		}
	}
	
	/// <summary>
	/// Rands the trans in T.
	/// </summary>
	private void RandTransInTB()
	{
		// Fills from row 0 downward: each step activates rows 0 to y, and then y advances. At y =
		// 29 the run ends, giving 29 filling steps plus one finishing step.
		if (y < 26 + RandBoxNum)
		{
			for (int ty = 0; ty <= y; ty++)
			{
				for (int tx = 0; tx < 16 + RandBoxNum; tx++)
				{
					// The newest RandBoxNum rows (y-2 to y) get only a partial fill, and rows that
					// have left the band are filled completely. Example: y = 5 fills rows 0 to 2
					// fully and rows 3 to 5 partly. On the last row (y = 28) the test fails and
					// every row is filled.
					if (ty > y - RandBoxNum && ty <= y && y < 25 + RandBoxNum)
					{
						if (f_Rand)
						{
							// Range(0, 9) yields 0 to 8, and only 0, 3 and 6 pass, so each band
							// cell turns on with a chance of 1 in 3 per step. Cells are never
							// switched back, so band rows fill in over successive steps.
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
						else
						{
							// Only cells whose row and column share parity pass, which covers half
							// the band in a checkerboard.
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
					}
				}
			}
			y++;
		}
		else
		{
			// Finish: stop the run and park the cursor at 0.
			TransType = TRANSITION_TYPE.NONE;
			f_Start = false;
			y = 0;
		}
	}
	
	/// <summary>
	/// Rands the trans out.
	/// </summary>
	private void RandTransOutBT()
	{
		// Clears from row 28 upward: each step deactivates rows y to 28, and then y decreases. The
		// run ends on the step after y = 0.
		if (y >= 0)
		{
			for (int ty = 25 + RandBoxNum; ty >= y; ty--)
			{
				for (int tx = 0; tx < 16 + RandBoxNum; tx++)
				{
					// Here the band is rows y to y + 3, four rows, which are partly cleared; rows
					// below it are cleared fully. Example: y = 10 clears rows 14 to 28 fully and
					// rows 10 to 13 partly. At y = 0 the y > 0 test fails and all rows are
					// cleared.
					if (ty <= y + RandBoxNum && y > 0)
					{
						if (f_Rand)
						{
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
						else
						{
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
					}
				}
			}
			y--;
		}
		else
		{
			TransType = TRANSITION_TYPE.NONE;
			f_Start = false;
			y = 0;
		}
	}
	
	/// <summary>
	/// Rands the trans in.
	/// </summary>
	private void RandTransInBT()
	{
		// Mirror of RandTransOutBT that switches blocks on: it fills from row 28 upward with the
		// same four-row band.
		if (y >= 0)
		{
			for (int ty = 25 + RandBoxNum; ty >= y; ty--)
			{
				for (int tx = 0; tx < 16 + RandBoxNum; tx++)
				{
					if (ty <= y + RandBoxNum && y > 0)
					{
						if (f_Rand)
						{
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
						else
						{
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
					}
				}
			}
			y--;
		}
		else
		{
			TransType = TRANSITION_TYPE.NONE;
			f_Start = false;
			y = 0;
		}
	}
	
	/// <summary>
	/// Rands the trans out T.
	/// </summary>
	private void RandTransOutTB()
	{
		// Mirror of RandTransInTB that switches blocks off, clearing from row 0 downward.
		if (y < 26 + RandBoxNum)
		{
			for (int ty = 0; ty <= y; ty++)
			{
				for (int tx = 0; tx < 16 + RandBoxNum; tx++)
				{	
					if (ty > y - RandBoxNum && ty <= y && y < 25 + RandBoxNum)
					{
						if (f_Rand)
						{
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
						else
						{
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
					}
				}
			}
			y++;
		}
		else
		{
			TransType = TRANSITION_TYPE.NONE;
			f_Start = false;
			y = 0;
		}
	}
	
	/// <summary>
	/// Rands the trans in.
	/// </summary>
	private void RandTransInRL()
	{
		// Column version of RandTransInTB: fills from column 0 (smallest local x) toward column
		// 18, with the band being the newest three columns. It ends once x reaches 19.
		if (x < 16 + RandBoxNum)
		{
			for (int tx = 0; tx <= x; tx++)
			{
				for (int ty = 0; ty < 26 + RandBoxNum; ty++)
				{
					if (tx > x - RandBoxNum && tx <= x && x < 15 + RandBoxNum)
					{
						if (f_Rand)
						{
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
						else
						{
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
					}
				}
			}
			x++;
		}
		else
		{
			TransType = TRANSITION_TYPE.NONE;
			// Among the sweeps, only this one forces a garbage collection and unloads unused
			// assets when it finishes, as TransOn and TransOff also do.
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			f_Start = false;
			x = 0;
		}
	}
	
	/// <summary>
	/// Rands the trans out.
	/// </summary>
	private void RandTransOutRL()
	{
		// Column version of RandTransOutTB, clearing from column 0 toward column 18.
		if (x < 16 + RandBoxNum)
		{
			for (int tx = 0; tx <= x; tx++)
			{
				for (int ty = 0; ty < 26 + RandBoxNum; ty++)
				{	
					if (tx > x - RandBoxNum && tx <= x && x < 15 + RandBoxNum)
					{
						if (f_Rand)
						{
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
						else
						{
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
					}
				}
			}
			x++;
		}
		else
		{
			TransType = TRANSITION_TYPE.NONE;
			f_Start = false;
			x = 0;
		}
	}
	
	/// <summary>
	/// Rands the trans in.
	/// </summary>
	private void RandTransInLR()
	{
		// Column version of RandTransInBT: fills from column 18 toward column 0, with band columns
		// x to x + 3.
		if (x >= 0)
		{
			for (int tx = 15 + RandBoxNum; tx >= x; tx--)
			{
				for (int ty = 0; ty < 26 + RandBoxNum; ty++)
				{
					if (tx <= x + RandBoxNum && x > 0)
					{
						if (f_Rand)
						{
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
						else
						{
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
					}
				}
			}
			x--;
		}
		else
		{
			TransType = TRANSITION_TYPE.NONE;
			f_Start = false;
			x = 0;
		}
	}
	
	/// <summary>
	/// Rands the trans out.
	/// </summary>
	private void RandTransOutLR()
	{
		// Column version of RandTransOutBT, clearing from column 18 toward column 0.
		if (x >= 0)
		{
			for (int tx = 15 + RandBoxNum; tx >= x; tx--)
			{
				for (int ty = 0; ty < 26 + RandBoxNum; ty++)
				{	
					if (tx <= x + RandBoxNum && x > 0)
					{
						if (f_Rand)
						{
							if (UnityEngine.Random.Range(0, RandBoxNum * 3) % RandBoxNum == 0)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
						else
						{
							if (tx % 2 == ty % 2)
							{
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
								TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
							}
						}
					}
					else
					{
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
						TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
					}
				}
			}
			x--;
		}
		else
		{
			TransType = TRANSITION_TYPE.NONE;
			f_Start = false;
			x = 0;
		}
	}
	
	/// <summary>
	/// Trans the on.
	/// </summary>
	private void TransOn()
	{
		// Switches every block on in a single step and finishes the run at once.
		for (int ty = 0; ty < 26 + RandBoxNum; ty++)
		{
			for (int tx = 0; tx < 16 + RandBoxNum; tx++)
			{
				TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = true;
				TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(true);
			}
		}
		TransType = TRANSITION_TYPE.NONE;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		f_Start = false;
		// Only y is reset here; x is left as it was.
		y = 0;
	}
	
	/// <summary>
	/// Trans the off.
	/// </summary>
	private void TransOff()
	{
		// Switches every block off in a single step, the instant counterpart of TransOn.
		for (int ty = 0; ty < 26 + RandBoxNum; ty++)
		{
			for (int tx = 0; tx < 16 + RandBoxNum; tx++)
			{
				TrsList[ty * (16 + RandBoxNum) + tx].gameObject.active = false;
				TrsList[ty * (16 + RandBoxNum) + tx].gameObject.SetActiveRecursively(false);
			}
		}
		TransType = TRANSITION_TYPE.NONE;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		f_Start = false;
		y = 0;
	}

	void Update()
	{
		// Debug hook: ticking f_Reset in the inspector restarts the effect with the Test* values.
		// The flag is then cleared so the restart happens once.
		if (f_Debug)
		{
			if (f_Reset)
			{
				SetTransitionType(TestType);
				SetCountRate(TestCountRate);
				SetCountTimer(TestCountTimer);
				Show();
				f_Reset = false;
			}
		}
		
		// Runs every frame; TranstionUpdate returns at once when no run is active.
		TranstionUpdate();
	}
}
