/*
 * Shows one reward popup: Initalize picks the icon from the reward type's number and writes the
 * amount. It then schedules its own removal after ONE_SHOT_TIME seconds, except for
 * TYPE_JEWELS_FOUNTAIN, which stays until something else invokes Destroy.
 */
using UnityEngine;

/// <summary>
/// 施設の報酬演出（"Prefab/Item/Splash", "Prefab/Item/SplashNonOneShot"）
/// 報酬の種類のアイコンと獲得数を出す
/// 一回きりの演出は終わったら自分で消え、ジュエルの噴水は呼び出し側が Invoke("Destroy") で消す
/// </summary>
public class SplashAnimation : MonoBehaviour
{
	#region 定数
	/// <summary>一回きりの演出の長さ（秒）</summary>
	private const float ONE_SHOT_TIME = 1.0f;
	/// <summary>報酬の種類（ObjectCollider.RewardType の順）ごとのアイコン</summary>
	private static readonly string[] ICON_SPRITE_NAME = { "icon_main_coins", "icon_main_foods", "icon_main_ex", "icon_main_jewels", "icon_main_jewels" };
	#endregion

	#region インスペクタ
	public UISprite _icon;
	public UILabel _value;
	#endregion

	/// <summary>
	/// 報酬の種類と獲得数を設定して演出を始める
	/// </summary>
	public void Initalize(ObjectCollider.RewardType type, int value)
	{
		_icon.spriteName = ICON_SPRITE_NAME[(int)type];
		// Example: 12345 becomes "+12,345", while zero or a negative value clears the label.
		_value.text = (value > 0) ? "+" + string.Format("{0:#,0}", value) : string.Empty;

		if (type != ObjectCollider.RewardType.TYPE_JEWELS_FOUNTAIN)
		{
			Invoke("Destroy", ONE_SHOT_TIME);
		}
	}

	/// <summary>
	/// 演出を消す
	/// </summary>
	public void Destroy()
	{
		Destroy(gameObject);
	}
}
