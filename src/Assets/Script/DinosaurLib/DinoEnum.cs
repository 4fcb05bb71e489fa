/*
 * Holds the shared numeric codes for dinosaur, egg, lab and map-object states, effect-measure
 * categories, currencies, research reels and goal types. Most members have explicit values that
 * match the fields named in their summaries. The effect-measure enums number themselves from 1 in
 * declaration order. EnumDataStatus gives DINOSAUR_LAB_BUSY and MAPOBJECT_STATUS_RESEARCH the same
 * value 4, so a switch cannot list both, and 4 may print as either name. EnumGoalType is a class
 * of int constants so it can mix GoalsDirector.GOAL_TYPE values with numbers of its own.
 */
namespace DinosaurLib
{
	/// <summary>
	/// データ状態（恐竜の状態・卵の入手種類・工場の管理インデックス）
	/// </summary>
	public enum EnumDataStatus
	{
		/// <summary>通常（恐竜用地にいる／ショップで購入した卵）</summary>
		DINOSAUR_NORMAL = 1,
		/// <summary>交配中</summary>
		DINOSAUR_BREEDING = 2,
		/// <summary>冒険中（冒険の広場の卵）</summary>
		DINOSAUR_CAMP_BUSY = 3,
		/// <summary>研究所使用中（遺伝子研究所の卵）</summary>
		DINOSAUR_LAB_BUSY = 4,
		/// <summary>研究中（マップオブジェクトの状態）</summary>
		MAPOBJECT_STATUS_RESEARCH = 4,
		/// <summary>PlayerViewManage.factoryのコインポットのインデックス</summary>
		PLAYER_VIEW_FACTORY_COINPOT_INDEX = 5,
		/// <summary>PlayerViewManage.factoryの大コインポットのインデックス</summary>
		PLAYER_VIEW_FACTORY_COINPOT_LARGE_INDEX = 6,
		/// <summary>PlayerViewManage.factoryの宝石発掘場のインデックス</summary>
		PLAYER_VIEW_FACTORY_JEWELMINE_INDEX = 7,
		/// <summary>PlayerViewManage.factoryの大宝石発掘場のインデックス</summary>
		PLAYER_VIEW_FACTORY_JEWELMINE_LARGE_INDEX = 8,
	}

	/// <summary>
	/// 卵の孵化状態（NestItem.hatching 1:卵 50:孵化済み）
	/// </summary>
	public enum EnumDinosaurHatching
	{
		/// <summary>
		/// Only 1 and 50 are named; any stored number between them still casts to this enum without
		/// error.
		/// </summary>
		Doing = 1,
		Done = 50,
	}

	/// <summary>
	/// 卵の孵化状態（NestItem.hatching 1:卵 50:孵化済み）
	/// </summary>
	public enum EnumHatchingStatus
	{
		/// <summary>
		/// Same numbers as EnumDinosaurHatching, so a value cast between the two keeps its meaning.
		/// </summary>
		HATCHING_NOW = 1,
		HATCHING_FINISHED = 50,
	}

	/// <summary>
	/// 効果測定 カテゴリ1（何に使ったか）
	/// </summary>
	public enum EnumEffectMeasureCategory1
	{
		/// <summary>
		/// Later members count up from 1, so HABITATS is 2 and SLOT is 29; inserting a member
		/// shifts every value after it.
		/// </summary>
		EGGS = 1,
		HABITATS,
		HABITATS_BUILD,
		HABITATS_UPGRADE,
		DECORATIONS,
		FOODS,
		FOODHOUSE,
		MAKE_FOODS,
		NEST,
		LAB,
		BREED,
		EXPLORECAMP,
		EXPLORE_BUILD,
		EXPLORE,
		OBSTACLE,
		EXPANSION,
		EXPANSION_SPECIAL,
		COINPOT,
		COINPOT_BUILD,
		COINPOT_UPGRADE,
		JEWELMINE_BUILD,
		STORAGE_BUILD,
		STORAGE_UPGRADE,
		SUMMONER_BUILD,
		HATCH,
		GOAL,
		HINT,
		RESEARCH,
		SLOT,
	}

	/// <summary>
	/// 効果測定 カテゴリ2（どう使ったか）
	/// </summary>
	public enum EnumEffectMeasureCategory2
	{
		/// <summary>
		/// BUY is 1, RETRY_OK is 13, and UNDO1 through UNDO9 run from 14 to 22.
		/// </summary>
		BUY = 1,
		BUY_ANOTHER,
		UPGRADE,
		SPEEDUP,
		START,
		MAKE,
		UNLOCK,
		ELIMINATE,
		PATH,
		NEW_ERA_RELEASE,
		SLOT_AGAIN,
		RETRY_7,
		RETRY_OK,
		UNDO1,
		UNDO2,
		UNDO3,
		UNDO4,
		UNDO5,
		UNDO6,
		UNDO7,
		UNDO8,
		UNDO9,
	}

	/// <summary>
	/// 効果測定 冒険の種類（1:冒険 2:冒険・再抽選）
	/// </summary>
	public enum EnumEffectMeasureExplore
	{
		NORMAL = 1,
		SLOT_AGAIN = 2,
		CANCEL = 3,
	}

	/// <summary>
	/// 通貨の種類（ERA_ID_1:コイン ERA_ID_2:宝石 ERA_ID_3:えさ）
	/// </summary>
	public enum EnumMasterDataParam
	{
		ERA_ID_1 = 1,
		ERA_ID_2 = 2,
		ERA_ID_3 = 3,
	}

	/// <summary>
	/// 研究スロットのリールの絵柄（研究報酬マスタのpreReel/reelの添字）
	/// </summary>
	public enum EnumFoodResearchSlot
	{
		/// <summary>
		/// Zero, the default of an int, reads as no symbol.
		/// </summary>
		REEL_NONE = 0,
		REEL_7 = 1,
		REEL_OK = 2,
		REEL_NG = 3,
		REEL_DOKURO = 4,
	}

	/// <summary>
	/// 目標の種類（MasterGoal.type）
	/// 75, 76, 78 は表示用、ヒントの種類は GoalsDirector.GOAL_TYPE の番号、このゲームにない種類は目標にない番号(100～)
	/// </summary>
	public static class EnumGoalType
	{
		/// <summary>
		/// GOAL_TYPE jumps from 74 to 77 and 79, so 75, 76 and 78 never collide with a counted goal
		/// type.
		/// </summary>
		public const int ANNOUNCE = 75;
		public const int STICKER = 76;
		public const int ITEM = 78;
		/// <summary>
		/// These resolve at compile time: HABITAT 1, EGG 10, ENGG 14, BUILDING 3, SLOT 66, DINO 15,
		/// DECORATION 9, SPACE 41, OBSTACLE 40, COUNT_UP_BREEDING 55.
		/// </summary>
		public const int HABITAT = (int)GoalsDirector.GOAL_TYPE.NUM_BUILD_HABITAT;
		public const int ALIGN = (int)GoalsDirector.GOAL_TYPE.NUM_BUILD_A_SPECIFIC_HABITAT;
		public const int EGG = (int)GoalsDirector.GOAL_TYPE.NUM_BUY_EGG_ATTRIBUTE;
		public const int ENGG = (int)GoalsDirector.GOAL_TYPE.NUM_HATCH_EGG_ATTRIBUTE;
		public const int BUILDING = (int)GoalsDirector.GOAL_TYPE.NUM_BUILD_FOOD_HOUSE;
		/// <summary>
		/// Numbers from 100 lie past GOAL_TYPE's highest value of 79, so
		/// GoalsDirector.CountIsAchievedNumber returns false for them.
		/// </summary>
		public const int SCHOOL = 100;
		public const int LIBRARY = 101;
		public const int GYM = 102;
		public const int UNIVERSITY = 103;
		public const int SLOT = (int)GoalsDirector.GOAL_TYPE.NUM_JEWEL_SLOT;
		public const int DINO = (int)GoalsDirector.GOAL_TYPE.NUM_HATCH_A_SPECIFIC_EGG;
		public const int DINO_LIB = 104;
		public const int DECORATION = (int)GoalsDirector.GOAL_TYPE.NUM_BUY_DECORATION;
		public const int PROTECTOR = 105;
		public const int SPACE = (int)GoalsDirector.GOAL_TYPE.NUM_EXPAND;
		public const int OBSTACLE = (int)GoalsDirector.GOAL_TYPE.NUM_DESTROY_OBSTACLE;
		public const int CLEVER_B = 106;
		public const int CLEVER_A = 107;
		public const int CLEVER_S = 108;
		public const int FIGHTER_B = 109;
		public const int FIGHTER_A = 110;
		public const int FIGHTER_S = 111;
		public const int STRONG_B = 112;
		public const int STRONG_A = 113;
		public const int STRONG_S = 114;
		public const int UNIQUE = 115;
		public const int BODY_SIZE_B = 116;
		public const int BODY_SIZE_A = 117;
		public const int BODY_SIZE_S = 118;
		public const int BODY_SIZE_STRONGEST = 119;
		public const int SPEED_B = 120;
		public const int SPEED_A = 121;
		public const int SPEED_S = 122;
		public const int WEIGHT_B = 123;
		public const int WEIGHT_A = 124;
		public const int WEIGHT_S = 125;
		public const int COUNT_UP_BREEDING = (int)GoalsDirector.GOAL_TYPE.NUM_BREED;
	}

	/// <summary>
	/// 遺伝子研究所の交配状態（LabData.breeding）
	/// </summary>
	public enum EnumLabBreeding
	{
		/// <summary>交配可能</summary>
		Start = 1,
		/// <summary>交配中</summary>
		Doing = 2,
		/// <summary>交配終了</summary>
		Done = 3,
	}

	/// <summary>
	/// 遺伝子研究所の建設状態（MapObjectData.status）
	/// </summary>
	public enum EnumStructureStatus
	{
		/// <summary>
		/// LAB_REGIST has the same value as EnumMapObjectBuildingStatus.FINISHED on the same field.
		/// </summary>
		LAB_CREATING = 1,
		LAB_REGIST = 2,
	}

	/// <summary>
	/// マップオブジェクトの建設状態（MapObjectData.status 2:建設済み 4:研究中）
	/// </summary>
	public enum EnumMapObjectBuildingStatus
	{
		/// <summary>
		/// CAN_RESEARCH shares 4 with EnumDataStatus.MAPOBJECT_STATUS_RESEARCH.
		/// </summary>
		FINISHED = 2,
		CAN_RESEARCH = 4,
	}

	/// <summary>
	/// ジャックポット演出の状態（MapObjectData.jackpot）
	/// </summary>
	public enum EnumMapObjectJackpotStatus
	{
		NORMAL = 0,
		HALF = 1,
		TIME30 = 2,
	}

	/// <summary>
	/// フードハウスの作成状態（FoodHouseData.making）
	/// </summary>
	public enum EnumMapObjectMakingProgress
	{
		/// <summary>作成前</summary>
		PRE_MAKE = 1,
		/// <summary>作成中</summary>
		NOW_MAKE = 2,
		/// <summary>収穫前</summary>
		BEFORE = 3,
	}

	/// <summary>
	/// 遺伝子卵の状態（NestItem.neo）
	/// </summary>
	public enum EnumNeoState
	{
		NEO_OFF = 0,
		NEO_ON = 1,
	}

	/// <summary>
	/// プレイヤーデータのバージョン（PlayerData.versionCode）
	/// </summary>
	public enum EnumPlayerVersionCode
	{
		VER_3_2_0 = 2,
	}

	/// <summary>
	/// 冒険の獲得報酬（ExploreCampData.rewardKind）
	/// </summary>
	public enum EnumRewardKind
	{
		GOOD = 1,
		GREAT = 2,
		AWESOME = 3,
	}
}
