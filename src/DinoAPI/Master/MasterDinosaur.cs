using UnityEngine;

namespace DinosaurLib {
	/// \brief ダウンロードアセットに含まれるAtlasImageクラス
    [System.Serializable]
    public class AtlasImage {
        /// \brief 構築処理
        public AtlasImage() {
        }

		/// <summary>
		/// AtlasPath is cased differently from imageName below. A case-sensitive name-matching
		/// deserializer needs the source keys spelled exactly as declared.
		/// </summary>
		public string AtlasPath { get; set; }
		public string imageName { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるMasterDinosaurクラス
    [System.Serializable]
    public class MasterDinosaur {
        /// \brief 構築処理
        public MasterDinosaur() {
        }

        /// <summary>
        /// Members here are auto-properties, not fields. Unity's built-in serializer reads only
        /// fields, so [System.Serializable] alone does not make these appear in its output.
        /// </summary>
        public int id { get; set; }
        public int dinosaurAttributeId { get; set; }
        public string name { get; set; }
        /// <summary>
        /// eraId is a plain int with no range check here.
        /// </summary>
        public int eraId { get; set; }
        public int level { get; set; }
        public string info { get; set; }
        public int rareLevel { get; set; }
        public int coinsToBuy { get; set; }
        public int jewelsToBuy { get; set; }
        /// <summary>
        /// sellFlag is an int, not a bool, so values other than 0 and 1 are kept exactly as given.
        /// </summary>
        public int sellFlag { get; set; }
        public int hatchingTime { get; set; }
        public int hatchingXP { get; set; }
        public int totalLength { get; set; }
        public string habits { get; set; }
        public string hint { get; set; }
        public string region { get; set; }
        public int specialCondition { get; set; }
        public int sound { get; set; }
        /// <summary>
        /// Carries separate start and end frame arrays. Nothing here keeps their lengths equal, so
        /// code reading them by index must check both.
        /// </summary>
        public Motion motion { get; set; }
        /// <summary>
        /// A missing source value leaves this array null rather than empty, since the constructor
        /// sets nothing.
        /// </summary>
        public int[] rateMinites { get; set; }
        public string infoNeo { get; set; }
        public string hintDetail { get; set; }
        /// <summary>
        /// hintDetailId is a string, unlike the int ids elsewhere in this class.
        /// </summary>
        public string hintDetailId { get; set; }
        public int hintDetailJewel { get; set; }
        /// <summary>
        /// collectId is an array, so one dinosaur can list several ids. It is null when the source
        /// omits the key.
        /// </summary>
        public int[] collectId { get; set; }
        public int neoFlag { get; set; }
        public int rewardCoin { get; set; }
        public int rewardJewel { get; set; }
        public int rewardFood { get; set; }
        public int rewardExp { get; set; }
        public int rewardTimeRate { get; set; }
        /// <summary>
        /// rarity is a double kept apart from the integer rareLevel. Neither is computed from the
        /// other here.
        /// </summary>
        public double rarity { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるMasterDinosaurAttributeクラス
    [System.Serializable]
    public class MasterDinosaurAttribute {
        /// \brief 構築処理
        public MasterDinosaurAttribute() {
        }

        /// <summary>
        /// This is a plain id and name pair. MasterEra and MasterNameList have the same shape but
        /// are distinct types and cannot be swapped for one another.
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるMasterEraクラス
    [System.Serializable]
    public class MasterEra {
        /// \brief 構築処理
        public MasterEra() {
        }

        public int id { get; set; }
        public string name { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるマップ上に配置されるオブジェクトクラス
    [System.Serializable]
    public class MasterMapObject {
        /// \brief 構築処理
        public MasterMapObject() {
        }

        /// <summary>
        /// Base of every map object type below. A member added or renamed here also changes
        /// Habitat, Decoration, Nest, Lab, ExploreCamp, FoodHouse, Obstacle, CoinPot, JewelMine,
        /// Storage and SummonerObject.
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
        public int level { get; set; }
        public int eraId { get; set; }
        public int coinsToBuy { get; set; }
        public int jewelsToBuy { get; set; }
        public int squareSize { get; set; }
        public string info { get; set; }
        public int buildTime { get; set; }
        public string prefabPath { get; set; }
        public int exp { get; set; }
        public int sellFlag { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる生息地（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterHabitat : MasterMapObject {
        /// \brief 構築処理
        public MasterHabitat() {
        }

        /// <summary>
        /// These members exist only on habitats. Other map types do not inherit them.
        /// </summary>
        public int dinosaurCapacity { get; set; }
        public int upgradeId { get; set; }
        public int coinCapacity { get; set; }
        public int allowDinosaurAttributeId { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる装飾オブジェクトクラス
    [System.Serializable]
    public class MasterDecoration : MasterMapObject {
        /// \brief 構築処理
        public MasterDecoration() {
        }

        public int mode { get; set; }
        public int dinosaurAttributeId { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる巣（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterNest : MasterMapObject {
        /// \brief 構築処理
        public MasterNest() {
        }

        /// <summary>
        /// MasterNest names this upgrade, while MasterHabitat and MasterCoinPot use upgradeId. Code
        /// reading the upgrade link must use the name that belongs to each type.
        /// </summary>
        public int upgrade { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる研究室（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterLab : MasterMapObject {
        /// \brief 構築処理
        public MasterLab() {
        }
    }

    /// \brief ダウンロードアセットに含まれる探検隊キャンプ（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterExploreCamp : MasterMapObject {
        /// \brief 構築処理
        public MasterExploreCamp() {
        }
    }

    /// \brief ダウンロードアセットに含まれるフードハウス（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterFoodHouse : MasterMapObject {
        /// \brief 構築処理
        public MasterFoodHouse() {
        }
    }

    /// \brief ダウンロードアセットに含まれる障害物（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterObstacle : MasterMapObject {
        /// \brief 構築処理
        public MasterObstacle() {
        }
    }

    /// \brief ダウンロードアセットに含まれるコインポット（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterCoinPot : MasterMapObject {
        /// \brief 構築処理
        public MasterCoinPot() {
        }

        /// <summary>
        /// These repeat member names from MasterHabitat but are separate declarations. Changing one
        /// class does not change the other.
        /// </summary>
        public int upgradeId { get; set; }
        public int coinCapacity { get; set; }
        public int rate { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるジュエルマイン（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterJewelMine : MasterMapObject {
        /// \brief 構築処理
        public MasterJewelMine() {
        }

        /// <summary>
        /// Same capacity-and-rate shape as MasterCoinPot, but declared separately, so the two never
        /// share code through a base type.
        /// </summary>
        public int jewelCapacity { get; set; }
        public int rate { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるストレージ（マップ上に配置されるオブジェクト）クラス
    [System.Serializable]
    public class MasterStorage : MasterMapObject {
        /// \brief 構築処理
        public MasterStorage() {
        }

        /// <summary>
        /// Nothing here keeps maxUpgrade equal to the length of masterStorageStatus. Code that
        /// indexes the array by upgrade level has to bound-check against the array itself.
        /// </summary>
        public int maxUpgrade { get; set; }
        public MasterStorageStatus[] masterStorageStatus { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるサモナーハウスクラス
    [System.Serializable]
    public class MasterSummonerObject : MasterMapObject {
        /// \brief 構築処理
        public MasterSummonerObject() {
        }
    }

    /// \brief ダウンロードアセットに含まれるストレージの強化ステータスクラス
    [System.Serializable]
    public class MasterStorageStatus {
        /// \brief 構築処理
        public MasterStorageStatus() {
        }

        /// <summary>
        /// One element of MasterStorage.masterStorageStatus. Its position in that array is the only
        /// link to a storage level.
        /// </summary>
        public int boostRate { get; set; }
        public int buildingTime { get; set; }
        public int cost { get; set; }
    }

	/// \brief ダウンロードアセットに含まれるMasterNameListオブジェクトクラス
    [System.Serializable]
    public class MasterNameList {
        /// \brief 構築処理
        public MasterNameList() {
        }

        public int id { get; set; }
        public string name { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるMasterFoodオブジェクトクラス
    [System.Serializable]
    public class MasterFood {
        /// \brief 構築処理
        public MasterFood() {
        }

        /// <summary>
        /// Not derived from MasterMapObject, even though prefabPath, buildTime and exp share names
        /// with it. Code written against MasterMapObject will not accept it.
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
        public int upgrade { get; set; }
        public int foodQuantity { get; set; }
        public int coinsToBuy { get; set; }
        public int buildTime { get; set; }
        public int exp { get; set; }
        public string prefabPath { get; set; }
        public int unlockCost { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる課金アイテムクラス
    [System.Serializable]
    public class PurchaseItem {
        /// \brief 構築処理
        public PurchaseItem() {
        }
        /// \brief ID
        public int id { get; set; }
        /// \brief 名称
        public string name { get; set; }
        /// \brief 購入区分
        public int buyKind { get; set; }
        /// \brief 数量
        public int amount { get; set; }
        /// \brief プロダクトID
        public string productID { get; set; }
        /// \brief プレハブへのパス
        public string prefabPath { get; set; }
        /// \brief xの座標
        public int xPosition { get; set; }
        /// \brief yの座標
        public int yPosition { get; set; }
        /// \brief 販売フラグ
        public int sellFlag { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるジュエル課金クラス
    [System.Serializable]
    public class MasterPurchase {
        /// \brief 構築処理
        public MasterPurchase() {
        }
		/// \brief 課金アイテム郡のクラス
        public PurchaseItem[] items { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる拡張アイテムクラス
    [System.Serializable]
    public class ExpandItem {
        /// \brief 構築処理
        public ExpandItem() {
        }
		/// \brief 拡張ID
        public int id { get; set; }
		/// \brief フードハウス数制限
        public int foodHouseLimit { get; set; }
		/// \brief 生息地数制限
        public int habitatLimit { get; set; }
		/// \brief コインポット数制限
        public int coinPotLimit { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる時代情報を配下に持つプレイヤーレベル制限クラス
    [System.Serializable]
    public class SubPlayerLevelLimitEra {
        /// \brief 構築処理
        public SubPlayerLevelLimitEra() {
        }
		/// \brief 拡張アイテム
        public ExpandItem[] expandItems { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるプレイヤーレベル制限クラス
    [System.Serializable]
    public class MasterPlayerLevelLimit {
        /// \brief 構築処理
        public MasterPlayerLevelLimit() {
        }
		/// \brief プレイヤーレベルリミットの時代情報
        public SubPlayerLevelLimitEra[] eras { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる拡張条件アイテムクラス
    [System.Serializable]
    public class ExpandCondition {
        /// \brief 構築処理
        public ExpandCondition() {
        }
		/// \brief 拡張条件ID
        public int id { get; set; }
        /// \brief 条件No
        public int no { get; set; }
		/// \brief 名称
        public string name { get; set; }
		/// \brief プレイヤーレベル
        public int level { get; set; }
		/// \brief 要コイン
        public int cost { get; set; }
		/// \brief 所要時間
        public int expandTime { get; set; }
		/// \brief 正味経験値
        public int exp { get; set; }
		/// \brief 障害物増加数
        public int obstacleCount { get; set; }
        /// \brief 拡張可能区分
        public int expansionFlag { get; set; }
        /// \brief 拡張可能情報
        public string info { get; set; }
		/// \brief 完了情報
        public string completeInfo { get; set; }
		/// \brief 販売フラグ
        public int sellFlag { get; set; }
		/// \brief スキップ時のジュエル消費数
        public int skipJewel { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる拡張条件クラス
    [System.Serializable]
    public class MasterExpand {
        /// \brief 構築処理
        public MasterExpand() {
        }
		/// \brief 拡張アイテム
        public ExpandCondition[] expandConditions { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるスペシャル用拡張条件クラス
    [System.Serializable]
    public class MasterExpandSpecial {
        /// \brief 構築処理
        public MasterExpandSpecial() {
        }
		/// \brief 拡張アイテム
        public ExpandCondition[] expandConditions { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるプレイヤーレベル累計経験値クラス
    public class MasterPlayerLvUpTotalExp {
        /// \brief 構築処理
        public MasterPlayerLvUpTotalExp() {
        }
        /// \brief ID
        public int id { get; set; }
        /// \brief レベル
        public int level { get; set; }
        /// \brief 正味経験値
        public int nesExp { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる初期化障害物アイテムクラス
    public class InitObstacleItem {
        /// \brief 構築処理
        public InitObstacleItem() {
        }
		/// \brief 障害物のマスターID
        public int masObstacle { get; set; }
		/// \brief UnityプロジェクトのX座標
        public double posX { get; set; }
		/// \brief UnityプロジェクトのZ座標
        public double posZ { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる初期化障害物クラス
    public class MasterInitObstacle {
        /// \brief 構築処理
        public MasterInitObstacle() {
        }
		/// \brief 障害物アイテム
        public InitObstacleItem[] initObstacleItems { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるブリードベース属性アイテムクラス
    public class BreedAttributeItem {
        /// \brief 構築処理
        public BreedAttributeItem() {
        }
		/// \brief 第1の属性のID
        public int unitDinoAttributeIdA { get; set; }
		/// \brief 第２の属性ID
        public int unitDinoAttributeIdB { get; set; }
		/// \brief 比率
        public int ratio { get; set; }
		/// \brief 結果属性ID
        public int resultDinoAttributeId { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるブリードベースレアアイテムクラス
    public class BreedRareItem {
        /// \brief 構築処理
        public BreedRareItem() {
        }
		/// \brief 第１のレア度
        public int unitDinoRareLvA { get; set; }
		/// \brief 第２のレア度
        public int unitDinoRareLvB { get; set; }
		/// \brief 比率
        public int ratio { get; set; }
		/// \brief 結果レア度
        public int resultDinoRareLv { get; set; }
    }


    /// \brief ダウンロードアセットに含まれるブリードベースクラス
    public class MasterBreedBase {
        /// \brief 構築処理
        public MasterBreedBase() {
        }
		/// \brief ブリードベース属性アイテム(複数)
        public BreedAttributeItem[] breedAttributeItems { get; set; }
		/// \brief ブリードベースレアアイテム(複数)
        public BreedRareItem[] breedRareItems { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる属性例外処理クラス
    public class MasterBreedEpicException {
        /// \brief 構築処理
        public MasterBreedEpicException() {
        }
		/// \brief 第１のユニットの恐竜IDタイプ
        public int unitDinoMasIdA { get; set; }
		/// \brief 第２のユニットの恐竜IDタイプ
        public int unitDinoMasIdB { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる探検隊属性アイテムクラス
    public class ExploreCampAttributeItem {
        /// \brief 構築処理
        public ExploreCampAttributeItem() {
        }
		/// \brief ユニットの属性ID
        public int unitDinoAttributeId { get; set; }
		/// \brief 比率
        public int ratio { get; set; }
		/// \brief 結果属性ID
        public int resultDinoAttributeId { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる探検隊レアアイテムクラス
    public class ExploreCampRareItem {
        /// \brief 構築処理
        public ExploreCampRareItem() {
        }
		/// \brief ユニットのレア度
        public int unitDinoRareLv { get; set; }
		/// \brief 比率
        public int ratio { get; set; }
		/// \brief 結果レア度
        public int resultDinoRareLv { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる探検隊ベースアイテムクラス
    public class MasterExploreCampBase {
        /// \brief 構築処理
        public MasterExploreCampBase() {
        }
		/// \brief 探検隊属性アイテム郡
        public ExploreCampAttributeItem[] exploreCampAttributeItems { get; set; }
		/// \brief 探検隊レアアイテム郡
        public ExploreCampRareItem[] exploreCampRareItems { get; set; }
    }

    ///  \brief ダウンロードアセットに含まれるブリードスペシャルアイテムクラス
    public class ExBreedSpecialItem {
        /// \brief 構築処理
        public ExBreedSpecialItem() {
        }
		/// \brief create_flag
        public int creationFlag { get; set; }
		/// \brief 第1ユニットの恐竜ID
        public int unitDinosaurMasIdA { get; set; }
		/// \brief 第2ユニットの恐竜ID
        public int unitDinosaurMasIdB { get; set; }
		/// \brief 比率
        public int ratio { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるブリードスペシャルクラス
    public class MasterExBreedSpecial {
        /// \brief 構築処理
        public MasterExBreedSpecial() {
        }
		/// \brief 結果を生成するマスターの恐竜ID
        public int resultDinosaurMasId { get; set; }
		/// \brief スペシャルユニット条件
        public int specialCondition { get; set; }
		/// \brief ブリードスペシャルアイテム
        public ExBreedSpecialItem[] exBreedSpecialItems { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるスタートフレームエンド情報クラス
    public class Motion {
        /// \brief 構築処理
        public Motion() {
        }
		/// \brief スタートフレーム
        public int[] startFlame { get; set; }
		/// \brief エンドフレーム
        public int[] endFlame { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるゴール情報クラス
    public class MasterGoal {
        /// \brief 構築処理
        public MasterGoal() {
        }
		/// \brief ID
        public int id { get; set; }
		/// \brief 時代情報
        public int eraId { get; set; }
		/// \brief 優先度
        public int priority { get; set; }
		/// \brief 機能情報
        public int feature { get; set; }
		/// \brief ゴールレベル
        public int level { get; set; }
		/// \brief タイトル
        public string title { get; set; }
		/// \brief 本文
        public string subject { get; set; }
		/// \brief ゴールタイプ
        public int type { get; set; }
		/// \brief ゴール判定属性
        public int attribute { get; set; }
		/// \brief ゴールカウント
        public long count { get; set; }
		/// \brief アイコン画像
        public int icon { get;set; }
		/// \brief コンプリート文字列
        public string completeCaption { get; set; }
		/// \brief 獲得経験値
        public int acqExp { get; set; }
		/// \brief 獲得コイン数
        public int acqCoin { get; set; }
		/// \brief 獲得フード数
        public int acqFood { get; set; }
		/// \brief 獲得ジュエル数
        public int acqJewel { get; set; }
		/// \brief 獲得恐竜ID
        public int acqEgg { get; set; }
		/// \brief 獲得ヒント数
        public int acqHint { get; set; }
		/// \brief 親マスターゴールID
        public int[] parentId { get; set; }
		/// \brief 期間限定ゴール用開始日
        public System.DateTime termGoalBeginDate { get; set; }
		/// \brief 期間限定ゴール用終了日
        public System.DateTime termGoalEndDate { get; set; }
		/// \brief 制限ゴールフラグ
        public int limitGoal { get; set; }
		/// \brief 制限ゴール残り時間
        public int limitGoalTime { get; set; }
		/// \brief 制限ゴール演出ID
        public int limitGoalFileId { get; set; }
        /// \brief 要ジュエル
        public int skipJewel { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるゴール情報 Json形式クラス
    public class MasterGoalJsonFormat {
        /// \brief 構築処理
        public MasterGoalJsonFormat() {
        }
		/// \brief アトリビュート識別
        public int Type { get; set; }
		/// \brief ゴールテーブルへのアクセス用アイテム郡
        public MasterGoal[] items { get; set; }
    }


    /// <summary>
    /// One achievement row. achievementId is a string unlike the int id beside it, and count is a
    /// long like MasterGoal.count, so large targets are not cut to int.
    /// </summary>
    public class MasterAchievementItem {
        public MasterAchievementItem() {
        }
		/// \brief ID
        public int id { get; set; }
		/// \brief 実績ID
        public string achievementId { get; set; }
		/// \brief ゴールカウント
        public long count { get; set; }
    }
    /// <summary>
    /// Groups achievement rows. A null items array means this attribute has no rows.
    /// </summary>
    public class MasterAchievementAttribute {
        public MasterAchievementAttribute() {
        }
		/// \brief 属性
        public MasterAchievementItem[] items { get; set; }
    }
    /// <summary>
    /// Top level of the achievement data: attributes, each holding items. Walking it means two
    /// levels of arrays, and either level may be null.
    /// </summary>
    public class MasterAchievementJsonFormat {
        public MasterAchievementJsonFormat() {
        }
		/// \brief アトリビュート
        public MasterAchievementAttribute[] attributes { get; set; }
    }

    /// <summary>
    /// JackPotItem holds its values in properties, unlike the slot classes below that use public
    /// fields. The two styles need different handling by field-only serializers.
    /// </summary>
    [System.Serializable]
    /// \brief ダウンロードアセットに含まれるJackPotItemクラス
    public class JackPotItem {
        /// \brief 構築処理
        public JackPotItem() {
        }
        /// \brief Half秒の出現率
        public int rateHarf { get; set; }
        /// \brief 30秒の出現率
        public int rateSec30 { get; set; }
    }

    /// \brief ダウンロードアセットに含まれる時代別JackPotクラス
    [System.Serializable]
    public class SubJackPot {
        /// \brief 構築処理
        public SubJackPot() {
        }
        /// \brief JackPotアイテム(複数)
        public JackPotItem[] jackPotItems { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるJackPotクラス
    [System.Serializable]
    public class MasterJackPot {
        /// \brief 構築処理
        public MasterJackPot() {
        }
        /// \brief 時代
        public SubJackPot[] eras { get; set; }
    }


    /// \brief ダウンロードアセットに含まれるスロット確率クラス
    [System.Serializable]
    public class SlotProbability {
        /// \brief 構築処理
        public SlotProbability() {
        }
        /// \brief スロットの数値に対する確率
        public int[] rate { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるスロット用伝説の恐竜クラス
    [System.Serializable]
    public class SlotLegendaryDinosaur {
        /// \brief 構築処理
        public SlotLegendaryDinosaur() {
        }
        /// \brief パラメータ(複数)
        public LegendaryDinosaurParameter[] parameters { get; set; }
    }

    /// \brief ダウンロードアセットに含まれるスロット用伝説の恐竜パラメータクラス
    [System.Serializable]
    public class LegendaryDinosaurParameter {
        /// \brief 恐竜マスターID
        public int dinosaurMasterId;
        /// \brief 出現率
        public int rate;
    }

    /// \brief ダウンロードアセットに含まれるスロットゲーム報酬クラス
    [System.Serializable]
    public class SlotPlayParameter {
        /// \brief スロットカードが持つコイン、ジュエル、アイテムの値
        public int value;
        /// \brief コイン、ジュエル、アイテム等の種類
        public int kind;
    }
    /// \brief ダウンロードアセットに含まれるスロット報酬一覧クラス
    [System.Serializable]
    public class SlotPage {
        /// \brief スロットマシンに並んでいるSlotItemCard
        public SlotItemCard[] slotItemCards;
    }
    /// \brief ダウンロードアセットに含まれるスロットの一枚パラメータクラス
    [System.Serializable]
    public class SlotItemCard {
        /// \brief スロットの一枚パラメータ
        public SlotItemCardParameter[] parameters;
    }
    /// \brief ダウンロードアセットに含まれるスロットの一枚パラメータクラス
    [System.Serializable]
    public class SlotItemCardParameter {
        /// \brief レア系場合にはプレイ回数での出現率、それ以外の場合には最大値が設定される
        public int rateMax;
        /// \brief 報酬がレアの場合を除くと一列揃いの下限値が設定される
        public int rateMin;
        /// \brief 報酬の下限値
        public int baseValue;
        /// \brief コイン、ジュエル、アイテム等の種類
        public int kind;
    }

    /// \brief ダウンロードアセットに含まれるフード研究スロット情報クラス
    [System.Serializable]
    public class FoodResearchSlot {
        /// \brief フード研究ID
        public int masterId;
        /// \brief フード研究コンプリート条件回数
        public int conditionCnt;
        /// \brief フード研究スロットプレイに必要なコイン
        public int slotCoin;

        /// \brief フード研究スロットアイテム(複数)
        public FoodResearchSlotItem[] foodResearchSlotItems;
    }

    /// \brief ダウンロードアセットに含まれるフード研究スロットアイテム情報クラス
    [System.Serializable]
    public class FoodResearchSlotItem {
        /// \brief 前のリール位置
        public int preReel;
        /// \brief リール位置
        public int reel;
        /// \brief 出現率
        public int rate;
    }

    /// \brief ダウンロードアセットに含まれるお知らせ情報マスタ
    [System.Serializable]
    public class MasterAnnouncement {
        /// \brief お知らせ情報マスタID
        public int id;
        /// \brief お知らせ対象時代
        public int eraId;
        /// \brief お知らせ表示フラグ
        public int visible;
        /// \brief お知らせ文
        public string announce;
    }

    /// \brief ダウンロードアセットに含まれる削除時障害物クラス
    [System.Serializable]
    public class MasterDeleteObstacle
    {
        /// \brief 削除時障害物ID配列
        public int[] deleteId;
    }
    
    /// \brief ダウンロードアセットに含まれるサモナー情報クラス
    public class MasterSummoner
    {
        /// \brief 構築処理
        
        public MasterSummoner()
        {
        }
        /// \brief ID
        public int id;
        /// <summary>
        /// These are the bounds of the limited period. Nothing here checks that start comes before
        /// end, and an unset bound is DateTime's default value.
        /// </summary>
        public System.DateTime limitedStartTime;
        public System.DateTime limitedEndTime;
        public int fbRegistJewel;
        /// <summary>
        /// Holds the dinosaurs this summoner offers. It stays null unless the data fills it.
        /// </summary>
        public MasterSummonerDinosaur[] items;
        /// \brief 召喚の支払い種類（MasterSummonerDinosaur.summonType）
        public static class Banner { public const int COIN = 0; }
    }

    /// <summary>
    /// One entry of MasterSummoner.items, giving which dinosaur it is and how it is paid for.
    /// </summary>
    public class MasterSummonerDinosaur
    {
        public int dinosaurMasId;
        /// <summary>
        /// summonType takes values from MasterSummoner.Banner. Only COIN (0) is defined there, and
        /// 0 is also the default int, so an unset summonType reads as COIN.
        /// </summary>
        public int summonType;
        public int summonValue;
    }
}
