/*
 * Defines the data the game keeps in memory and writes to saves. DApiReceiverData is a static
 * store for master tables, the player's own map objects, a friend's player record and friend
 * caches. The other classes are records for players, currencies, goals, achievements, dinosaurs
 * and placed map objects. Every map object derives from MapObjectData, which holds position,
 * status and build time. Each subclass implements ISerializable by reading base fields through the
 * base constructor and writing them through base.GetObjectData before its own. Values are stored
 * and read back by string key, so each key written in GetObjectData must match the one read in the
 * matching deserialization constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace DinosaurLib {
//フレンドギフト受け取りデータ
[Serializable]
public class GiftReceiveData {
    //フレンドギフトID
	public int giftId {get; set;}
    //友達PlayerID
	public string friendName {get; set;}
    //ギフト状態
	public int status {get; set;}
}

//フレンド検索データ
[Serializable]
public class PlayerFriendData {
    //FriendID
	public int friendId {get; set;}
    //友達PlayerID
	public string friendPlayerId {get; set;}
    //友達トータル経験値
	public int friendTotalExp {get; set;}
    //友達PlayerName
	public string friendName {get; set;}
    //お友達開始日時
	public DateTime friendBeginDateTime {get; set;}
    //ギフト最終送信日時
	public DateTime giftLastSendDateTime {get; set;}
    //ステータス
	public int status {get; set;}
}

//ランダム招待データ
[Serializable]
public class RandomVisitData {
    //プレイヤーID
    public int playerId {get; set;}
    //ゲームセンターID
    public string gameCenterId {get; set;}
}

/// <summary>
/// DAPIの受死データを保存するクラス
/// </summary>
public class DApiReceiverData {

    //マスターデータ
    //恐竜データ
    public static MasterDinosaur[] dinosaurMasters;
    //恐竜データ
    public static MasterNameList[] masterDinosaurNameLists;
    //恐竜アトリビュートデータ
    public static MasterDinosaurAttribute[] masterDinosaurAttributes;
    //時代データ
    public static MasterEra[] masterEras;
    //課金ビューマスタ
    public static MasterPurchase[] masterPurchaseLists;
    //プレイヤーレベルアップ必要経験値マスタ
    public static MasterPlayerLvUpTotalExp[] masterPlayerLvUpTotalExpeLists;
    //プレイヤーレベル制限マスタ
    public static MasterPlayerLevelLimit[] masterPlayerLevelLimitLists;
    //目標データ
    public static MasterGoalJsonFormat[] masterGoals;
    //成績データ
    public static MasterAchievementJsonFormat[] masterAchievements;
    //恐竜用地ハウスマスタ
    public static MasterHabitat[] masterHabitatLists;
    //装飾マスタ
    public static MasterDecoration[] masterDecorationLists;
    //恐竜ハウスマスタ
    public static MasterNest[] masterNestLists;
    //遺伝子研究所マスタ
    public static MasterLab[] masterLabLists;
    //冒険の広場マスタ
    public static MasterExploreCamp[] masterExploreCampLists;
    //フードハウスマスタ
    public static MasterFoodHouse[] masterFoodHouseLists;
    //お邪魔物マスタ
    public static MasterObstacle[] masterObstacleLists;
    //コインポットマスタ
    public static MasterCoinPot[] masterCoinPotLists;
    //宝石発掘場マスタ
    public static MasterJewelMine[] masterJewelMineLists;
    //格納庫マスタ
    public static MasterStorage[] masterStorages;
    //召喚屋さんマスタ
    public static MasterSummoner[] masterSummonerLists;
    //召喚屋さん所持オブジェクトマスタ
    public static MasterSummonerObject[] masterSummonerObjectLists;
    //餌データ
    public static MasterFood[] masterFoods;
        //拡張用地データ
    public static MasterExpand[] masterExpands;
    //特殊拡張用地データ
    public static MasterExpandSpecial[] masterExpandSpecials;
    //初期化お邪魔物データ
    public static MasterInitObstacle[] masterInitObstacles;
    //撤去お邪魔物データ
    public static MasterDeleteObstacle[] masterDeleteObstacleLists;
    //交配ベースマスタデータ
    public static MasterBreedBase masterBreedBase;
    //探検ベースマスタデータ
    public static MasterExploreCampBase masterExCampBase;
    //伝説恐竜作成専用マスタデータ
    public static MasterExBreedSpecial[] masterExBreedSpecials;
    //交配の画像で作られない恐竜データ
    public static List<MasterBreedEpicException> masterBreedEpicException;
    //ジャックポットマスタ
    public static MasterJackPot masterJackPots;
    //スロットプロプラビリティマスタ
    public static SlotProbability[] slotProbabilities;
    //スロットプレータパラメータマスタ
    public static SlotPlayParameter slotPlayParameters;
    //スロットページマスタ
    public static SlotPage[] slotPages;
    //スロットデッキ配置用伝説恐竜マスタ
    public static SlotLegendaryDinosaur[] slotLegendaryDinosaurs;
	//研究報酬マスタ
	public static FoodResearchSlot[] foodResearchSlots;
    //インフォメーションマスタ
    public static MasterAnnouncement[] masterAnnouncements;

    //レスポンスデータ
    //恐竜データ
    public static List<DinosaurData> dinosaurDatas;
    //プレイヤーデータ
    public static PlayerData playerData;
    //恐竜用地ハウスデータ
    public static List<HabitatData> habitatDataLists;
    //装飾データ
    public static List<DecorationData> decorationDataLists;
    //恐竜ハウスデータ
    public static List<NestData> nestDataLists;
    //遺伝子研究所データ
    public static List<LabData> labDataLists;
    //冒険の広場データ
    public static List<ExploreCampData> exploreCampDataLists;
    //フードハウスデータ
    public static List<FoodHouseData> foodHouseDataLists;
    //お邪魔物データ
    public static List<ObstacleData> obstacleDataLists;
    //コインポットデータ
    public static List<CoinPotData> coinPotDataLists;
    //宝石発掘場データ
    public static List<JewelMineData> jewelMineDataLists;
    //格納庫データ
    public static List<StorageData> storageDataLists;
    //召喚屋さん所持オブジェクトデータ
    public static List<SummonerObjectData> summonerObjectDataLists;
    //友達プレイヤーデータ
    public static PlayerData friendPlayerData;

    //キャッシュ用データ
    //ギフト受信データ
    public static List<GiftReceiveData> giftReceiveDatas;
    //プレイヤーフレンドデータ
    public static List<PlayerFriendData> playerFriendDatas;

    //APIが終わった瞬間の日時
    public static System.DateTime apiUtcDateTime;

	/// <summary>
	/// The instance constructor does nothing. Every data member of this class is static, so
	/// creating an instance gives no separate copy of the stored data.
	/// </summary>
	public DApiReceiverData () {
	}

	/// <summary>
	/// Runs once, before the first access to any static member, and gives the player records and
	/// response lists an empty starting value so callers can add to them without a null check. The
	/// master arrays other than masterEras and masterBreedEpicException are not set here and stay
	/// null until assigned. summonerObjectDataLists and playerFriendDatas also stay null, and
	/// apiUtcDateTime keeps its default.
	/// </summary>
	static DApiReceiverData () {
        // Logged on entry, so the log shows the moment the first use of this class triggered its
        // static setup.
        DebugPlayMode.Log("DApiReceiverData static begin");
        //コンストラクタで初期化するとあとでクラス再定義が必要になるので、staticで定義する。
        playerData = new PlayerData();
        // Each map-object list starts empty here, and MapObjectInit later replaces the same set of
        // lists with new empty ones.
        habitatDataLists = new List<HabitatData>();
        decorationDataLists = new List<DecorationData>();
        nestDataLists = new List<NestData>();
        labDataLists = new List<LabData>();
        exploreCampDataLists = new List<ExploreCampData>();
        foodHouseDataLists = new List<FoodHouseData>();
        obstacleDataLists = new List<ObstacleData>();
        coinPotDataLists = new List<CoinPotData>();
        jewelMineDataLists = new List<JewelMineData>();
        storageDataLists = new List<StorageData>();
        // friendPlayerData is a separate PlayerData object from playerData, so writes to one do
        // not affect the other.
        friendPlayerData = new PlayerData();
        // dinosaurDatas starts empty, like the map-object lists.
        dinosaurDatas = new List<DinosaurData>();
        // Creates three slots that are each null, so the MasterEra entries must be assigned before
        // use. An index outside 0 to 2 throws IndexOutOfRangeException unless the field is first
        // replaced with a larger array.
        masterEras = new MasterEra[3];
        // Only the gift cache is created here. The other cache list, playerFriendDatas, is not.
        giftReceiveDatas = new List<GiftReceiveData>();
        // Unlike the other master tables, this one is a List and starts empty rather than null.
        masterBreedEpicException = new List<MasterBreedEpicException>();
	}

    /// <summary>
    /// セーブファイルの位置情報をクリア
    /// </summary>
    public static void MapObjectInit() {
        //データの初期化
        dinosaurDatas = new List<DinosaurData>();
        // Together with dinosaurDatas just above, each list is replaced with a new one rather than
        // cleared, so any reference taken earlier to an old list still sees its old entries.
        habitatDataLists = new List<HabitatData>();
        decorationDataLists = new List<DecorationData>();
        nestDataLists = new List<NestData>();
        labDataLists = new List<LabData>();
        exploreCampDataLists = new List<ExploreCampData>();
        foodHouseDataLists = new List<FoodHouseData>();
        obstacleDataLists = new List<ObstacleData>();
        coinPotDataLists = new List<CoinPotData>();
        jewelMineDataLists = new List<JewelMineData>();
        // The reset stops here. It leaves playerData, friendPlayerData, the master tables, the
        // gift and friend caches and summonerObjectDataLists as they were.
        storageDataLists = new List<StorageData>();
    }
}

/// <summary>
/// 通貨データクラス
/// </summary>
[Serializable]
public class PlayerStatusInfo {
	//宝石
    public long jewels {get; set; }
    //コイン
    public long[] coins {get; set; }
    //えさ
    public long[] foods {get; set; }

    /// <summary>
    /// Allocates three-slot coin and food arrays filled with zero. It does not touch jewels, so a
    /// new object keeps 0 and a reused one keeps its previous jewel count.
    /// </summary>
    public void init() {
        // Valid indexes for coins and foods after this call are 0 to 2. Reading coins[3] throws
        // IndexOutOfRangeException.
        coins = new long[3];
        foods = new long[3];
    }

    /// <summary>
    /// Sets jewels and all three coin and food slots to one fixed value. It assigns new arrays
    /// instead of writing into the existing ones, so arrays held elsewhere keep their old contents.
    /// </summary>
    public void gameInit() {
        //保持通貨
        jewels = 1997997997;
        // The array literals keep the same three-slot length that init uses, so indexes 0 to 2
        // stay valid whichever method ran last.
        coins = new long[] {1997997997, 1997997997, 1997997997};
        foods = new long[] {1997997997, 1997997997, 1997997997};
    }
}

/// <summary>
/// 用地，装飾ハウス数情報クラス
/// </summary>
[Serializable]
public class PlayerViewItem {
    //No
    public int masterId {get; set;}
    //所持数
    public int referCount {get; set;}
}

/// <summary>
/// 用地，装飾ハウス数管理クラス
/// </summary>
[Serializable]
public class PlayerViewManage {
    //卵用地情報
    public PlayerViewItem[] eggs {get; set;}
    //恐竜用地情報
    public PlayerViewItem[] habitats {get; set;}
    //装飾ハウス情報
    public PlayerViewItem[] decorations {get; set;}
    //拡張用地情報
    public PlayerViewItem[] expansion {get; set;}
    //工場情報
    public int[] factory {get;set;}
    //フードハウス情報
    //餌の種類によってはここにない情報もあるので、注意
    public PlayerViewItem[] foods {get; set;}
    //格納庫情報
    public PlayerViewItem[] storages {get; set;}
    //特殊拡張用地
    public PlayerViewItem[] expansionSpecial {get; set;}
    //召喚屋さん
    public PlayerViewItem[] summoneres {get;set;}
}
/// <summary>
/// 自分宛通知情報管理クラス
/// </summary>
[Serializable]
public class PlayerNotification : System.Runtime.Serialization.ISerializable
{
    //フレンドからのギフトを含む通知情報詳細
    public int gift {get; set;}
    //冒険の広場通知情報詳細
    public int explore {get; set;}
    //卵用地通知情報詳細
    public int eggs {get; set;}
    //恐竜用地通知情報詳細
    public int habitats {get; set;}
    //合成通知情報詳細
    public int breed {get; set;}

    /// <summary>
    /// Leaves all five counters at 0. The formatter does not use this constructor when restoring;
    /// it uses the one that takes SerializationInfo.
    /// </summary>
    public PlayerNotification()
    {
    }

    /// <summary>
    /// Reads the five counters under the same keys that GetObjectData writes. GetValue throws
    /// SerializationException when a key is absent, so data saved without one of these keys cannot
    /// be restored. A new field therefore has to be added to both methods.
    /// </summary>
    public PlayerNotification( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        // The cast to int unboxes the stored value. It succeeds because GetObjectData adds each
        // counter as an int.
        this.gift = (int)info.GetValue ("gift", typeof(int));
        this.explore = (int)info.GetValue ("explore", typeof(int));
        this.eggs = (int)info.GetValue ("eggs", typeof(int));
        this.habitats = (int)info.GetValue ("habitats", typeof(int));
        this.breed = (int)info.GetValue ("breed", typeof(int));
    }

    /// <summary>
    /// Writes each counter under its property name. Order does not matter, because the constructor
    /// reads values back by key.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        info.AddValue ("gift", this.gift);
        info.AddValue ("explore", this.explore);
        info.AddValue ("eggs", this.eggs);
        info.AddValue ("habitats", this.habitats);
        info.AddValue ("breed", this.breed);
    }

}

/// <summary>
/// 目標項目情報
/// </summary>
public class PlayerGoalInfo{
    //目標ID
    public int id {get; set;}
    //0:未達成　1:達成
    public int finish {get; set;}
    //判断基準の値
    public long count {get; set;}
    //目標を出すフラグ（0:隠す 1:表示）
    public int show {get; set;}
    //最終閲覧日時
    public DateTime viewTime {get; set;}
}

/// <summary>
/// 目標、データ項目管理クラス
/// </summary>
public class PlayerGoalJsonFormat{
    //目標種類
    public int Type {get; set;}
    //目標項目情報
    public PlayerGoalInfo[] items {get; set;}
}

/// <summary>
/// 拡張用地データ
/// </summary>
public class ExpansionInfo{
    //NO
    public int no {get; set;}
    //建設状態 1:建設中 50:建設完了
    public int status {get; set;}
    //建設開始日時
    public DateTime buildBeginDateTime {get; set;}
}

/// <summary>
/// 特殊拡張用地データ群
/// </summary>
public class ExpansionSpecialData{
    //拡張用地N数
    public ExpansionInfo[] items;
}

/// <summary>
/// 実績項目情報
/// </summary>
public class AchievementItem{
    //実績N
    public int no {get; set;}
    //現在の実績
    public long nowCount {get; set;}
    //過去最高の実績
    public long maxCount {get; set;}

}

/// <summary>
/// 属性情報
/// </summary>
public class AchievementAttribute{
    //実績項目情報
    public AchievementItem item {get; set;}

}

/// <summary>
/// 実績、データ項目管理クラス
/// </summary>
public class AchievementJsonFormat{
    //項目
    public AchievementAttribute[] attributes {get; set;}

}

/// <summary>
/// 目標達成状況のアイテムNo
/// </summary>
public class GoalsItem {
    //目標No
    public int eventNo {get;set;}
    //アイテムNo
    public int itemsNo {get;set;}

}

/// <summary>
///交保状況情報
/// </summary>
[Serializable]
public class BreedHistory{
    /// <summary>
    /// The two input ids and the result id of one breeding record are plain ints, unlike the
    /// DateTime base ids in LabData. BreedHistory is [Serializable] without ISerializable, so the
    /// formatter stores these auto-properties' backing fields directly.
    /// </summary>
    public int unitDinoIdA {get; set; }
    public int unitDinoIdB {get; set; }
    public int resultUnitDinoId {get; set; }
}

/// <summary>
/// 召喚屋さん管理クラス
/// </summary>
public class SummonerData{
    //EPIC祭り用FacebookID
    public string facebookId { get; set;}
    //召喚屋さん情報
    public SummonerEraData[] summonerEraData { get; set;}
    //送信フレンドIDリスト
    public List<string> sendFrinedIdList { get; set;}
}

/// <summary>
/// 召喚屋さん未経験の時代のデータ
/// </summary>
public class SummonerEraData{
    //未経験の時代マスタ
    public int progressId { get;set;}
    //未経験の恐竜データ
    public SummonerDinosaurData[] summonerDinosaurData { get;set;}
}

/// <summary>
/// Holds one entry of SummonerEraData.summonerDinosaurData: an int status and an int send value.
/// Unlike most classes in this namespace, it is not marked [Serializable].
/// </summary>
public class SummonerDinosaurData{
    //未経験の恐竜状態
    public int status { get;set;}
    //未経験の恐竜値
    public int sendValue { get;set;}
}

/// <summary>
/// プレイヤー管理クラス
/// </summary>
[Serializable]
public class PlayerData{
	//プレイヤーNo
    public int playerNo {get; set;}
    //時代No
    public int nowEraId {get; set;}
    //ステータス
    public int type {get; set;}
    //トータル経験値
    public int totalExp {get; set;}
    //保持通貨
    public PlayerStatusInfo statusInfo;
    //プレイヤー名
    public string playerName {get; set;}
    //チュートリアル終了ID
    public int tutorialClearId {get; set;}
    //所持データ情報
    public PlayerViewManage playerViewManege {get; set;}
    //図鑑登録
    public int[] dinosaurCollections { get; set;}
    //図鑑作成
    public int[] neoDinosaurCollections { get; set;}
    //CollectionViewのコレクション数管理
    public int[] dinosaurCollectionViewManages { get; set;}
    //拡張用地リスト
    public ExpansionInfo[] expansionInfo {get; set;}
    //特殊拡張用地リスト
    public ExpansionSpecialData[] expansionSpecialData {get; set;}
    //自分宛通知情報
    public PlayerNotification playerNotification {get; set;}
    //目標データ
    public PlayerGoalJsonFormat[] playerGoals {get; set;}
    //実績データ
    public AchievementJsonFormat[] playerAchievements {get; set;}
    //閲覧している時代の最終ログイン日時配列
    public DateTime[] lastPlayTime {get; set;}
    //時代に対応する配列0-それぞれの報酬受け取り済み1-フレ招待報酬を受け取った
    public int[] rewardGetFlag {get; set;}
    //ギフト送信回数
    public int friendGiftSendCount {get; set;}
    //ギフト送信チェック日時
    public DateTime friendGiftCheckTime {get; set;}
    //ギフト送信リスト
    public List<PlayerFriendData> friendGiftSendList {get; set;}
    //ジャックポットで生成（ガチャ）回数
    public int jackPotActionCount {get; set;}
    //完了済み目標のアイテム
    public List<GoalsItem> playerGoalsCompleteItems {get; set;}
    //CollectionViewの！マーク管理クラス (0:非表示、1:表示する）
    public int collectionExclamationMark {get; set;}
    //時代達成時に１にするフラグ時間管理
    public DateTime[] achieveEraTime {get; set;}
    //購入者フラグ(課金マスタNO順に合わせる)
    public int[] purchaseFlag {get; set;}
    //スロットステータス
    public int slotStatus {get;set;}
    /// <summary>
    /// Stored with the rest of PlayerData. init does not set it, so a new object starts at 0.
    /// </summary>
    public int versionCode {get;set;}
    //研究進捗度
    public int[] researchProgress {get;set;}
    //研究報酬獲得数
    public int[] researchResults {get;set;}
    //反映済み報酬獲得数
    public int resultIsReflected {get;set;}
    //ヒント課金状態
    public int[] hintPurchase {get;set;}
    //お知らせを見たかどうか
    public int[] seeAnnounces {get;set;}
    //図鑑報酬受け取り状況
    public int[] collectionReward {get;set;}
    //交保管理
    public List<BreedHistory> breedHistories {get;set;}
    //卵獲得目標情報
    public int[] hatchGoal {get;set;}
    //レベルアップした日時
    public DateTime[] levelUpTime {get;set;}
    //召喚屋さん管理
    public SummonerData summonerData {get;set;}
    //不正起因の恐竜データリスト
    public List<DinosaurData> bugRemoveDinosaurData {get;set;}

    /// <summary>
    /// プレイヤーオブジェクトの初期化
    /// </summary>
    public void init() {
        // Gives the collection, hint, purchase, announcement and reward arrays a zero-length
        // value, so code can read Length or loop over them without a null check. Other arrays and
        // lists are not touched and stay null on a new object, including neoDinosaurCollections,
        // expansionInfo, playerGoals, rewardGetFlag, breedHistories and summonerData.
        this.dinosaurCollections = new int[]{};
        this.dinosaurCollectionViewManages = new int[]{};
        this.hintPurchase = new int[]{};
        this.purchaseFlag = new int[]{};
        this.seeAnnounces = new int[]{};
        // PlayerNotification's empty constructor leaves all five notification counters at 0.
        this.playerNotification = new PlayerNotification();
        // PlayerStatusInfo.init is not called here, so coins and foods stay null until init or
        // gameInit runs on this object.
        this.statusInfo = new PlayerStatusInfo();
        // PlayerViewManage has no constructor of its own, so every array in it, from eggs to
        // summoneres, starts null.
        this.playerViewManege = new PlayerViewManage();
        // Set explicitly so the mark is cleared even when init runs on an object that was showing
        // it.
        this.collectionExclamationMark = 0;
        // An empty array, so loops over reward state run zero times on a fresh player.
        this.collectionReward = new int[]{};
    }
}

/// <summary>
/// 恐竜データクラス
/// </summary>
[Serializable]
public class DinosaurData : System.Runtime.Serialization.ISerializable {
    //通算No
    public DateTime no {get; set; }
    //恐竜マスタの通算No
    public int dinosaurMasId {get; set;}
    //恐竜経験値
    public int exp {get; set; }
    //恐竜状態
    public int status {get; set; }
    //恐竜名前
    public string dinosaur_name {get; set;}
    //恐竜用地ハウスNo
    public int habitatNo {get; set;}
    //遺伝子作成恐竜？
    public int neo{get;set;}

    /// <summary>
    /// Leaves all fields at their defaults, so no is DateTime.MinValue and dinosaur_name is null
    /// until assigned.
    /// </summary>
    public DinosaurData()
    {}

    /// <summary>
    /// Restores all seven fields by key. no comes back as a DateTime, the same type that
    /// HabitatData.dinosaurNo, LabData's two base ids and ExploreCampData.dinosaurNo hold.
    /// </summary>
    public DinosaurData ( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        this.no = (DateTime)info.GetValue ("no", typeof(DateTime));
        this.dinosaurMasId = (int)info.GetValue ("dinosaurMasId", typeof(int));
        this.exp = (int)info.GetValue ("exp", typeof(int));
        this.status = (int)info.GetValue ("status", typeof(int));
        // The string cast accepts a stored null, so a dinosaur saved without a name is restored
        // with a null name.
        this.dinosaur_name = (string)info.GetValue("dinosaur_name", typeof(string));
        this.habitatNo = (int)info.GetValue ("habitatNo", typeof(int));
        this.neo = (int)info.GetValue ("neo", typeof(int));
    }

    /// <summary>
    /// Writes the same seven keys that the constructor reads. An exception is logged and not
    /// rethrown, so values added before the failing call stay in info and the rest are missing.
    /// Restoring that data then throws at the first missing key.
    /// </summary>
    public void GetObjectData ( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        try {
            info.AddValue ("no", this.no);
            info.AddValue ("dinosaurMasId", this.dinosaurMasId);
            info.AddValue ("exp", this.exp);
            info.AddValue ("status", this.status);
            info.AddValue("dinosaur_name", this.dinosaur_name);
            info.AddValue ("habitatNo", this.habitatNo);
            info.AddValue ("neo", this.neo);
        } catch (Exception e) {
            // Only the exception text reaches the log. The caller of GetObjectData sees a normal
            // return.
            DebugPlayMode.Log("DinosaurData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// マップ設置で共通して必要なデータクラスの記録
/// </summary>
[Serializable]
public class MapObjectData : System.Runtime.Serialization.ISerializable
{
    //個体識別No
    public int no {get; set;}
    //マスタNo
    public int masterId {get; set;}
    //設置位置x座標
    public double posX {get; set;}
    //設置位置z座標
    public double posZ {get; set;}
    //状態 1:建設中 50:建設済み 99:お邪魔物
    public int status {get; set;}
    //ジャックポット演出の確認
    public int jackpot { set; get;}
    //建設開始日時
    public DateTime buildBeginDateTime {get; set;}

    /// <summary>
    /// Used when objects are created in code. Restoring goes through the SerializationInfo
    /// constructor instead.
    /// </summary>
    public MapObjectData()
    {
    }

    /// <summary>
    /// Reads the seven shared fields. Every subclass constructor runs this first through base(info,
    /// ctxt), so saved data for any map object must contain these keys before the subclass reads
    /// its own.
    /// </summary>
    public MapObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        this.no = (int)info.GetValue ("no", typeof(int));
        this.masterId = (int)info.GetValue ("masterId", typeof(int));
        // posX and posZ are read with typeof(double) to match the double values that AddValue
        // stored.
        this.posX = (double)info.GetValue ("posX", typeof(double));
        this.posZ = (double)info.GetValue ("posZ", typeof(double));
        this.status = (int)info.GetValue ("status", typeof(int));
        this.jackpot = (int)info.GetValue ("jackpot", typeof(int));
        // buildBeginDateTime is read last, but order does not matter because each value is looked
        // up by name.
        this.buildBeginDateTime = (DateTime)info.GetValue ("buildBeginDateTime", typeof(DateTime));
    }

    /// <summary>
    /// Writes the shared fields without a try/catch. An exception here reaches the subclass caller
    /// before its own try block starts, so none of the subclass values are written. Subclass keys
    /// must differ from these seven, because SerializationInfo throws when a second value is added
    /// under the same name.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        info.AddValue ("no", this.no);
        info.AddValue ("masterId", this.masterId);
        info.AddValue ("posX", this.posX);
        info.AddValue ("posZ", this.posZ);
        info.AddValue ("status", this.status);
        info.AddValue ("jackpot", this.jackpot);
        info.AddValue ("buildBeginDateTime", this.buildBeginDateTime);
    }
}

/// <summary>
/// 恐竜用地ハウスデータ
/// </summary>
[Serializable]
public class HabitatData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //収容恐竜No
    public List<DateTime> dinosaurNo { get; set; }
    //獲得コイン数
    public int savingCoin { get; set; }
    //女神が来るタイマー
    public DateTime eventTime { get; set; }

    /// <summary>
    /// dinosaurNo starts null rather than empty. GetObjectData keeps that state by writing null.
    /// </summary>
    public HabitatData()
    {
    }

    /// <summary>
    /// Runs the base constructor first for the shared fields, then rebuilds the dinosaur list from
    /// the stored array.
    /// </summary>
    public HabitatData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        // dinosaurNo is saved as an array, not a List, so it is read back as DateTime[]. A null
        // written by GetObjectData comes back as null.
        DateTime[] dinos = (DateTime[])info.GetValue ("dinosaurNo", typeof(DateTime[]));
        // Starting from null keeps a saved null as null rather than an empty list. A non-null
        // array becomes a new list with the same entries, so an array of two DateTimes gives a
        // two-element list.
        dinosaurNo = null;
        if (dinos != null) {
            dinosaurNo = new List<DateTime>(dinos);
        }
        // savingCoin and eventTime are read only after the base fields and the list, and each
        // lookup is still by key.
        savingCoin = (int)info.GetValue ("savingCoin", typeof(int));
        eventTime = (DateTime)info.GetValue ("eventTime", typeof(DateTime));
    }
    
    /// <summary>
    /// HabitatData lists ISerializable again, so the formatter's interface call reaches this method
    /// and not the non-virtual base one. It calls base.GetObjectData first so the shared fields are
    /// written too.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            // Converting to an array matches the DateTime[] that the constructor reads. Writing
            // null under the same key when the list is null keeps the key present for the
            // constructor's GetValue.
            if (dinosaurNo != null) {
                info.AddValue ("dinosaurNo", dinosaurNo.ToArray ());
            }
            else {
                info.AddValue ("dinosaurNo", null);
            }
            info.AddValue ("savingCoin", this.savingCoin);
            info.AddValue ("eventTime", this.eventTime);
    
        } catch (Exception e) {
            // Swallowing the exception means a failure can leave savingCoin or eventTime unwritten
            // while the base fields are already in info.
            DebugPlayMode.Log("HabitatData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// 装飾マスタ
/// </summary>
[Serializable]
public class DecorationData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    /// <summary>
    /// Adds no fields. Restoring a DecorationData needs only the seven base keys.
    /// </summary>
    public DecorationData()
    {
    }

    /// <summary>
    /// Has an empty body because all of its state is read by the base constructor.
    /// </summary>
    public DecorationData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
    }
    
    /// <summary>
    /// Lists ISerializable again only so interface calls land here. It forwards to the base, so the
    /// saved values are the same as a plain MapObjectData.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
    }
}

/// <summary>
/// 遺伝子研究所データ
/// </summary>
[Serializable]
public class LabData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //交配中
    public int breeding { get; set; }
    //交配開始時間
    public DateTime breedingBeginDateTime { get; set; }
    //ベースA恐竜No
    public DateTime baseADinosaurId { get; set;}
    //ベースB恐竜No
    public DateTime baseBDinosaurId { get; set;}
    //獲得恐竜の種類 
    public int resultDinosaurMasId { get; set; }

    /// <summary>
    /// Leaves breeding at 0 and the DateTime fields at MinValue until assigned.
    /// </summary>
    public LabData()
    {
    }

    /// <summary>
    /// Reads the breeding state after the base fields. The two base dinosaur ids are DateTime
    /// values, the same type as DinosaurData.no.
    /// </summary>
    public LabData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        this.breeding = (int)info.GetValue ("breeding", typeof(int));
        this.breedingBeginDateTime = (DateTime)info.GetValue ("breedingBeginDateTime", typeof(DateTime));
        this.baseADinosaurId = (DateTime)info.GetValue ("baseADinosaurId", typeof(DateTime));
        this.baseBDinosaurId = (DateTime)info.GetValue ("baseBDinosaurId", typeof(DateTime));
        this.resultDinosaurMasId = (int)info.GetValue ("resultDinosaurMasId", typeof(int));
    }
    
    /// <summary>
    /// Writes the base fields first, then the five breeding values inside a try/catch that logs and
    /// swallows any exception.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            info.AddValue ("breeding", this.breeding);
            info.AddValue ("breedingBeginDateTime", this.breedingBeginDateTime);
            info.AddValue ("baseADinosaurId", this.baseADinosaurId);
            info.AddValue ("baseBDinosaurId", this.baseBDinosaurId);
            info.AddValue ("resultDinosaurMasId", this.resultDinosaurMasId);
    
        } catch (Exception e) {
            DebugPlayMode.Log("LabData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// ハウスデータ
/// </summary>
[Serializable]
public class NestItem : System.Runtime.Serialization.ISerializable
{
    //恐竜マスタ
    public int dinosaurMasId { get; set; }
    //孵化ステータス　1:卵 50:孵化済み
    public int hatching { get; set; }
    //卵インデックス
    public int index { get; set; }
    //孵化時間
    public DateTime hatchingBeginDateTime { get; set; }
    //召喚卵かどうかの判別(0:通常 1:召喚)
    public int getDinosaurKind { get; set; }
    //遺伝子卵かどうか（0:遺伝子　1:工場）
    public int neo;

    /// <summary>
    /// NestItem does not derive from MapObjectData, so it has no position and saves only its own
    /// six values. It is saved as an element of NestData's array.
    /// </summary>
    public NestItem()
    {
    }

    /// <summary>
    /// Reads each of the six values by key. A key missing from saved data throws
    /// SerializationException and aborts restoring the whole NestData array.
    /// </summary>
    public NestItem( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        this.dinosaurMasId = (int)info.GetValue ("dinosaurMasId", typeof(int));
        this.hatching = (int)info.GetValue ("hatching", typeof(int));
        this.index = (int)info.GetValue ("index", typeof(int));
        this.hatchingBeginDateTime = (DateTime)info.GetValue ("hatchingBeginDateTime", typeof(DateTime));
        this.getDinosaurKind = (int)info.GetValue ("getDinosaurKind", typeof(int));
        // neo is a public field rather than a property, but it is written and read by key like the
        // others.
        this.neo = (int)info.GetValue ("neo", typeof(int));
    }
    
    /// <summary>
    /// Errors are logged and swallowed, as in the other GetObjectData methods in this namespace.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        try {
            info.AddValue ("dinosaurMasId", this.dinosaurMasId);
            info.AddValue ("hatching", this.hatching);
            info.AddValue ("index", this.index);
            info.AddValue ("hatchingBeginDateTime", this.hatchingBeginDateTime);
            info.AddValue ("getDinosaurKind", this.getDinosaurKind);
            info.AddValue ("neo", this.neo);
        } catch (Exception e) {
            DebugPlayMode.Log("NestItem GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// 恐竜ハウスデータクラス
/// </summary>
[Serializable]
public class NestData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //収容恐竜(恐竜や卵がいない場合はnull)
    public List<NestItem> dinosaurDatas { get; set; }

    /// <summary>
    /// dinosaurDatas starts null, which the field comment treats as a nest with no eggs or
    /// dinosaurs.
    /// </summary>
    public NestData ()
    {
    }

    /// <summary>
    /// Runs the base constructor for the shared fields, then rebuilds the item list.
    /// </summary>
    public NestData ( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        // The array read here holds NestItem objects that the formatter has already restored
        // through their own ISerializable constructors.
        NestItem[] items = (NestItem[])info.GetValue ("dinosaurDatas", typeof(NestItem[]));
        // Starting from null keeps a null saved list separate from an empty one. An empty array
        // becomes an empty list, and a null stays null.
        dinosaurDatas = null;
        if (items != null) {
            dinosaurDatas = new List<NestItem>(items);
        }
    }
    
    /// <summary>
    /// Writes the base fields first, then the items as an array so the constructor's NestItem[]
    /// cast matches.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            if (dinosaurDatas != null) {
                info.AddValue ("dinosaurDatas", dinosaurDatas.ToArray ());
            }
            else {
                // Writing null under the key keeps it present, which the constructor's GetValue
                // needs.
                info.AddValue ("dinosaurDatas", null);
            }    
        } catch (Exception e) {
            DebugPlayMode.Log("HabitatData GetObjectData error e:" + e.ToString());
        }
    }

}

/// <summary>
/// 冒険の広場データクラス
/// </summary>
[Serializable]
public class ExploreCampData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //冒険中
    public int exploring { get; set; }
    //開始時間
    public DateTime exploringBeginDateTime { get; set; }
    //恐竜データ
    public DateTime dinosaurNo { get; set; }
    //獲得報酬
    public int rewardKind { get; set; }
    //獲得恐竜の種類
    public int resultDinosaurMasId { get; set; }

    /// <summary>
    /// Leaves exploring and rewardKind at 0 until assigned.
    /// </summary>
    public ExploreCampData()
    {
    }

    /// <summary>
    /// Reads the keys in a different order from the field declarations, which is harmless because
    /// each lookup is by name. dinosaurNo is one DateTime, not a list as in HabitatData.
    /// </summary>
    public ExploreCampData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        this.exploring = (int)info.GetValue ("exploring", typeof(int));
        this.rewardKind = (int)info.GetValue ("rewardKind", typeof(int));
        this.exploringBeginDateTime = (DateTime)info.GetValue ("exploringBeginDateTime", typeof(DateTime));
        this.dinosaurNo = (DateTime)info.GetValue ("dinosaurNo", typeof(DateTime));
        this.resultDinosaurMasId = (int)info.GetValue ("resultDinosaurMasId", typeof(int));
    }
    
    /// <summary>
    /// Writes the same five keys that the constructor reads, after the base fields.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            info.AddValue ("exploring", this.exploring);
            info.AddValue ("rewardKind", this.rewardKind);
            info.AddValue ("exploringBeginDateTime", this.exploringBeginDateTime);
            info.AddValue ("dinosaurNo", this.dinosaurNo);
            info.AddValue ("resultDinosaurMasId", this.resultDinosaurMasId);
    
        } catch (Exception e) {
            DebugPlayMode.Log("ExploreCampData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// フードハウスデータ
/// </summary>
[Serializable]
public class FoodHouseData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //餌マスタ
    public int foodMasId { get; set; }
    //餌作成中
    public int making {get; set; }
    //作成開始時間
    public DateTime makingBeginDateTime { get; set; }
    //研究可能(1:研究可　2:研究済み)
    public int research { get; set; }

    /// <summary>
    /// Leaves research at 0, which is neither of the values 1 or 2 named in the field comment.
    /// </summary>
    public FoodHouseData()
    {
    }

    /// <summary>
    /// Reads the food type, making flag, research state and start time after the base fields.
    /// </summary>
    public FoodHouseData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        this.foodMasId = (int)info.GetValue ("foodMasId", typeof(int));
        this.making = (int)info.GetValue ("making", typeof(int));
        this.research = (int)info.GetValue ("research", typeof(int));
        this.makingBeginDateTime = (DateTime)info.GetValue ("makingBeginDateTime", typeof(DateTime));

    }

    /// <summary>
    /// Writes the keys in the same order the constructor reads them, though only the names have to
    /// match.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            info.AddValue ("foodMasId", this.foodMasId);
            info.AddValue ("making", this.making);
            info.AddValue ("research", this.research);
            info.AddValue ("makingBeginDateTime", this.makingBeginDateTime);
            
        } catch (Exception e) {
            DebugPlayMode.Log("FoodHouseData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// お邪魔物データ
/// </summary>
[Serializable]
public class ObstacleData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //撤去済みかどうか
    public int canceling { get; set; }
    //撤去開始した時間
    public DateTime cancelingBeginDateTime { get; set; }

    /// <summary>
    /// Leaves canceling at 0 and cancelingBeginDateTime at MinValue until assigned.
    /// </summary>
    public ObstacleData()
    {
    }

    /// <summary>
    /// Reads the removal flag and its start time after the shared fields.
    /// </summary>
    public ObstacleData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        this.canceling = (int)info.GetValue ("canceling", typeof(int));
        this.cancelingBeginDateTime = (DateTime)info.GetValue ("cancelingBeginDateTime", typeof(DateTime));

    }

    /// <summary>
    /// Adds the two removal keys after the base fields.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            info.AddValue ("canceling", this.canceling);
            info.AddValue ("cancelingBeginDateTime", this.cancelingBeginDateTime);
            
        } catch (Exception e) {
            DebugPlayMode.Log("ObstacleData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// コインポットデータ
/// </summary>
[Serializable]
public class CoinPotData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //状態 1:建設中 2:建設済み 3:アップグレード中
    public enum PotStatus { BUILDING = 1, BUILT = 2, UPGRADE = 3 }
    //獲得コイン数 
    public int savingCoin { get; set; }

    /// <summary>
    /// PotStatus is a nested enum type and not a field, so it adds nothing to the saved data.
    /// </summary>
    public CoinPotData()
    {
    }

    /// <summary>
    /// Reads only savingCoin beyond the base keys. Pot state is held in the inherited status field.
    /// </summary>
    public CoinPotData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        this.savingCoin = (int)info.GetValue ("savingCoin", typeof(int));
    }

    /// <summary>
    /// Writes savingCoin after the base fields. An exception is logged and swallowed.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            info.AddValue ("savingCoin", this.savingCoin);
        } catch (Exception e) {
            DebugPlayMode.Log("CoinPotData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// 宝石発掘場データ
/// </summary>
[Serializable]
public class JewelMineData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //ジュエル収穫可能時間
    public DateTime collectTime { get; set; }

    /// <summary>
    /// collectTime starts at DateTime.MinValue until assigned.
    /// </summary>
    public JewelMineData()
    {
    }

    /// <summary>
    /// Adds one key, collectTime, to the seven base keys.
    /// </summary>
    public JewelMineData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        this.collectTime = (DateTime)info.GetValue ("collectTime", typeof(DateTime));
    }

    /// <summary>
    /// Writes collectTime after the shared fields.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            info.AddValue ("collectTime", this.collectTime);
        } catch (Exception e) {
            DebugPlayMode.Log("JewelMineData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// 格納庫データ
/// </summary>
[Serializable]
public class StorageData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    //アップグレードの状態
    public int upgradeLevel { get; set; }

    /// <summary>
    /// upgradeLevel starts at 0.
    /// </summary>
    public StorageData()
    {
    }

    /// <summary>
    /// Reads upgradeLevel after the shared fields. It is kept separate from the inherited status.
    /// </summary>
    public StorageData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
        this.upgradeLevel = (int)info.GetValue ("upgradeLevel", typeof(int));
    }

    /// <summary>
    /// Writes upgradeLevel after the shared fields.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
        try {
            info.AddValue ("upgradeLevel", this.upgradeLevel);
        } catch (Exception e) {
            DebugPlayMode.Log("StorageData GetObjectData error e:" + e.ToString());
        }
    }
}

/// <summary>
/// 召喚屋さん所持オブジェクトデータ
/// </summary>
[Serializable]
public class SummonerObjectData : MapObjectData, System.Runtime.Serialization.ISerializable
{
    /// <summary>
    /// Like DecorationData, adds no fields of its own.
    /// </summary>
    public SummonerObjectData()
    {
    }

    /// <summary>
    /// Has an empty body because the base constructor restores all of its state.
    /// </summary>
    public SummonerObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
        : base( info, ctxt )
    {
    }

    /// <summary>
    /// Forwards to the base, so only the seven shared keys are written.
    /// </summary>
    public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt )
    {
        base.GetObjectData (info, ctxt);
    }
}

/// <summary>
/// 認証結果のクラス
/// </summary>
/// <remarks>
/// <para>
/// API_01
/// idは数値で使用者が決める
/// </para>
/// <para>
/// statusは1:ユーザー登録  2:ユーザー確定　3：ログインキャンセル
/// </para>
/// </remarks>
[Serializable]
public class AuthenticationResult {
    /// <summary>
    /// Plain data with no ISerializable. Because the class is [Serializable], the formatter stores
    /// its auto-property backing fields directly.
    /// </summary>
    public int id { get; set; }
    public string nickName { get; set; }
    public int status { get; set; }
}
}
