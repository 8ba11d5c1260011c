/*
 * Handles a stage item that reacts when an object carrying tk2dCC collides with it. Item number 0
 * spawns the HeroStartEffect prefab, and other numbers spawn nothing. In every case the item then
 * destroys itself, so it fires once.
 */
using UnityEngine;


//ステージ上に置かれるアイテム（現在は一種類、システム拡張時に拡充予定）
public class ItemTipManager : MonoBehaviour {
	//アイテム番号
	public int ItemNumber;
	// Use this for initialization
	void Start () {
		
	}
	
	//--------------------------------------------------------------------------------
	// 移動処理
	//--------------------------------------------------------------------------------
	void Update () {
		
	}
	//--------------------------------------------------------------------------------
	// 衝突判定
	//--------------------------------------------------------------------------------
	void OnCollisionEnter(Collision col){
		// Player
		if( col.gameObject.GetComponent("tk2dCC") != null ){
			if(SystemEngine.Instance.Sound_On == true){
			}			
			// Only item number 0 has an effect; other values skip straight to deletion.
			switch(ItemNumber){
				case 0:
					// ヒーローの生成演出
					Instantiate(Resources.Load("Prefab/Characters/HeroStartEffect") as GameObject);
					break;
				
				default:
					break;
			}

			Delete();
		}
	}
	
	//--------------------------------------------------------------------------------
	// 削除関数
	//--------------------------------------------------------------------------------
	void Delete(){
		Destroy(gameObject);
	}

}
