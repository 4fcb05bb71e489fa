/*
 * Scrolls a vertical reel downward and stops it on a requested pattern. movingItemNum maps reel
 * rows to item indices. Entries 1 to 4 sit at y 160, 0, -160 and -320, with entry 2 at the centre,
 * and the other entries are parked at 320. Loop shifts the map one row, and StartRotate calls it
 * whenever the bottom item passes -320. After StopRotate, the reel runs until the wanted pattern
 * is at entry 1, eases it to the centre, and snaps every position with ResetPosition. slotPatterns
 * gives the pattern of each slotItems index.
 */
using UnityEngine;
using System.Collections;
using DinosaurLib;

public class SlotReel : MonoBehaviour
{
	/// <summary>
	/// スロットの画像配列
	/// </summary>
	[SerializeField]
	public UIWidget[] slotItems = null;

	/// <summary>
	/// スロットの絵柄配列
	/// </summary>
	[SerializeField]
	public EnumFoodResearchSlot[] slotPatterns = null;

	/// <summary>
	/// 回転速度
	/// </summary>
	[SerializeField]
	public float fRotateSpeed = 0.0f;

	/// <summary>
	/// 回転中かどうか
	/// </summary>
	[field: SerializeField]
	public bool boIsRotate
	{
		// True from the start of StartRotate until ResetPosition runs at its end.
		get;
		private set;
	}

	/// <summary>
	/// 何番目のアイテムが中央に来ているか判別する配列
	/// </summary>
	private int[] movingItemNum = null;

	/// <summary>
	/// 一番上が最終位置に戻ってきたかどうか
	/// </summary>
	private bool isLoopee = false;

	/// <summary>
	/// Set by StopRotate; StartRotate keeps spinning until this is true and the wanted pattern is
	/// at entry 1.
	/// </summary>
	private bool boStop = false;

	/// <summary>
	/// Awake()
	/// </summary>
	void Awake()
	{
		// At least five items are needed, since entries 0 to 4 are addressed directly.
		movingItemNum = new int[slotItems.Length];

		// 各アイテムの格納順に番号を振っていく(0, 1, ..., n)
		for (int i = 0; i < slotItems.Length; i++)
		{
			movingItemNum[i] = i;
		}

		// 初期位置をランダムに設定する
		int randomValue = Random.Range(0, slotItems.Length);
		ResetPosition(randomValue);

	}

	/// <summary>
	/// 各アイテムの位置を中央の絵柄に対して設定する
	/// </summary>
	/// <param name="centerNum"></param>
	private void ResetPosition(int centerNum)
	{
		boStop = false;
		boIsRotate = false;

		// 停止するアイテムが中央に来るまで、各アイテムの招集する順番を入れ替え続ける
		while (movingItemNum[2] != centerNum)
		{
			// Each Loop shifts the map one row; centerNum must be a valid item index or this never
			// ends. E.g. with 6 items and centre 0, map[2] goes 2, 1, 0, so two Loops.
			Loop(false);
		}

		// 中央アイテムの上側に召集するもの(4 = 上側b, 3 = 上側a, 2 = 中央, 1 = 下側a, 0 = 下側b)
		for (int i = 1; i < 5; ++i)
		{
			slotItems[movingItemNum[i]].transform.localPosition = new Vector3(0.0f, 320.0f - (160.0f * i), 0.0f);
		}

		// 残りのアイテム
		for (int i = 5; i < movingItemNum.Length; ++i)
		{
			// 隠しておく
			slotItems[movingItemNum[i]].transform.localPosition = new Vector3(0.0f, 320.0f, 0.0f);
		}

		slotItems[movingItemNum[0]].transform.localPosition = new Vector3(0.0f, 320.0f, 0.0f);	// 隠しておく
	}

	/// <summary>
	/// 指定した速度でアイテムを回転させる
	/// </summary>
	/// <param name="rotateSpeed"></param>
	/// <returns></returns>
	public IEnumerator StartRotate(float rotateSpeed, EnumFoodResearchSlot pattern, bool playSE = false, bool is77 = false, bool is777 = false, bool isDokuro2 = false)
	{
		fRotateSpeed = rotateSpeed;
		boIsRotate = true;

		Vector3 deltav = Vector3.zero;

		while (!boStop || slotPatterns[movingItemNum[1]] != pattern)
		{
			deltav.y = -fRotateSpeed * Time.deltaTime;

			// Entries 0 to 4 move together; parked items beyond entry 4 stay put.
			slotItems[movingItemNum[4]].transform.Translate(deltav);

			for (int i = 0; i < 4; ++i)
			{
				slotItems[movingItemNum[i]].transform.Translate(deltav);
			}

			// After the shift, the new entry 0 is placed 160 above entry 1 so the column keeps its
			// spacing.
			if (slotItems[movingItemNum[4]].transform.localPosition.y <= -320.0f)
			{
				Loop(playSE);

				slotItems[movingItemNum[0]].transform.localPosition = slotItems[movingItemNum[1]].transform.localPosition + Vector3.up * 160.0f;
			}

			yield return 0;
		}

		if (is77 || isDokuro2)
		{
			// Halves the speed for the final approach.
			fRotateSpeed /= 2;
		}

		// 止まるところまで移動
		while (slotItems[movingItemNum[1]].transform.localPosition.y >= 0.0f)
		{
			// Stops once entry 1 drops below y 0, possibly just past centre; ResetPosition later
			// snaps it.
			deltav.y = -fRotateSpeed * Time.deltaTime;
			
			slotItems[movingItemNum[4]].transform.Translate(deltav);
			
			for (int i = 0; i < 4; ++i)
			{
				slotItems[movingItemNum[i]].transform.Translate(deltav);
			}
			
			yield return 0;
		}

		// 777の場合
		if (is777)
		{
			int rand = Random.Range(0, 100);

			// Random.Range(0, 100) yields 0 to 99, so 49 values out of 100 take the overshoot.
			if (rand > 50)
			{
				// 下の行まで移動
				while (slotItems[movingItemNum[1]].transform.localPosition.y >= -120.0f)
				{
					deltav.y = -fRotateSpeed * Time.deltaTime;
					
					slotItems[movingItemNum[4]].transform.Translate(deltav);
					
					for (int i = 0; i < 4; ++i)
					{
						slotItems[movingItemNum[i]].transform.Translate(deltav);
					}
					
					yield return 0;
				}

				// 中央に戻る
				while (slotItems[movingItemNum[1]].transform.localPosition.y <= 0.0f)
				{
					// Climbs back until the item is above 0 again; the reset removes the small
					// overshoot.
					deltav.y = fRotateSpeed * Time.deltaTime;
					
					slotItems[movingItemNum[4]].transform.Translate(deltav);
					
					for (int i = 0; i < 4; ++i)
					{
						slotItems[movingItemNum[i]].transform.Translate(deltav);
					}
					
					yield return 0;
				}
			}
		}


		// 座標のリセット
		ResetPosition(movingItemNum[1]);

		// SE
		switch (pattern)
		{
		// The sound follows the requested pattern; any other value plays none.
		case EnumFoodResearchSlot.REEL_NG:
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_NG);
			break;
		case EnumFoodResearchSlot.REEL_OK:
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_OK);
			break;
		case EnumFoodResearchSlot.REEL_7:
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_7);
			break;
		case EnumFoodResearchSlot.REEL_DOKURO:
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_SKULL);
			break;
		}
	}

	/// <summary>
	/// 回転の終了
	/// </summary>
	public void StopRotate()
	{
		// Only a request: the reel keeps moving until the pattern comes round.
		boStop = true;
	}

	/// <summary>
	/// スロットのループ動作
	/// </summary>
	private void Loop(bool playSE)
	{
		for (int i = 0; i < movingItemNum.Length; ++i)
		{
			// Decrement with wrap: with 6 items, 0 becomes 5, so each item moves to the next
			// entry, one row lower.
			movingItemNum[i] = movingItemNum[i] == 0 ? movingItemNum.Length - 1 : movingItemNum[i] - 1;
		}

		if (playSE)
		{
			SoundManager.PlaySE(SoundManager.SE_TYPE.SLOT_STOP1);
		}
	}
}
