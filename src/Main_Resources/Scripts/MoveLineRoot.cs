/*
 * Places a dinosaur on a movement line. It picks the sea, sky or land line set by the dinosaur's
 * attribute, then the line in that set with the fewest children. The dinosaur is made a child of
 * that line at a random X and with a random direction. The line is then handed to DinosaurLineMove
 * so walking can begin.
 */
using UnityEngine;

/// <summary>
/// 施設の絵（"graphics"）が持つ恐竜の移動ライン
/// 陸・海・空のラインから恐竜の属性に合うものを選び、恐竜をそのラインに乗せる
/// </summary>
public class MoveLineRoot : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// These match DinosaurAttribute.SEA and DinosaurAttribute.SKY.
	/// </summary>
	private const int ATTRIBUTE_SEA = 3;	// 海の属性ID
	private const int ATTRIBUTE_SKY = 4;	// 空の属性ID
	#endregion

	#region インスペクタ
	public GameObject[] goWalkMoveLine;	// 陸のライン
	public GameObject[] goSeaMoveLine;	// 海のライン
	public GameObject[] goSkyMoveLine;	// 空のライン
	#endregion

	/// <summary>
	/// 恐竜を属性に合ったラインの中で一番空いているラインに乗せる
	/// </summary>
	public void SetLine(ref Dinosaur dinosaur)
	{
		GameObject[] goLines = GetMoveLine(dinosaur.cMaster.dinosaurAttributeId);
		int nLine = 0;
		// Keeps the line with the fewest children, and a tie keeps the earlier index. For example,
		// counts 2, 1, 1 pick index 1.
		for (int i = 1; i < goLines.Length; i++) {
			if (goLines[i].transform.childCount < goLines[nLine].transform.childCount) {
				nLine = i;
			}
		}
		// With no lines at all, the dinosaur goes under this object itself and iLineNum stays 0.
		Transform traLine = (goLines.Length > 0) ? goLines[nLine].transform : transform;

		dinosaur.iLineNum = nLine;
		// The int overload of Random.Range leaves out the max, so this gives 0 or 1.
		dinosaur.eDirection = (Dinosaur.Direction)Random.Range(0, 2);
		dinosaur.transform.parent = traLine;
		// The float overload of Random.Range includes both ends, so the start X lies inside the
		// span DinosaurLineMove walks.
		dinosaur.transform.localPosition = new Vector3(Random.Range(-DinosaurLineMove.LINE_HALF_LENGTH, DinosaurLineMove.LINE_HALF_LENGTH), 0, 0);

		DinosaurLineMove cMove = dinosaur.GetComponent<DinosaurLineMove>();
		if (cMove) {
			cMove.traLine = traLine;
		}
	}

	/// <summary>
	/// 属性に合うラインを返す（ない時は陸のライン）
	/// </summary>
	private GameObject[] GetMoveLine(int attributeId)
	{
		GameObject[] goLines = null;
		if (attributeId == ATTRIBUTE_SEA) {
			goLines = goSeaMoveLine;
		} else if (attributeId == ATTRIBUTE_SKY) {
			goLines = goSkyMoveLine;
		}
		// If the sea or sky set is unset or empty, the land set is used. Any other attribute also
		// uses land.
		if (goLines == null || goLines.Length == 0) {
			goLines = goWalkMoveLine;
		}
		// Returns an empty array instead of null, so SetLine can read Length and loop without a
		// null check.
		return goLines ?? new GameObject[0];
	}
}
