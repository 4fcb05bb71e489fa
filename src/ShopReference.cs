/*
 * Shop-wide constants: deal badge sprites and item ids, a bonus-rate table, and the dinosaur
 * counts and message text for unlocking a new era.
 */
using UnityEngine;

public class ShopReference
{
	public const string BEST_DEAL_ICON_NAME = "card_bestdeal";
	/// <summary>
	/// Ids step by 8, the same as the rows of DEAL_BONUS_RATE; each great-deal id is one below a
	/// best-deal id.
	/// </summary>
	public static readonly int[] BEST_DEAL_ID =
	{
		6, 14, 22, 30, 38, 46, 54, 62, 70
	};

	public const string GREAT_DEAL_ICON_NAME = "card_greatdeal";
	public static readonly int[] GREAT_DEAL_ID =
	{
		5, 13, 21, 29, 37, 45, 53, 61, 69
	};

	/// <summary>
	/// 72 entries, nine rows of eight, laid out in three blocks of three rows.
	/// </summary>
	public static readonly int[] DEAL_BONUS_RATE =
	{
		0, 5, 10, 15, 20, 33, 50, 66,
		0, 25, 30, 35, 40, 50, 55, 97,
		0, 50, 60, 80, 100, 64, 150, 100, 

		0, 5, 10, 15, 20, 32, 50, 65,
		0, 25, 30, 35, 40, 50, 55, 97,
		0, 50, 60, 80, 100, 63, 150, 95, 

		0, 5, 10, 15, 20, 130, 50, 200,
		0, 25, 30, 35, 40, 50, 55, 100,
		0, 50, 60, 80, 100, 130, 150, 200
	};

	public const string JEWEL_MINE_NAME = "Jewel Mine";
	public const int TRIASSIC_NEW_ERA_BUY_NEED_DINOSAUR = 10;
	public const int JURASSIC_NEW_ERA_BUY_NEED_DINOSAUR = 50;
	/// <summary>
	/// {0} takes the species count and {1} the jewel cost, for string.Format.
	/// </summary>
	public const string NEW_ERA_IMPOSSIBLE_WORD_FORMAT = "You need {0} species of dinosaurs to unlock new era. Do you want to use {1} jewels to skip this mission and unlock new era?";
}
