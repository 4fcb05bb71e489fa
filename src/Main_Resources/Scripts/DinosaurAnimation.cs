/*
 * Plays a dinosaur's motions by moving a float frame counter forward at 30 frames per second. Each
 * motion's start and end frames come from the dinosaur master. Initalize loads that data and
 * starts the walk. If nothing has set it up by Start, Start does so from the attached Dinosaur.
 * Walking loops, while eating and peculiar motions play once and then SetMotionData switches back
 * to walking. DinosaurLineMove reads eMotion and stops moving during any motion other than
 * walking.
 */
using UnityEngine;
using DinosaurLib;

/// <summary>
/// 恐竜のモーション制御
/// マスターのモーション情報（開始フレーム／終了フレーム）に従って再生区間を切り替える
/// 単発のモーション（食べる・固有）が終わったら歩きモーションに戻る
/// </summary>
public class DinosaurAnimation : MonoBehaviour
{
	#region 定数
	/// <summary>アニメーションの毎秒フレーム数</summary>
	private const float FRAME_RATE = 30.0f;
	/// <summary>モーション情報がない時の長さ（フレーム）</summary>
	private const int DEFAULT_MOTION_FRAME = 30;
	#endregion

	/// <summary>
	/// モーションの種類（マスターのモーション情報の並び順）
	/// </summary>
	public enum MotionType
	{
		WALK,		// 歩き（通常）
		EAT,		// 食べる
		PECULIAR,	// 固有モーション（進化など）
	}

	#region 変数
	public MotionType eMotion = MotionType.WALK;	// 再生中のモーション
	public float fFrame;							// 現在のフレーム
	private DinosaurLib.Motion cMotion;				// マスターのモーション情報
	#endregion

	#region 公開メソッド
	/// <summary>
	/// 恐竜マスターIDからモーション情報を読み込み、歩きモーションから始める
	/// </summary>
	public void Initalize(int dinosaurMasterId)
	{
		// Master ids start at 1, so id 5 reads dinosaurMasters[4].
		cMotion = DApiReceiverData.dinosaurMasters[dinosaurMasterId - 1].motion;
		SetMotionData(MotionType.WALK);
	}

	/// <summary>
	/// モーションを切り替えて頭から再生する
	/// </summary>
	public void SetMotionData(MotionType motion)
	{
		eMotion = motion;
		fFrame = GetStartFrame(motion);
		SsSprite ssSprite = GetComponent<SsSprite>();
		if (ssSprite) {
			ssSprite.Play();
		}
	}
	#endregion

	#region Unityイベント
	void Start()
	{
		// マップ上の恐竜は自分のマスターから初期化する
		if (cMotion == null) {
			Dinosaur dinosaur = GetComponent<Dinosaur>();
			if (dinosaur && dinosaur.cMaster != null) {
				Initalize(dinosaur.cMaster.id);
			}
		}
	}

	void Update()
	{
		// Partial frames add up: a 0.5 s frame adds 15 frames.
		fFrame += FRAME_RATE * Time.deltaTime;
		// The test is strictly greater-than, so the end frame itself is still played before the
		// loop or switch.
		if (fFrame > GetEndFrame(eMotion)) {
			if (eMotion == MotionType.WALK) {
				// 歩きはループ
				fFrame = GetStartFrame(MotionType.WALK);
			} else {
				// 単発モーションが終わったら歩きに戻る
				SetMotionData(MotionType.WALK);
			}
		}
	}
	#endregion

	#region 内部処理
	private int GetStartFrame(MotionType motion)
	{
		// Motion data that is missing or too short falls back to frame 0. For example, PECULIAR is
		// index 2, so a two-entry array gives 0.
		if (cMotion == null || cMotion.startFlame == null || cMotion.startFlame.Length <= (int)motion) {
			return 0;
		}
		return cMotion.startFlame[(int)motion];
	}

	private int GetEndFrame(MotionType motion)
	{
		if (cMotion == null || cMotion.endFlame == null || cMotion.endFlame.Length <= (int)motion) {
			// Without end data a motion lasts 30 frames from its start, which is one second at
			// FRAME_RATE.
			return GetStartFrame(motion) + DEFAULT_MOTION_FRAME;
		}
		return cMotion.endFlame[(int)motion];
	}
	#endregion
}
