using UnityEngine;

/// <summary>
/// 巣の卵置き場
/// 卵台（eggs）ごとに卵の絵を出し、巣のレベル（置ける卵の数）に合わせて卵台を出す
/// </summary>
public class NestEggPoint : MonoBehaviour {

	/* --- インスペクタ --- */
	public Transform[] eggs;					// 卵台（巣が Egg コンポーネントを付ける）
	public DinosaurProgressBar[] progressBar;	// 卵台ごとの孵化プログレスバー

	/// <summary>
	/// 卵台 index に恐竜の卵を出す（dinosaurMasterId が 0 なら卵を消す）
	/// </summary>
	public void SetEggs(int index, int dinosaurMasterId) {
		UISprite sprEgg = eggs[index].GetComponent<UISprite>();
		sprEgg.enabled = (dinosaurMasterId != 0);
		if (dinosaurMasterId != 0) {
			sprEgg.spriteName = string.Format(Egg.NORMAL_EGG_IMAGE_NAME_FORMAT, dinosaurMasterId);
		}
	}

	/// <summary>
	/// 巣のレベルで使える数だけ卵台を出す
	/// </summary>
	public void SetStand(int upgradeLevel) {
		for (int i = 0; i < eggs.Length; i++) {
			eggs[i].gameObject.SetActive(i < upgradeLevel);
		}
	}
}
