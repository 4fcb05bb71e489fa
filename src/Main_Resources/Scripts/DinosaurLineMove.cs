/*
 * Walks a dinosaur back and forth along the local X axis of its line, between -300 and +300, at 60
 * units per second. It turns at each end and mirrors the sprite to face the way it walks. It moves
 * only while it is a child of traLine and while DinosaurAnimation reports WALK.
 */
using UnityEngine;

/// <summary>
/// 恐竜を移動ラインに沿って歩かせる
/// ラインのローカルX軸上を端から端まで歩き、端に着いたら向きを変えて往復する
/// 食べる等のモーション中は立ち止まる
/// </summary>
public class DinosaurLineMove : MonoBehaviour
{
	#region 定数
	/// <summary>ラインの半分の長さ（ラインのローカル座標）</summary>
	public const float LINE_HALF_LENGTH = 300.0f;
	/// <summary>歩く速さ（毎秒）</summary>
	public const float WALK_SPEED = 60.0f;
	#endregion

	#region 変数
	public Transform traLine;				// 歩いているライン（MoveLineRoot.SetLine で設定）
	private Dinosaur cDinosaur;
	private DinosaurAnimation cAnimation;
	#endregion

	void Start()
	{
		cDinosaur = GetComponent<Dinosaur>();
		cAnimation = GetComponent<DinosaurAnimation>();
	}

	void Update()
	{
		// ラインから外されている間（移動・アップグレード中など）は歩かない
		if (cDinosaur == null || traLine == null || transform.parent != traLine) {
			return;
		}
		if (cAnimation && cAnimation.eMotion != DinosaurAnimation.MotionType.WALK) {
			return;
		}

		bool boRight = (cDinosaur.eDirection == Dinosaur.Direction.DIRECTION_RIGHT);
		float fTarget = boRight ? LINE_HALF_LENGTH : -LINE_HALF_LENGTH;
		Vector3 vPos = transform.localPosition;
		// MoveTowards stops exactly on the target and never passes it, so the equality test below
		// can hold. For example, x 290 with a step of 60 × 0.2 = 12 lands on 300.
		vPos.x = Mathf.MoveTowards(vPos.x, fTarget, WALK_SPEED * Time.deltaTime);
		transform.localPosition = vPos;

		// 端に着いたら向きを変える
		if (vPos.x == fTarget) {
			cDinosaur.eDirection = boRight ? Dinosaur.Direction.DIRECTION_LEFT : Dinosaur.Direction.DIRECTION_RIGHT;
		}

		// 絵の向き（元の絵は左向き）
		Vector3 vScale = transform.localScale;
		// The sprite art faces left, so facing right makes X scale negative. Abs keeps the size
		// the same whatever the current sign.
		vScale.x = Mathf.Abs(vScale.x) * ((cDinosaur.eDirection == Dinosaur.Direction.DIRECTION_RIGHT) ? -1.0f : 1.0f);
		transform.localScale = vScale;
	}
}
