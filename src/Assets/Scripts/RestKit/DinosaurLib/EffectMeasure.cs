/*
 * Keeps in-memory records of player actions as serializable classes: purchases, sales, lab
 * crosses, explores, goals, egg hatches, summons and invites, plus a running-totals object.
 * EffectMeasureData holds one shared static list per record type, and its static constructor
 * creates all of them before first use. GameAuthentication.Logout serializes every list and the
 * totals object and posts them. After a successful reply it calls dinosaurClear, which empties the
 * lists but leaves the totals as they are.
 */
namespace DinosaurLib
{
    using System;
    using System.Collections.Generic;
    //
    // 計測情報
    //
    
    /// <summary>
    /// 
    /// スタートアップパック購入計測用データ追記
    /// スタートアップパック追加
    /// 
    /// </summary>
    [Serializable]
    public class EffectMeasureCoinJewel
    {
        /// <summary>
        /// Each record type has an empty public constructor and get/set properties. At logout,
        /// LitJson's JsonMapper.ToJson writes these properties, so renaming a property changes the
        /// JSON key that gets posted.
        /// </summary>
        public EffectMeasureCoinJewel(){}
        public int currency {get;set;}     
        public DateTime actDateTime {get;set;}
        public int category1 {get;set;}
        public int category2 {get;set;}
        public int eraId {get;set;}
        public int buyMstId {get;set;}
        public int expenditure {get;set;}
    }

    /// <summary>
    /// 
    /// 課金購入計測用データ追記
    /// 課金追加
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureBilling
    {
        public EffectMeasureBilling(){}
        public DateTime actDateTime {get;set;}
        public int itemMstId {get;set;}//商品ID
        public int values {get;set;}//金額
        public int eraId {get;set;}
    }

    /// <summary>
    /// 
    /// 累計情報
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureInTotal
    {
        /// <summary>
        /// Running totals posted with every logout. dinosaurClear leaves this object untouched, so
        /// a successful logout does not zero jewels, coins or foods.
        /// </summary>
        public EffectMeasureInTotal(){}
        public long jewels {get;set;}
        /// <summary>
        /// coins and foods are each created with length 3 by EffectMeasureData's static
        /// constructor, so indexes 0 to 2 are valid unless the array is replaced.
        /// </summary>
        public long[] coins {get;set;}
        public long[] foods {get;set;}
    }

    /// <summary>
    /// 
    /// 売却計測用データ追記
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureDinosaurSell
    {
        public EffectMeasureDinosaurSell(){}
        public int masterId {get;set;}//消費恐竜のマスターID
        public int level {get;set;}//消費恐竜のマスターレベル
        public DateTime actDateTime {get;set;}
    }

    /// <summary>
    /// 
    /// 研究計測用データ追記
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureLab
    {
        public EffectMeasureLab(){}
        public int baseADinosaurMasId {get;set;}//恐竜AのマスターID
        public int baseBDinosaurMasId {get;set;}//恐竜BのマスターID
        public int resultDinosaurMasId {get;set;}//交配結果恐竜のマスターID
        public DateTime actDateTime {get;set;}
    }
    /// <summary>
    /// 
    /// 冒険計測用データ追記
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureExplore
    {
        public EffectMeasureExplore(){}
        public int kind {get;set;}//1:冒険 2:冒険・再抽選
        public int baseDinosaurMasId {get;set;}//冒険ガチャで使った恐竜のマスターID
        public int resultGoodDinosaurMasId {get;set;}//冒険ガチャ結果の恐竜のマスターID(敵)
        public int haveResultGoodDinosaur {get;set;}
        public int resultGreatDinosaurMasId{ get; set;}
        public int haveResultGreatDinosaur{ get; set;}
        public int resultAwesomeDinosaurMasId{ get; set;}
        public int haveResultAwesomeDinosaur{ get; set;}
        public int resultDinosaurMasId{ get; set;}
        public DateTime actDateTime {get;set;}
    }
    /// <summary>
    /// 
    /// 獲得ゴール計測用データ追記
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureGoal
    {
        public EffectMeasureGoal(){}
        public int id {get;set;}//ゴールID
        public int limited {get;set;}//有効期限内かどうか? 0:期限なし 1:有効期限内 
        public DateTime actDateTime {get;set;}
    }
    
    /// <summary>
    /// 
    /// たまご孵化情報記録用クラス
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureEgg
    {
        public EffectMeasureEgg(){}
        public int masterId{get;set;}
        /// <summary>
        /// 1:小 2:中 3:大 4:極
        /// </summary>
        public int kind { get;set;}
        public DateTime actDateTime {get;set;}
    }
    
    /// <summary>
    /// 
    /// 恐竜火山招待情報記録クラス
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureSummonDinosaur
    {
        public EffectMeasureSummonDinosaur(){}
        public int masterId{get;set;}
        public DateTime actDateTime {get;set;}
    }
    /// <summary>
    /// 
    /// フェイスブック友達招待記録クラス
    /// 
    /// </summary>
    [Serializable]    
    public class EffectMeasureFacebookInvite
    {
        public EffectMeasureFacebookInvite(){}
        public int count {get;set;}
        public int masterId {get;set;}
        public DateTime actDateTime {get;set;}
    }
    
    /// <summary>
    /// 
    /// 計測情報保管庫
    /// 
    /// </summary>
    public class EffectMeasureData
    {
        //累計情報
        public static EffectMeasureInTotal memberShipStMeasureInTotal;
        
        //配列(課金到達計測用データ)
        public static List<EffectMeasureCoinJewel> effectMeasureCoinJewels;
        //配列(課金購入計測用データ)
        public static List<EffectMeasureBilling> effectMeasureBillings;
        
        //配列(売却計測用データ)
        public static List<EffectMeasureDinosaurSell> effectMeasureDinosaurSells;
        //配列(研究計測用データ)
        public static List<EffectMeasureLab> effectMeasureLabs;
        //配列(冒険計測用データ)
        public static List<EffectMeasureExplore> effectMeasureExplores;
        //配列(獲得ゴール計測用データ)
        public static List<EffectMeasureGoal> effctMeasureGoals;
        //配列（たまご孵化情報用）
        public static List<EffectMeasureEgg> effectMeasureEggs;
        //恐竜火山招待情報記録
        public static List<EffectMeasureSummonDinosaur> effectMeasureSummonDinosaures;
        //フェイスブック友達招待記録用
        public static List<EffectMeasureFacebookInvite> effectMeasureFacebookInvites;        

        /// <summary>
        /// Runs once before any EffectMeasureData member is first used. Afterwards every list and
        /// the totals object with its two three-element arrays exist, and jewels and all array
        /// slots start at 0.
        /// </summary>
        static EffectMeasureData(){
            memberShipStMeasureInTotal = new EffectMeasureInTotal();
            memberShipStMeasureInTotal.coins = new long[3];
            memberShipStMeasureInTotal.foods = new long[3];

            effectMeasureCoinJewels = new List<EffectMeasureCoinJewel>();
            effectMeasureBillings = new List<EffectMeasureBilling>();
            effectMeasureLabs = new List<EffectMeasureLab>();
            effectMeasureExplores = new List<EffectMeasureExplore>();
            effectMeasureDinosaurSells = new List<EffectMeasureDinosaurSell>();
            effctMeasureGoals = new List<EffectMeasureGoal>();
            effectMeasureEggs = new List<EffectMeasureEgg>();
            effectMeasureSummonDinosaures = new List<EffectMeasureSummonDinosaur>();
            effectMeasureFacebookInvites = new List<EffectMeasureFacebookInvite>();            
        }

        //クリアメソッド
        public static void dinosaurClear(){
            // Empties the nine record lists in place rather than replacing them, so any reference
            // held to one of these lists sees it emptied. memberShipStMeasureInTotal is not reset
            // here.
            effectMeasureCoinJewels.Clear();
            effectMeasureBillings.Clear();
            effectMeasureLabs.Clear();
            effectMeasureExplores.Clear();
            effectMeasureDinosaurSells.Clear();
            effctMeasureGoals.Clear();
            effectMeasureEggs.Clear();
            effectMeasureSummonDinosaures.Clear();
            effectMeasureFacebookInvites.Clear();            
        }

        /// <summary>
        /// cnt is ignored; this overload clears exactly what the parameterless one does.
        /// </summary>
        public static void dinosaurClear(int cnt){            
            dinosaurClear();
        }
    }
}
