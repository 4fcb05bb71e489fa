using UnityEngine;
using DinosaurLib;

public class ResearchInfo : MonoBehaviour {

	/// <summary>
	/// 費用表示用ラベル
	/// </summary>
	public UILabel label_money;

	/// <summary>
	/// 食材名表示用ラベル
	/// </summary>
	public UILabel label_name;

	/// <summary>
	/// 食材提供時間
	/// </summary>
	public UILabel label_foodsPerHours;

	/// <summary>
	/// 表示されているかどうか
	/// </summary>
	private bool isDisplayed = false;
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="masterID">対象の食材ID</param>
	public void Init(int masterID)
	{
		// masterID is 1-based and masterFoods is indexed from zero, so ID 1 reads element 0.
		MasterFood food = DApiReceiverData.masterFoods[masterID-1];

		label_money.text = string.Format("{0:N0}", food.coinsToBuy);
		label_name.text = food.name;
		// buildTime is divided by 3600 to show hours; for example, 7200 shows as "2hr".
		label_foodsPerHours.text = string.Format("{0:N0}", food.foodQuantity) + " foods / " + (food.buildTime / 3600).ToString() + "hr";
		isDisplayed = false;
	}

	/// <summary>
	/// アニメーションを実行
	/// </summary>
	public void PlayAnimation()
	{
		if (!isDisplayed)
		{
			animation.Play("InfoViewEnable");
		}
		else
		{
			animation.Play("InfoViewDisable");
		}

		// Each call flips the state, so calls alternate between the enable and disable clips. Init
		// puts it back on the enable side.
		isDisplayed = !isDisplayed;
	}
}
