/*
 * Writes the player's coins, jewels and food into three labels. Coins and food are kept per era;
 * jewels are one shared count.
 */
using UnityEngine;
using DinosaurLib;

/// <summary>
/// メイン画面の所持数表示（"Value"）: 今の時代のコイン・えさとジュエル
/// </summary>
public class MainValue : MonoBehaviour
{
	public UILabel _coin;
	public UILabel _jewel;
	public UILabel _food;

	/// <summary>
	/// プレイヤーの所持数を表示に反映する
	/// </summary>
	public void SetValue()
	{
		PlayerStatusInfo statusInfo = DApiReceiverData.playerData.statusInfo;
		// Era ids start at 1, so era 2 reads index 1 of the per-era arrays. nowEraId must be at
		// least 1.
		int era = DApiReceiverData.playerData.nowEraId - 1;
		_coin.text = string.Format( "{0:#,0}", statusInfo.coins[era] );
		_jewel.text = string.Format( "{0:#,0}", statusInfo.jewels );
		_food.text = string.Format( "{0:#,0}", statusInfo.foods[era] );
	}
}
