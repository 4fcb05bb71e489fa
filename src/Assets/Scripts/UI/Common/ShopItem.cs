/*
 * Wraps one shop entry, either a purchasable pack or a master-data record for an egg, habitat,
 * decoration, expansion or building, and flattens it into common price, sprite, label and
 * sale-limit fields that shop UI code reads. The constructor picks a ClassType from the runtime
 * type name. InitProperty then fills the fields, and InitState sets the badge state from fields
 * that InitProperty wrote. Query methods combine these fields with shared player and master data
 * in DApiReceiverData to decide listing, affordability, expansion progress and tutorial
 * visibility. UpdateViewManage writes back to that shared data after a purchase.
 */
using UnityEngine;
using System;
using static Shop;
using DinosaurLib;
using DinosaurLib.ServerApi;

// アイテムの情報を生成し保持する

public class ShopItem
{
	/// <summary>
	/// Method names handed out by GetMethodName: the first for purchase items, the second for every
	/// other kind.
	/// </summary>
	public const string METHOD_NAME_PURCHASE          = "Purchase";
	public const string METHOD_NAME_CREATE_INFO_DIALOG= "CreateInfoDialog";

    
    /// <summary>
    /// Growth factor that ValueFromPlayerLv applies once per counted player level, so each such
    /// level raises the value by 17% before truncation.
    /// </summary>
    public const float VALUES_RATE = 1.17f;

    /// <summary>
    /// InitState marks a viewed item NEW when its referCount is below this value; with 1, only a
    /// referCount of 0 or less qualifies.
    /// </summary>
    public const int NEW_LIMIT = 1;

    /// <summary>
    /// Per-era level cap in ValueFromPlayerLv: only levels below this value compound the price. The
    /// era-1 value is also reused as the truncation step for food packs and as the Triassic
    /// dinosaur-kind threshold in IsExpansionDinosaurKindShortage.
    /// </summary>
    public const int VALUES_POW_LIMIT_ERA_1 = 10;
    public const int VALUES_POW_LIMIT_ERA_2 = 15;
    public const int VALUES_POW_LIMIT_ERA_3 = 30;

	/// <summary>
	/// Classifies the object by the simple name of its runtime type, without namespace, and then
	/// fills the fields. An unrecognized type is logged, and construction goes on with _classType
	/// unchanged. InitProperty has to run before InitState, which reads _id, _level and
	/// _expansionFlag.
	/// </summary>
	public ShopItem( System.Object dataObject )
	{		
		_item = dataObject;

		switch ( _item.GetType().Name )
		{
		case "PurchaseItem" 			: _classType = ClassType.PURCHASEITEM;      break;
		case "MasterDinosaur"       	: _classType = ClassType.MASTERDINOSAUR;      break;
		case "MasterHabitat"     		: _classType = ClassType.MASTERHABITAT;       break;
		case "MasterDecoration"         : _classType = ClassType.MASTESRDECORATION; break;
		case "MasterLab"                : _classType = ClassType.MASTERLAB;         break;
		case "MasterExploreCamp"        : _classType = ClassType.MASTEREXPLORECAMP; break;
		case "MasterFoodHouse"          : _classType = ClassType.MASTERFOODHOUSE;   break;
        case "ExpandCondition"          : _classType = ClassType.EXPANDCONDITION;   break;
        case "MasterCoinPot"            : _classType = ClassType.MASTERCOINPOT;     break;
        case "MasterJewelMine"          : _classType = ClassType.MASTERJEWELMINE;   break;
        case "MasterStorage"            : _classType = ClassType.MASTERSTORAGE;     break;
        case "MasterSummonerObject"     : _classType = ClassType.MASTERSUMMONER;    break;
            
		default : DebugPlayMode.LogError( "Error: Unknown Type of Class = " + _item.GetType().Name ); break;
		}

        InitProperty();
        InitState();
	}

    /// <summary>
    /// Sprite name prefixes indexed by SpritePrefix, so the array and the enum must keep the same
    /// order. Purchase items index it with buyKind minus one instead. Most entries get an id or an
    /// attribute name appended.
    /// </summary>
    public static string[] SPRITE_PREFIX = { // SpritePrefixEnumを参照
        "card_coins",
        "card_jewels",
        "card_foods",
        "card_eggs",
        "card_habitats",
        "card_decorations",
        "card_foodhouse",
        "card_tops_",//背景枠色
        "card_icon_",
        "card_storage",
    };

    /// <summary>
    /// Full sprite names indexed by SpriteName; the order must match that enum.
    /// </summary>
    public static string[] SPRITE_NAME = {//SpriteNameEnumを参照
        "card_lab",
        "card_explorecamp",
        "card_expansion",
        "card_newera",
        "card_needcoins",
        "card_needjewels",
        "card_needprice",
        "card_coinpot",
        "card_largecoinpot",
        "card_jewelmine",
    };
    /// <summary>
    /// Summoner sprites indexed by master id minus one, so only ids 1 to 3 have an entry; all three
    /// entries hold the same name.
    /// </summary>
    public static string[] SUMMONER_SPRITE_NAME = {//Summoner　テーブル登録物
        "card_cretaceoussummoner",
        "card_cretaceoussummoner",
        "card_cretaceoussummoner",
    };

    /// <summary>
    /// Suffixes for card frame and icon sprites, indexed by attribute id, with index 0 meaning no
    /// attribute. Storage items also index this array with their own id.
    /// </summary>
    private static string[] ATTRIBUTE_NAME = { "noattribute", "beast", "longneck", "sea", "sky", "armor", "horn", "hardhead", "epic" };

    /// <summary>
    /// First level that counts in ValueFromPlayerLv for each era. Together with the caps above, the
    /// Triassic compounds over levels 1 to 9, the Jurassic over 10 to 14 and the Cretaceous over 20
    /// to 29.
    /// </summary>
    public static int VALUES_BEGIN_LEVEL_ERA_1 = 1;
    public static int VALUES_BEGIN_LEVEL_ERA_2 = 10;
    public static int VALUES_BEGIN_LEVEL_ERA_3 = 20;

	// 必要なプロパティをマスタデータから、抜き出し共通のプロパティにに変換する
	private void InitProperty()
	{
        // Id stride per buy kind in the purchase sprite formula below.
        int era_buyKind_common_num = 8;

		// Each branch casts _item to its concrete type and copies the fields the shop shows.
		// Fields a branch does not touch keep their initializer values, such as the default card
		// sprites and a _sort of NOATTRIBUTE.
		switch ( _classType )
		{
		case ClassType.PURCHASEITEM :

            DinosaurLib.PurchaseItem data0 = (PurchaseItem)_item;
            
            _id      = data0.id;
            // Purchase items carry no era, so the player's current era is used; the sprite number
            // below depends on it.
            _eraId   = DinosaurLib.DApiReceiverData.playerData.nowEraId;
            _buyKind = data0.buyKind;
            // Turns the global id into a number local to its buy kind and era. With buyKind 2, era
            // 1 and id 10, the prefix is SPRITE_PREFIX[1] and the number is 10-8-0 = 2, giving
            // card_jewels2. With buyKind 1, era 2 and id 27, the result is card_coins3.
            _spritename_item = SPRITE_PREFIX[data0.buyKind-1] + ( data0.id - (_buyKind-1)*era_buyKind_common_num-(_eraId-1)*24) ;
            _spritename_needframe = SPRITE_NAME[(int)ShopItem.SpriteName.PRICEFRAME];
            _labeltext_name  = data0.name;
            _amount          = data0.amount;
            _productID       = data0.productID;
            _sellFlag        = data0.sellFlag;
   

            // buyKind is one-based here, so it is shifted before matching Sort values. Coin packs
            // scale with player level and round down to hundreds, food packs scale and round down
            // to tens, and jewel packs use their raw amount. Each kind also gets a fixed card
            // frame color.
            switch( _buyKind - 1 )
            {
            case (int)Shop.PageProperty.Sort.COIN : 
                    _price = ValueFromPlayerLv(data0.amount,100); 
			        _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                        + ATTRIBUTE_NAME[(int)DinosaurAttribute.EPIC]; 
                    break;
			case (int)Shop.PageProperty.Sort.FOOD : 
                _price = ValueFromPlayerLv(data0.amount, VALUES_POW_LIMIT_ERA_1); 
                _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                        + ATTRIBUTE_NAME[(int)DinosaurAttribute.BEAST]; 
                break;
            case (int)Shop.PageProperty.Sort.JEWEL : 
                _price = data0.amount; 
                _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                        + ATTRIBUTE_NAME[(int)DinosaurAttribute.SKY]; 
                break;
			default           : DebugPlayMode.LogError( "Error: Unknown Buykind = " + _buyKind ); break;
			}

			// Maps the same shifted buyKind to a shop page sort; an unknown kind is logged and
			// filed under NOATTRIBUTE.
			switch( _buyKind - 1 )
			{
            case (int)Shop.PageProperty.Sort.COIN : _sort = Shop.PageProperty.Sort.COIN;  break;
            case (int)Shop.PageProperty.Sort.JEWEL: _sort = Shop.PageProperty.Sort.JEWEL; break;
            case (int)Shop.PageProperty.Sort.FOOD : _sort = Shop.PageProperty.Sort.FOOD;  break;
			default           : DebugPlayMode.LogError( "Error: Unknown Buykind = " + _buyKind ); _sort = Shop.PageProperty.Sort.NOATTRIBUTE; break;
			}

			break;

		case ClassType.MASTERDINOSAUR :

			DinosaurLib.MasterDinosaur data1 = (MasterDinosaur)_item;
			
			_id            = data1.id;
			_eraId         = data1.eraId;
			_coinsToBuy    = data1.coinsToBuy;
			_jewelsToBuy   = data1.jewelsToBuy;
            _hatchingTime = data1.hatchingTime;
            
            // A nonzero jewel cost makes the egg jewel-priced and ignores any coin cost; otherwise
            // the egg is coin-priced.
            if ( _jewelsToBuy == 0 ) {
                _buyKind = (int)Shop.PageProperty.Sort.COIN;
                _price = _coinsToBuy;
            }
            else {
                _buyKind = (int)Shop.PageProperty.Sort.JEWEL;
                _price = _jewelsToBuy;
            }
			
			_level = data1.level;
			_labeltext_level = "" + data1.level;
			_sellFlag        = data1.sellFlag;

			_labeltext_name = data1.name;

			// For example, id 7 gives card_eggs007.
			_spritename_item = SPRITE_PREFIX[(int)SpritePrefix.EGGS] + String.Format("{0:000}", _id); // 卵は１から990まで０が三つつくので。
			int tmp = ( _jewelsToBuy == 0 ) ? _coinsToBuy : _jewelsToBuy;
			_labeltext_price = "" + tmp;
            _attributeId = data1.dinosaurAttributeId;
            _sort = ConvertAttributeID2Sort(_attributeId);

			_spritename_needframe = ( _jewelsToBuy != 0 ) ? SPRITE_NAME[(int)SpriteName.JEWELFRAME] : SPRITE_NAME[(int)SpriteName.COINFRAME];

            _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                + ATTRIBUTE_NAME[data1.dinosaurAttributeId];
            _spritename_card_icon = SPRITE_PREFIX[(int)SpritePrefix.CARDICON]
                + ATTRIBUTE_NAME[data1.dinosaurAttributeId];

			_labeltext_info                 = data1.info;
			_labeltext_rateOrCapacityTitle  = Localization.instance.Get( "Rate" );
			_labeltext_habitatOrCashTitle   = Localization.instance.Get( "Habitat" );
			// Only the first entry of rateMinites is shown as the per-minute rate.
			_labeltext_rateOrCapacityValue  = "" + data1.rateMinites[0] + Localization.instance.Get( "/min" );
            // Attribute ids are treated as one-based here, so id n reads
            // masterDinosaurAttributes[n-1]; this needs an attribute id of at least 1.
            _labeltext_habitatOrCashValue   = DApiReceiverData.masterDinosaurAttributes[data1.dinosaurAttributeId-1].name;
            _sellFlag        = data1.sellFlag;
			break;

		case ClassType.MASTERHABITAT :

			DinosaurLib.MasterHabitat data2 = (MasterHabitat)_item;
			
			_id            = data2.id;
			_eraId         = data2.eraId;
			_coinsToBuy    = data2.coinsToBuy;
			_jewelsToBuy   = data2.jewelsToBuy;
			// Same coin-or-jewel rule as for eggs, with the price frame chosen in the same step.
			if ( _jewelsToBuy == 0 ) {
				_buyKind = (int)Shop.PageProperty.Sort.COIN;
				_price = _coinsToBuy;
				_spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];
			}
			else {
				_buyKind = (int)Shop.PageProperty.Sort.JEWEL;
				_price = _jewelsToBuy;
				_spritename_needframe = SPRITE_NAME[(int)SpriteName.JEWELFRAME];
			}
			_level = data2.level;
			_labeltext_level = "" + data2.level;

			// Two-digit padding: id 3 gives card_habitats03.
			_spritename_item = SPRITE_PREFIX[(int)SpritePrefix.HABITATS] + String.Format("{0:00}", data2.id);
			_labeltext_name  = data2.name;
            _attributeId = data2.allowDinosaurAttributeId;
			_labeltext_price = "" + _price;
            _sort = ConvertAttributeID2Sort(_attributeId);

            _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                + ATTRIBUTE_NAME[data2.allowDinosaurAttributeId];
            _spritename_card_icon = SPRITE_PREFIX[(int)SpritePrefix.CARDICON]
                + ATTRIBUTE_NAME[data2.allowDinosaurAttributeId];

			_labeltext_info                 = data2.info;
			_labeltext_rateOrCapacityTitle  = Localization.instance.Get( "MaxCapacity" );
			_labeltext_habitatOrCashTitle   = Localization.instance.Get( "MaxCoin" );
			_labeltext_rateOrCapacityValue  = "" + data2.dinosaurCapacity;
            // Group separators follow the current culture; for example, 12000 shows as 12,000
            // under an English culture.
            _labeltext_habitatOrCashValue = string.Format("{0:#,0}", data2.coinCapacity);
			// The sale limit compares the number of habitats the player owns with the cap for the
			// player's level, the current era and the expansion progress.
			_limit_bunshi                   = DApiReceiverData.habitatDataLists.Count;
            // GetExpandID gives the index into expandItems. When it equals the array length, it is
            // stepped back to the last entry, so with 5 entries a result of 5 reads
            // expandItems[4].
            int valueEra = GetExpandID();
            if (valueEra == DApiReceiverData.masterPlayerLevelLimitLists[CalcPlayerLv.CalcLv() - 1].eras[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].expandItems.Length)
            {
                --valueEra;
            }
            // The level table is indexed by CalcLv minus one and era minus one, so both values are
            // treated as one-based.
            _limit_bunbo = DApiReceiverData.masterPlayerLevelLimitLists[CalcPlayerLv.CalcLv() - 1].eras[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].expandItems[valueEra].habitatLimit;
			_labeltext_salelimit = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag        = data2.sellFlag;
			break;

		// Decorations are always coin-priced even when jewelsToBuy is set. _prefabPath is kept so
		// that IsPermitted can hide entries that lack one.
		case ClassType.MASTESRDECORATION :

            DinosaurLib.MasterDecoration data3 = (MasterDecoration)_item;

			_id                   = data3.id;
			_eraId                = data3.eraId;
			_coinsToBuy           = data3.coinsToBuy;
			_jewelsToBuy          = data3.jewelsToBuy;
			_buyKind              = (int)Shop.PageProperty.Sort.COIN;
			_price                = _coinsToBuy;
			_level                = data3.level;
			_labeltext_level      = "" + data3.level;
            _prefabPath           = data3.prefabPath;

			_spritename_item      = SPRITE_PREFIX[(int)SpritePrefix.DECORATIONS] + String.Format("{0:000}", data3.id);
			_labeltext_name       = data3.name;
			_labeltext_price      = "" + _coinsToBuy;
			_spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];
            // Attribute 0 leaves the default card sprites and the default _attributeId in place.
            if (data3.dinosaurAttributeId != 0)
            {
                _attributeId = data3.dinosaurAttributeId;
                _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                        + ATTRIBUTE_NAME[data3.dinosaurAttributeId];
                _spritename_card_icon = SPRITE_PREFIX[(int)SpritePrefix.CARDICON]
                        + ATTRIBUTE_NAME[data3.dinosaurAttributeId];
            }
			_labeltext_info       = data3.info;
            _sellFlag        = data3.sellFlag;
			break;

        // Expansion conditions have no era of their own, so the current era is assumed. _no orders
        // expansions within an era and is compared with the player's expansion progress in
        // GetCurrentExpandState.
        case ClassType.EXPANDCONDITION :

            DinosaurLib.ExpandCondition data4 = (ExpandCondition)_item;

            _id                   = data4.id;
            _no                   = data4.no;
            _eraId                = DApiReceiverData.playerData.nowEraId;
            _coinsToBuy           = data4.cost;
            _buyKind              = (int)Shop.PageProperty.Sort.COIN;
            _price                = _coinsToBuy;
            _level                = data4.level;
            _labeltext_level      = "" + data4.level;

            // expansionFlag 2 shows the new-era card; any other value shows the normal expansion
            // card.
            _spritename_item      = (data4.expansionFlag != 2) ? SPRITE_NAME[(int)SpriteName.EXPANSION] : SPRITE_NAME[(int)SpriteName.NEWERA];
            _labeltext_name       = data4.name;
            _labeltext_price      = "" + _coinsToBuy;
            _spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];

            _labeltext_info       = data4.info;

            // _expandTime is in seconds, since GetCurrentExpandState compares it with the seconds
            // elapsed since construction began.
            _expandTime           = data4.expandTime;
            _expansionFlag        = data4.expansionFlag;
            _exp                  = data4.exp;
            _sellFlag        = data4.sellFlag;
            break;

        case ClassType.MASTERLAB :

            DinosaurLib.MasterLab data5 = (MasterLab)_item;

			_id                   = data5.id;
			_eraId                = data5.eraId;
			_coinsToBuy           = data5.coinsToBuy;
			_jewelsToBuy          = data5.jewelsToBuy;
			_buyKind              = (int)Shop.PageProperty.Sort.COIN;
			_price                = _coinsToBuy;
			_level                = data5.level;
            _labeltext_level      = "" + data5.level;

            _spritename_item      = SPRITE_NAME[(int)SpriteName.LAB];
            _labeltext_name       = data5.name;
			_labeltext_price      = "" + _coinsToBuy;
			_spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];

			_labeltext_info       = data5.info;

			// The lab cap is fixed at one, as is the explore camp cap below, so owning one already
			// meets IsSaleLimit.
			_limit_bunshi         = DApiReceiverData.labDataLists.Count;
            _limit_bunbo          = 1; // いまのところは、ラボは 1 個が上限です。
			_labeltext_salelimit  = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag        = data5.sellFlag;
			break;

        case ClassType.MASTEREXPLORECAMP :

            DinosaurLib.MasterExploreCamp data6 = (MasterExploreCamp)_item;

            _id                   = data6.id;
            _eraId                = data6.eraId;
            _coinsToBuy           = data6.coinsToBuy;
            _jewelsToBuy          = data6.jewelsToBuy;
            _buyKind              = (int)Shop.PageProperty.Sort.COIN;
            _price                = _coinsToBuy;
            _level                = data6.level;
            _labeltext_level      = "" + data6.level;

            _spritename_item      = SPRITE_NAME[(int)SpriteName.EXPLORECAMP];
            _labeltext_name       = data6.name;
            _labeltext_price      = "" + _coinsToBuy;
            _spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];

            _labeltext_info       = data6.info;

            _limit_bunshi         = DApiReceiverData.exploreCampDataLists.Count;
            _limit_bunbo          = 1;
            _labeltext_salelimit  = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag        = data6.sellFlag;
            break;

        case ClassType.MASTERFOODHOUSE :

            DinosaurLib.MasterFoodHouse data7 = (MasterFoodHouse)_item;

            _id                   = data7.id;
            _eraId                = data7.eraId;
            _coinsToBuy           = data7.coinsToBuy;
            _jewelsToBuy          = data7.jewelsToBuy;
            _buyKind              = (int)Shop.PageProperty.Sort.COIN;
            _price                = _coinsToBuy;
            _level                = data7.level;
            _labeltext_level      = "" + data7.level;

            // No padding here: id 2 gives card_foodhouse2.
            _spritename_item      = SPRITE_PREFIX[(int)SpritePrefix.FOODHOUSE] + data7.id;
            _labeltext_name       = data7.name;
            _labeltext_price      = "" + _coinsToBuy;
            _spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];

            _labeltext_info       = data7.info;

            _limit_bunshi         = DApiReceiverData.foodHouseDataLists.Count;
            // Same level, era and expansion lookup as for habitats, reading the food house cap
            // instead.
            int valueEraFoodHouse = GetExpandID();
            if (valueEraFoodHouse == DApiReceiverData.masterPlayerLevelLimitLists[CalcPlayerLv.CalcLv() - 1].eras[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].expandItems.Length)
            {
                --valueEraFoodHouse;
            }
            _limit_bunbo = DApiReceiverData.masterPlayerLevelLimitLists[CalcPlayerLv.CalcLv() - 1].eras[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].expandItems[valueEraFoodHouse].foodHouseLimit;
            _labeltext_salelimit  = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag        = data7.sellFlag;
            break;

        case ClassType.MASTERCOINPOT :

            DinosaurLib.MasterCoinPot data8 = (MasterCoinPot)_item;

            _id              = data8.id;
            _eraId           = data8.eraId;
            _coinsToBuy      = data8.coinsToBuy;
            _jewelsToBuy     = data8.jewelsToBuy;

            _buyKind         = (int)Shop.PageProperty.Sort.COIN;
            _price           = _coinsToBuy;
            _level           = data8.level;
            _labeltext_level = "" + data8.level;

            // Id 1 uses the small pot sprite; every other id uses the large one.
            _spritename_item = ( data8.id == 1 ) ? SPRITE_NAME[(int)SpriteName.COINPOT] : SPRITE_NAME[(int)SpriteName.LARGE_COINPOT];

            _labeltext_name  = data8.name;
            _labeltext_price = "" + _coinsToBuy;
            _spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];

            _labeltext_rateOrCapacityTitle = Localization.instance.Get( "Rate" );
            _labeltext_habitatOrCashTitle  = Localization.instance.Get( "MaxCoin" );
            _labeltext_rateOrCapacityValue = "" + data8.rate + Localization.instance.Get( "/min" );
            _labeltext_habitatOrCashValue  = string.Format("{0:#,0}", data8.coinCapacity);

            _labeltext_info                = data8.info;

            _limit_bunshi                  = DApiReceiverData.coinPotDataLists.Count;
            // The coin pot cap comes from the same expansion-indexed level table.
            int valueEraCoinPot = GetExpandID();
            if (valueEraCoinPot == DApiReceiverData.masterPlayerLevelLimitLists[CalcPlayerLv.CalcLv() - 1].eras[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].expandItems.Length)
            {
                --valueEraCoinPot;
            }
           _limit_bunbo = DApiReceiverData.masterPlayerLevelLimitLists[CalcPlayerLv.CalcLv() - 1].eras[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].expandItems[valueEraCoinPot].coinPotLimit;

            _labeltext_salelimit           = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag        = data8.sellFlag;
            break;

        case ClassType.MASTERJEWELMINE :

            DinosaurLib.MasterJewelMine data13 = (MasterJewelMine)_item;

            _id              = data13.id;
            _eraId           = data13.eraId;
            _coinsToBuy      = data13.coinsToBuy;
            _jewelsToBuy     = data13.jewelsToBuy;
            
            // Jewel mines are always jewel-priced, whatever coinsToBuy holds.
            _buyKind         = (int)Shop.PageProperty.Sort.JEWEL;
            _price           = _jewelsToBuy;
            _level           = data13.level;
            _labeltext_level = "" + data13.level;

            _spritename_item = SPRITE_NAME[(int)SpriteName.JEWELMINE];

            _labeltext_name  = data13.name;
            _labeltext_price = "" + _jewelsToBuy;
            _spritename_needframe = SPRITE_NAME[(int)SpriteName.JEWELFRAME];

            _labeltext_rateOrCapacityTitle = Localization.instance.Get( "Rate" );
            _labeltext_habitatOrCashTitle  = Localization.instance.Get( "MaxJewel" );
            _labeltext_rateOrCapacityValue = "" + data13.rate + Localization.instance.Get( "/day" ); // 日
            _labeltext_habitatOrCashValue  = string.Format("{0:#,0}", data13.jewelCapacity);

            _labeltext_info                = data13.info;

            // SaleLimitの算出で、すでに自宅にジュエルマインがあるか？を考慮している。
            _limit_bunshi = 0;
            // Owning several mines with this master id still counts as one, so the text reads 0/1
            // or 1/1.
            foreach ( JewelMineData data in DApiReceiverData.jewelMineDataLists ) {
                if ( _id == data.masterId ) {
                    _limit_bunshi++;
                    break; // 宝箱の数に関わらずジュエルマインは常に１個!
                }
            }
            _limit_bunbo = 1; // いまのところは、ジュエルマインは 1 個が上限です。
            _labeltext_salelimit = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag        = data13.sellFlag;
            break;

        case ClassType.MASTERSTORAGE:
            DinosaurLib.MasterStorage data14 = (MasterStorage)_item;
            _id = data14.id;
            _eraId = data14.eraId;
            _coinsToBuy = data14.coinsToBuy;
            _jewelsToBuy = data14.jewelsToBuy;
            _buyKind = (int)Shop.PageProperty.Sort.COIN;
            _price = _coinsToBuy;
            _level = data14.level;
            _labeltext_level = "" + data14.level;
            // Storage sprites append the raw id; for example, id 2 gives card_storage2.
            _spritename_item = SPRITE_PREFIX[(int)SpritePrefix.STORAGE] + _id;
            _labeltext_name = data14.name;
            _labeltext_price = "" + _coinsToBuy;
            _spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];
            _labeltext_rateOrCapacityTitle = Localization.instance.Get("Level");
            _labeltext_habitatOrCashTitle = Localization.instance.Get("Boost");
            // The storage id doubles as an index into ATTRIBUTE_NAME and picks the card frame and
            // icon, so ids must stay within 0 to 8.
            _attributeId = data14.id;
            _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                        + ATTRIBUTE_NAME[_attributeId]; 
            _spritename_card_icon = SPRITE_PREFIX[( int)SpritePrefix.CARDICON]
                        + ATTRIBUTE_NAME[_attributeId];
            // Shows level 1 and the boost rate of the first status entry; for example, 25 shows as
            // + 25%.
            _labeltext_rateOrCapacityValue = "" + 1;
            _labeltext_habitatOrCashValue = String.Format("+ {0:#,0}%", data14.masterStorageStatus[0].boostRate);
            _labeltext_info                 = data14.info;
            _limit_bunshi = 0;
            _limit_bunbo = 1;
            // The count becomes 1 if any owned storage shares this master id.
            foreach (StorageData data15 in DApiReceiverData.storageDataLists)
            {
                if (data15.masterId == _id)
                {
                    _limit_bunshi = 1;
                    break;
                }
            }
            _labeltext_salelimit = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag = data14.sellFlag;
            break;
        case ClassType.MASTERSUMMONER:
            DinosaurLib.MasterSummonerObject data16 = (MasterSummonerObject)_item;
            _id = data16.id;
            _eraId = data16.eraId;
            _coinsToBuy = data16.coinsToBuy;
            _jewelsToBuy = data16.jewelsToBuy;
            _buyKind = (int)Shop.PageProperty.Sort.COIN;
            _price = _coinsToBuy;
            _level = data16.level;
            _labeltext_level = "" + data16.level;
            // Ids must be 1 to 3 to fall inside SUMMONER_SPRITE_NAME.
            _spritename_item = SUMMONER_SPRITE_NAME[_id - 1];
            _labeltext_name = data16.name;
            _labeltext_price = "" + _coinsToBuy;
            _spritename_needframe = SPRITE_NAME[(int)SpriteName.COINFRAME];
            _labeltext_info = data16.info;
            _limit_bunshi = 0;
            _limit_bunbo = 1;
            // Every owned summoner object counts, whatever its master id, so owning any one
            // already reaches the limit of 1.
            foreach (SummonerObjectData data17 in DApiReceiverData.summonerObjectDataLists)
            {
                _limit_bunshi++;
            }
            _labeltext_salelimit = "" + _limit_bunshi + "/" + _limit_bunbo;
            _sellFlag = data16.sellFlag;
            break;
		default : DebugPlayMode.LogError( "Error: This class is not permitted in Shop." + _classType ); break;
		}
    }

    // IsPermitted() 系のメソッドは DApiReceiverData.playerData のメンバ変数が初期化されていないと使えない
	private void InitState()
	{
        // viewItem supplies referCount, which decides NEW. Eggs, habitats, decorations,
        // expansions, storage and summoners read it from per-kind arrays at id minus one. The
        // other building kinds read a count from the factory array and wrap it in a fresh
        // PlayerViewItem.
        DinosaurLib.PlayerViewItem viewItem = null;

		switch ( _classType )
        {
		case ClassType.PURCHASEITEM : 
            // Array.BinarySearch needs ShopReference.BEST_DEAL_ID and GREAT_DEAL_ID sorted in
            // ascending order, and best deal wins when an id is in both. Purchase items return
            // here, so they are never NEW or LOCK.
            if(Array.BinarySearch(ShopReference.BEST_DEAL_ID , _id) >= 0)
            {
                _state = State.BEST_DEAL;
            }
            else if(Array.BinarySearch(ShopReference.GREAT_DEAL_ID , _id) >= 0)
            {
                _state = State.GREAT_DEAL;
            }
            else
            {
                _state = State.NORMAL;
            }
            return;
		// Master id n reads view entry n-1.
		case ClassType.MASTERDINOSAUR : viewItem = DApiReceiverData.playerData.playerViewManege.eggs[_id-1];        break;
		case ClassType.MASTERHABITAT   : viewItem = DApiReceiverData.playerData.playerViewManege.habitats[_id-1];     break;
		case ClassType.MASTESRDECORATION: viewItem = DApiReceiverData.playerData.playerViewManege.decorations[_id-1]; break;

        case ClassType.EXPANDCONDITION: 
            // Special expansions (flag 3) have their own view array; UpdateViewManage uses the
            // same split.
            if ( _expansionFlag == 3 ) {
                viewItem = DApiReceiverData.playerData.playerViewManege.expansionSpecial[_id-1];
            }
            else {
                viewItem = DApiReceiverData.playerData.playerViewManege.expansion[_id-1];            
            }
            break;

        // MasterDataのIDと3PlayerData（クライアント専用のデータ管理）のIDは必ずしも一致しないという考え方
        case ClassType.MASTERLAB        : {
            int numLab = 0;
            // Factory slot 0 holds the lab count. The slot table in this method must match the one
            // in UpdateViewManage: lab 0, explore camp 1, food houses 2 to 4, coin pots 5 and 6,
            // jewel mines 7 and 8.
            numLab = DApiReceiverData.playerData.playerViewManege.factory[0]; 
            viewItem = new DinosaurLib.PlayerViewItem();
            viewItem.masterId = _id; // Masterのサーバ上でのIDがこれに格納されるべきだが、ShopのシーンではShopItemは実行できないので仕方なく、ここに設定する。
            viewItem.referCount = numLab; // ロードのスレッドとShopのウィンドウのスレッドが衝突したらまずそうなので、
            break;
        }
        case ClassType.MASTERCOINPOT    :  {
            int index;
            // Coin pot ids 1 and 2 map to factory slots 5 and 6; any other id is logged.
            if ( _id == 1 ) {
                index = 5;
            }
            else if ( _id == 2 ) {
                index = 6;
            }
            else {
                DebugPlayMode.LogError( "Unknown CoinPot ID : " + _id );
                break;
            }
            int numCoinPot = DApiReceiverData.playerData.playerViewManege.factory[index];
            viewItem = new DinosaurLib.PlayerViewItem();
            viewItem.masterId = _id; // Masterのサーバ上でのIDがこれに格納されるべきだが、ShopのシーンではShopItemは実行できないので仕方なく、ここに設定する。
            viewItem.referCount = numCoinPot; // ロードのスレッドとShopのウィンドウのスレッドが衝突したらまずそうなので、

            break;
        }
        case ClassType.MASTERSUMMONER:
            viewItem = DApiReceiverData.playerData.playerViewManege.summoneres[_id - 1];
            break;
        case ClassType.MASTERJEWELMINE  :  {
            int index;
            if ( _id == 1 ) {
                index = 7;
            }
            else if ( _id == 2 ) {
                index = 8;
            }
            else {
                DebugPlayMode.LogError( "Unknown JewelMIne ID : " + _id );
                break;
            }
            int numJewelMine = DApiReceiverData.playerData.playerViewManege.factory[index];
            viewItem = new DinosaurLib.PlayerViewItem();
            viewItem.masterId = _id; // Masterのサーバ上でのIDがこれに格納されるべきだが、ShopのシーンではShopItemは実行できないので仕方なく、ここに設定する。
            viewItem.referCount = numJewelMine; // ロードのスレッドとShopのウィンドウのスレッドが衝突したらまずそうなので、
            break;
        }
        case ClassType.MASTERSTORAGE:
            viewItem = DApiReceiverData.playerData.playerViewManege.storages[_id - 1];
            break;
        case ClassType.MASTERFOODHOUSE  : {
            int index;
            if ( _id == 1 ) {
                index = 2; // うえ
            }
            else if ( _id == 2) {
                index = 3; // くさ
            }
            else if ( _id == 3 ){
                index = 4; // みず
            }
            else {
                DebugPlayMode.LogError( "Error: Unknown foodhouse id." + _id );
                break;
            }
            int numFoodhouse = DApiReceiverData.playerData.playerViewManege.factory[index];
            viewItem = new DinosaurLib.PlayerViewItem();
            viewItem.masterId = _id; // Masterのサーバ上でのIDがこれに格納されるべきだが、ShopのシーンではShopItemは実行できないので仕方なく、ここに設定する。
            viewItem.referCount = numFoodhouse; // ロードのスレッドとShopのウィンドウのスレッドが衝突したらまずそうなので、
            break;
        }
        case ClassType.MASTEREXPLORECAMP: {
            int num = DApiReceiverData.playerData.playerViewManege.factory[1];
            viewItem = new DinosaurLib.PlayerViewItem();
            viewItem.masterId = _id; // Masterのサーバ上でのIDがこれに格納されるべきだが、ShopのシーンではShopItemは実行できないので仕方なく、ここに設定する。
            viewItem.referCount = num; // ロードのスレッドとShopのウィンドウのスレッドが衝突したらまずそうなので、
            break;
        }
		default : DebugPlayMode.LogError( "Error: This class is not permitted in Shop." + _classType ); break;
		}

		// LOCK is assigned last, so a level-locked item shows LOCK even when it is also new. For
		// example, a level 5 item seen by a level 3 player is LOCK.
		_state = State.NORMAL;
		if ( viewItem.referCount < ShopItem.NEW_LIMIT ) {
			_state = State.NEW;
		}
        if ( CalcPlayerLv.CalcLv() < _level ) {
            _state = State.LOCK;
        }
	}

    // ショップ上で表示されるか？を取得する。
	public bool IsPermitted()
	{
        // A sellFlag of 0 hides the item before any kind-specific check runs.
        if ( _sellFlag == 0 ) {
            return false; // sell_flag が 0 の時は、常にショップリストには表示されない。
        }

		// Most kinds are listed when their era is not ahead of the current one and the player is
		// at most two levels below the item; such items then appear locked. For example, a level
		// 12 item is listed from player level 10, and InitState marks it LOCK until the player
		// reaches level 12.
		switch ( _classType )
		{
		case ClassType.PURCHASEITEM :
			return true;
		// Eggs, and jewel mines below, need the exact current era, unlike most other kinds, which
		// also accept earlier eras.
		case ClassType.MASTERDINOSAUR :
            // レベルが二つ低い場合でもショップリストに表示される。
            if ( _eraId != DApiReceiverData.playerData.nowEraId ) {
                return false;
            }
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
			return true;

        case ClassType.EXPANDCONDITION:
            // Expansions in era 1 skip the level window. _eraId here is the current era set by
            // InitProperty.
            if ( _eraId == 1 ) {
                return true;
            }
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            return true;
		
		case ClassType.MASTESRDECORATION:
			
			if ( _eraId > DApiReceiverData.playerData.nowEraId ) {
				return false;
			}
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            // An empty prefab path hides the decoration.
            if ( _prefabPath == string.Empty ) {
                return false;
            }
			return true;

		case ClassType.MASTERHABITAT:

			if ( _eraId > DApiReceiverData.playerData.nowEraId ) {
				return false;
			}
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            return true;
        
        case ClassType.MASTERLAB:
            if ( _eraId > DApiReceiverData.playerData.nowEraId ) {
                return false;
            }
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            return true;
            
        case ClassType.MASTEREXPLORECAMP:
            if ( _eraId > DApiReceiverData.playerData.nowEraId ) {
                return false;
            }
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            return true;

        case ClassType.MASTERFOODHOUSE:
            if ( _eraId > DApiReceiverData.playerData.nowEraId ) {
                return false;
            }
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            return true;

        case ClassType.MASTERCOINPOT:
            if ( _eraId > DApiReceiverData.playerData.nowEraId ) {
                return false;
            }
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            return true;

        case ClassType.MASTERJEWELMINE:
            if ( _eraId != DApiReceiverData.playerData.nowEraId ) {
                return false;
            }
            if ( CalcPlayerLv.CalcLv() < (_level-2) ) {
                return false;
            }
            return true;
        case ClassType.MASTERSTORAGE:
            if (_eraId > DApiReceiverData.playerData.nowEraId)
            {
                return false;
            }
            if (CalcPlayerLv.CalcLv() < (_level - 2))
            {
                return false;
            }
            return true;
        case ClassType.MASTERSUMMONER:
            DebugPlayMode.Log("permit chek");
            
            // Summoner objects are hidden when their era equals the player's current era.
            if (_eraId == DApiReceiverData.playerData.nowEraId)
            {
                return false;
            }
            DebugPlayMode.Log("era permit");
            if (CalcPlayerLv.CalcLv() < (_level - 2))
            {
                return false;
            }
            DebugPlayMode.Log("MasterSummoner Permmit");
            return true;
		default : DebugPlayMode.LogError( "Error: Unknown Type of Class = " + _classType ); return false;
		}
	}

    // 領域拡張の購入は前の領域拡張が完了している必要があるか？
    public bool IsPreviousExpansionFinished()
    {
        // Non-expansion items and special expansions (flag 3) never wait on earlier expansions.
        if ( !( _item is ExpandCondition ) ) {
            return true;
        }
        ExpandCondition data = (ExpandCondition)_item;

        if ( data.expansionFlag == 3 ) { return true; } // 特定恐竜をアンロックさせるための装飾も不可視

        // A regular expansion opens only when the current era's record shows the preceding number
        // with status 2. For example, expansion 4 is allowed when the record is no 3 with status
        // 2, but not while it is no 3 with status 1.
        if ( DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].no == data.no-1 
            && DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].status == 2 ) {
            return true;
        }
        return false;
    }

    // プレイヤーの恐竜アイコン所持数から、領域拡張の購入を制限させたい。
    public bool IsExpansionDinosaurKindShortage()
    {
        // Only new-era expansions (flag 2) are gated by collection size; every other item reports
        // no shortage.
        if ( !IsExpand() ) {
            return false;
        }

        ExpandCondition exp = (ExpandCondition)_item;
        if ( exp.expansionFlag != 2 ) {
            return false;
        }
        int numOfDinoKind = 0;
        // Counts collected kinds as the nonzero entries of dinosaurCollections, whatever their
        // values.
        foreach ( int iconNum in DApiReceiverData.playerData.dinosaurCollections ) { numOfDinoKind += (iconNum != 0) ? 1 : 0; }

        // The Triassic needs at least 10 kinds, reusing VALUES_POW_LIMIT_ERA_1 as that threshold,
        // and the Jurassic needs at least 50. For example, 9 kinds in the Triassic returns true.
        // Any other era is logged and returns false.
        if (DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.TRIASSIC )
        {
            if (VALUES_POW_LIMIT_ERA_1 <= numOfDinoKind) { return false; }
            else { return true; }
        }
        else if (DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.JURASSIC )
        {
            if (50 <= numOfDinoKind) { return false; }
            else { return true; }
        }
        DebugPlayMode.Log("Error"); return false;
    }

    // 通貨が足りているか？を計算するメソッド。
    public bool IsShortage()
    {
        // _buyKind is matched directly against Sort values, as the master-data branches store it.
        // Coins are held per era at nowEraId minus one, while jewels are one shared balance. An
        // unknown kind is logged and treated as affordable.
        switch( _buyKind )
        {
        case (int)Shop.PageProperty.Sort.COIN : return DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] < _price;
        case (int)Shop.PageProperty.Sort.JEWEL: return DApiReceiverData.playerData.statusInfo.jewels < _price;
        default : DebugPlayMode.LogError( "Error: Unknown BUYKIND : " + _buyKind ); return false;
        }
    }

    public bool IsNestFull()
    {
        // Looks only at the first nest. Its master entry is found at masterId minus one, and the
        // nest counts as full once its dinosaur count reaches that entry's upgrade value.
        if ( DApiReceiverData.masterNestLists[DApiReceiverData.nestDataLists[0].masterId-1].upgrade <= DApiReceiverData.nestDataLists[0].dinosaurDatas.Count ) {
            return true;
        }
        return false;
    }
    public bool IsNestMaxUpgrade()
    {
        // Also looks only at the first nest. Under the one-based indexing used above, a masterId
        // equal to the list length is the last master entry.
        if ( DApiReceiverData.nestDataLists[0].masterId == DApiReceiverData.masterNestLists.Length ) {
            return true; // 最大の巣なら true
        }
        return false;
    }


	// プロパティにアクセスするためのメソッド

    public bool IsPurchase(){ return _classType == ClassType.PURCHASEITEM; }
    public bool IsDinosaur() { return _classType == ClassType.MASTERDINOSAUR; }
	public bool IsHabitat()   { return _classType == ClassType.MASTERHABITAT; }
	public bool IsDecoration(){ return _classType == ClassType.MASTESRDECORATION; }
    public bool IsFactory()
    {
        // True for each building kind: lab, explore camp, food house, coin pot, jewel mine,
        // storage and summoner.
        return
            IsLab() ||
            IsExploreCamp() ||
            IsFoodHouse() || 
            IsCoinPot() ||
            IsJewelMine() ||
            IsStorage() ||
            IsSummoner();
    }

    public bool IsLab() { return _classType == ClassType.MASTERLAB; }
    public bool IsExploreCamp() { return _classType == ClassType.MASTEREXPLORECAMP; }
    public bool IsFoodHouse() { return _classType == ClassType.MASTERFOODHOUSE; }
    public bool IsCoinPot() { return _classType == ClassType.MASTERCOINPOT; }
    public bool IsJewelMine() { return _classType == ClassType.MASTERJEWELMINE; }
    public bool IsStorage() { return _classType == ClassType.MASTERSTORAGE; }
    public bool IsSummoner() { return _classType == ClassType.MASTERSUMMONER; }

    public bool IsExpand() { return _classType == ClassType.EXPANDCONDITION; }
    /// <summary>
    /// These four delegate to GetCurrentExpandState, which returns NORMAL for non-expansion items,
    /// so IsExpandNormal is also true for those items.
    /// </summary>
    public bool IsExpandNormal() { return GetCurrentExpandState() == ExpansionState.NORMAL; }
    public bool IsExpandProgress() { return GetCurrentExpandState() == ExpansionState.PROGRESS; }
    public bool IsExpandFinish() { return GetCurrentExpandState() == ExpansionState.FINISH; }
    public bool IsExpandComplete() { return GetCurrentExpandState() == ExpansionState.COMPLETE; }
    /// <summary>
    /// True once the owned count reaches the cap. Kinds that never set the two counts keep both at
    /// 0, so this returns true for them as well.
    /// </summary>
    public bool IsSaleLimit() { return _limit_bunbo <= _limit_bunshi; }


    // 一旦複数の領域拡張関連のアイテムを消去する必要がある理由。
    // 　たとえば、領域拡張のアイコンが消える必要があるのは、全ての領域拡張が終了していることが条件である。ハビタット領域拡張での（OK）ボタンを押したときに、
    // 　アイコンが消えるようにしたい。
    public bool IsTutorialItem()
    {
        // During a listed tutorial event, only the item that step targets stays visible; in event
        // 1 or 32, for example, only egg id 1 passes. Event 16 keeps every new-era expansion (flag
        // 2) regardless of id, and events not listed leave everything visible.
        switch ( TutorialController.GetCurrentTutorialEvent() )
        {
        case 32 :
        case 1 :  return IsDinosaur() && _id==1;
        case 30 :
        case 2 :  return IsHabitat() && _id==1;
        case 7 :  return IsFoodHouse() && _id==1;
        case 14 : return IsExpand() && _id==1; // ベースキャンプ領域拡張のお誘い
        case 15 : return IsExpand() && _id==1; // ベースキャンプに関わる購入が可能
        case 28 : return IsExpand() && _id==2; // ハビタットの領域拡張を行わせる。
        case 29 : return IsExpand() && _id==2; // ハビタットの領域拡張
        case 16 : return IsExpand() && _expansionFlag==2; // 希少DK配置で領域拡張できなくなったとき
        default : // チュートリアル中で無ければ可視
            return true; 
        }

    }

    public ExpansionState GetCurrentExpandState()
    {
        // Regular expansions are judged against the era's single progress record. Special ones
        // (flag 3) are judged against their own entry in expansionSpecialData at _no minus one.
        if ( !IsExpand() ) {
            return ExpansionState.NORMAL;
        }
        if ( _expansionFlag != 3 ) {
            // Numbers below the record's are already done, the matching number depends on the
            // record's status, and higher numbers have not started.
            if ( _no < DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].no ) {
                return ExpansionState.COMPLETE; // この領域拡張はもう完了している。
            }
            else if ( _no == DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].no ) {
                // Status 1 means construction has begun, and the state becomes FINISH once more
                // than _expandTime seconds have passed. With _expandTime 600, for example, 700
                // elapsed seconds gives FINISH, while 300 or exactly 600 still gives PROGRESS.
                switch ( DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].status )
                {
                case 1 :
                    DateTime nowTime = DinoDateTime.GetDinosaurPstTime();
                    DateTime buildStartTime = DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].buildBeginDateTime; 
                    // The cast drops fractional seconds before the comparison.
                    int secondFromStart = (int)( nowTime - buildStartTime ).TotalSeconds;
                    if ( _expandTime < secondFromStart ) {
                        return ExpansionState.FINISH;
                    }
                    return ExpansionState.PROGRESS;
                case 2 :
                     return ExpansionState.COMPLETE;
                default :
                    return ExpansionState.NORMAL;
                }
            }
            else {
                return ExpansionState.NORMAL;
            }
        }
        else {
            // Special expansions are looked up per era by _no, so _no must be at least 1 and
            // within that era's items.
            ExpansionInfo info = DApiReceiverData.playerData.expansionSpecialData[DApiReceiverData.playerData.nowEraId - 1].items[_no - 1];
            if ( info.status == 2 ) {
                return ExpansionState.COMPLETE; // この領域拡張はもう完了している。
            }
            else if ( info.status == 1 ) {
                DateTime nowTime = DinoDateTime.GetDinosaurPstTime();
                DateTime buildStartTime = info.buildBeginDateTime;
                int secondFromStart = (int)( nowTime - buildStartTime ).TotalSeconds;
                if ( _expandTime < secondFromStart ) {
                    return ExpansionState.FINISH;
                }
                return ExpansionState.PROGRESS;
            }
            else {
                return ExpansionState.NORMAL;
            }
        }
    }

    /// <summary>
    /// Returns how much currency is missing: positive when short, zero or negative when the balance
    /// covers the price. For example, a price of 500 with 320 coins in the current era gives 180.
    /// An unknown kind is logged and gives 0.
    /// </summary>
    public long CurrentShortage()
    {
        switch( _buyKind )
        {
            case (int)Shop.PageProperty.Sort.COIN : return _price - DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1];
        case (int)Shop.PageProperty.Sort.JEWEL: return _price - DApiReceiverData.playerData.statusInfo.jewels;
        default : DebugPlayMode.LogError( "Error: Unknown BUYKIND : " + _buyKind ); return 0;
        }
    }
    
    /// <summary>
    /// Tells the shortage dialog which currency to show; an unknown kind is logged and falls back
    /// to coin.
    /// </summary>
    public ShopShortageDialog.Value CurrentShortageValue()
    {
        switch( _buyKind )
        {
            case (int)Shop.PageProperty.Sort.COIN : return ShopShortageDialog.Value.coin;
            case (int)Shop.PageProperty.Sort.JEWEL: return ShopShortageDialog.Value.jewel;
        default : DebugPlayMode.LogError( "Error: Unknown BUYKIND : " + _buyKind );  return ShopShortageDialog.Value.coin;
        }
    }

	/// <summary>
	/// _state is set once in InitState; nothing in this class changes it afterwards.
	/// </summary>
	public bool IsStateNew()      { return _state == State.NEW; }
    public bool IsStateBestDeal() { return _state == State.BEST_DEAL; }
    public bool IsStateGreatDeal(){ return _state == State.GREAT_DEAL; }
	public bool IsStateNormal()   { return _state == State.NORMAL; }
	public bool IsStateLock()     { return _state == State.LOCK; }

	// このアイテムが購入された際には、すでに所持していることになるので、 referCount を１足す。
	public void UpdateViewManage()
	{
		// Only NEW items write back, so buying an already known item leaves the counts alone. The
		// increments change the shared in-memory player data, so a ShopItem built later for the
		// same entry is no longer NEW, while this object's _state stays as it was.
		if ( _state != State.NEW ) {
			return;
		}

		switch ( _classType )
		{
		// Purchase items have no view record.
		case ClassType.PURCHASEITEM :
			return;
		case ClassType.MASTERDINOSAUR : DApiReceiverData.playerData.playerViewManege.eggs[_id-1].referCount++;        break;
		case ClassType.MASTERHABITAT   : DApiReceiverData.playerData.playerViewManege.habitats[_id-1].referCount++;     break;
		case ClassType.MASTESRDECORATION: DApiReceiverData.playerData.playerViewManege.decorations[_id-1].referCount++; break;

        case ClassType.EXPANDCONDITION: 
            if ( _expansionFlag == 3 ) {
                DApiReceiverData.playerData.playerViewManege.expansionSpecial[_id-1].referCount++;
            }
            else {
                DApiReceiverData.playerData.playerViewManege.expansion[_id-1].referCount++;            
            }
            break;

        // The factory slots match those read in InitState; an unknown food house, coin pot or
        // jewel mine id is logged, and nothing is incremented.
        case ClassType.MASTERLAB :        DApiReceiverData.playerData.playerViewManege.factory[0]++; break;
        case ClassType.MASTEREXPLORECAMP: DApiReceiverData.playerData.playerViewManege.factory[1]++; break;
        case ClassType.MASTERFOODHOUSE  : {
            int index;
            if ( _id == 1 ) {
                index = 2; // うえ
            }
            else if ( _id == 2) {
                index = 3; // くさ
            }
            else if ( _id == 3 ){
                index = 4; // みず
            }
            else {
                DebugPlayMode.LogError( "Error: Unknown Foodhouse id." + _id );
                break;
            }
            DApiReceiverData.playerData.playerViewManege.factory[index]++;
            break;
        }
        case ClassType.MASTERCOINPOT    : {
            int index;
            if ( _id == 1 ) {
                index = 5;
            }
            else if ( _id == 2) {
                index = 6;
            }
            else {
                DebugPlayMode.LogError("Error: Unknown CoinPot id." + _id);
                break;
            }
            DApiReceiverData.playerData.playerViewManege.factory[index]++;
            break;
        }
        case ClassType.MASTERJEWELMINE  : {
            int index;
            if ( _id == 1 ) {
                index = 7;
            }
            else if ( _id == 2) {
                index = 8;
            }
            else {
                DebugPlayMode.LogError("Error: Unknown CoinPot id." + _id);
                break;
            }
            DApiReceiverData.playerData.playerViewManege.factory[index]++;
            break;
        }
        case ClassType.MASTERSTORAGE:
            DApiReceiverData.playerData.playerViewManege.storages[_id - 1].referCount++;
            break;
        case ClassType.MASTERSUMMONER:
            DApiReceiverData.playerData.playerViewManege.summoneres[_id - 1].referCount++;
            break;
		default : DebugPlayMode.LogError( "Error: Unknown Type of Class = " + _classType ); break;
		}
	}

    /// <summary>
    /// Maps a dinosaur attribute to the shop page that lists it; any id without a case is logged
    /// and yields NOATTRIBUTE.
    /// </summary>
    private Shop.PageProperty.Sort ConvertAttributeID2Sort( int dinosaurAttributeID )
    {
        switch( dinosaurAttributeID ) {
        case (int)DinosaurAttribute.BEAST    : return Shop.PageProperty.Sort.BEAST;
        case (int)DinosaurAttribute.LONGNECK : return Shop.PageProperty.Sort.LONGNECK;
        case (int)DinosaurAttribute.SEA      : return Shop.PageProperty.Sort.SEA;
        case (int)DinosaurAttribute.SKY      : return Shop.PageProperty.Sort.SKY;
        case (int)DinosaurAttribute.ARMOR    : return Shop.PageProperty.Sort.ARMOR;
        case (int)DinosaurAttribute.HORN     : return Shop.PageProperty.Sort.HORN;
        case (int)DinosaurAttribute.HARDHEAD : return Shop.PageProperty.Sort.HARDHEAD;
        case (int)DinosaurAttribute.EPIC : return Shop.PageProperty.Sort.EPIC;
        default: DebugPlayMode.LogError( "Error: Unknown AttributeId = " + dinosaurAttributeID ); return Shop.PageProperty.Sort.NOATTRIBUTE;
        }
    }
    /// <summary>
    /// Returns the current era's expansion number when its status is 2, and that number minus one
    /// otherwise. A record with no 3, for example, gives 3 with status 2 and 2 with any other
    /// status. InitProperty uses the result as an index into expandItems.
    /// </summary>
    private int GetExpandID()
    {
        return ( DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].status == 2 ) ? DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].no : DApiReceiverData.playerData.expansionInfo[DApiReceiverData.playerData.nowEraId-1].no-1;
    }

	/// <summary>
	/// Returns one of the METHOD_NAME constants: Purchase for purchase items, CreateInfoDialog for
	/// everything else.
	/// </summary>
	public string GetMethodName()
	{
		switch (_classType)
		{
		case ClassType.PURCHASEITEM	:	return METHOD_NAME_PURCHASE;
		default 					:	return METHOD_NAME_CREATE_INFO_DIALOG;
		}
	}

    /// <summary>
    /// Advances the tutorial only while one is running: event 1 goes to 2, 14 to 15, 28 to 29, 16
    /// to 17 and 32 to 4, and other events are left unchanged.
    /// </summary>
    public void CheckTutorial()
    {
        if ( TutorialController.InTutorialNow() ) { // チュートリアル中なら
            switch ( TutorialController.GetCurrentTutorialEvent() ) {
            case 1 :  TutorialController.SetNextTutorialEvent(2);  break;
            case 14 : TutorialController.SetNextTutorialEvent(15); break;
            case 28 : TutorialController.SetNextTutorialEvent(29); break;
            case 16 : TutorialController.SetNextTutorialEvent(17); break;
            case 32 : TutorialController.SetNextTutorialEvent(4);  break;
            }
        }
    }

    /// <summary>
    /// Compounds amount by VALUES_RATE once per level, from the era's start level up to one below
    /// the player's level, stopping at the era cap, and rounds down to a multiple of truncation
    /// after each step. In the Triassic with amount 1000, truncation 100 and player level 3, for
    /// example, 1000 becomes 1170 and then 1100, then 1287 and then 1200, and level 3 ends the
    /// loop, so the result is 1200. A player at or below the start level gets amount back
    /// unchanged.
    /// </summary>
    public static long ValueFromPlayerLv(int amount, int truncation)
    {
        double res = amount;

        // Eras other than the three named keep the era-1 start and have no cap, so the loop runs
        // up to the player's level.
        int start = ShopItem.VALUES_BEGIN_LEVEL_ERA_1;
        if ( DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.TRIASSIC ) {
            start = ShopItem.VALUES_BEGIN_LEVEL_ERA_1;
        }
        else if ( DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.JURASSIC ) {
            start = ShopItem.VALUES_BEGIN_LEVEL_ERA_2;
        }
        else if (DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.CRETACEOUS)
        {
            start = ShopItem.VALUES_BEGIN_LEVEL_ERA_3;
        }

        for ( ; start < CalcPlayerLv.CalcLv(); start++ )
        {
            if (DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.TRIASSIC && ShopItem.VALUES_POW_LIMIT_ERA_1 <= start ) {
                break;
            }
            else if ( DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.JURASSIC && ShopItem.VALUES_POW_LIMIT_ERA_2 <= start ) {
                break;
            }
            else if ( DApiReceiverData.playerData.nowEraId == (int)MainEraList.Era.CRETACEOUS && ShopItem.VALUES_POW_LIMIT_ERA_3 <= start )
            {
                break;
            }
            res = res * ShopItem.VALUES_RATE;
            // Rounding down at every step, rather than only at the end, means each level compounds
            // from an already truncated value.
            res = System.Math.Floor(res / truncation) * truncation;
        }

        return (long)res;        
    }

	/// <summary>
	/// One member per supported source type, chosen by the constructor's type-name switch; as the
	/// first member, PURCHASEITEM is also the default value of the field.
	/// </summary>
	public enum ClassType
	{
        PURCHASEITEM,
		MASTERDINOSAUR,
		MASTERHABITAT,
		MASTESRDECORATION,
        MASTERLAB,
        MASTEREXPLORECAMP,
        MASTERFOODHOUSE,
        EXPANDCONDITION,
        MASTERCOINPOT,
        MASTERJEWELMINE,
        MASTERSTORAGE,
        MASTERSUMMONER,
        
        
	}

    // サムネール
    public enum SpritePrefix
    {
        /// <summary>
        /// Members index SPRITE_PREFIX in order, so inserting or reordering a member shifts every
        /// prefix lookup.
        /// </summary>
        COINS = 0,
        JEWELS,
        FOODS,
        EGGS,
        HABITATS,
        DECORATIONS,
        FOODHOUSE,
        CARDTOPS,   // 背景枠色
        CARDICON,
        STORAGE,
    }
    // サムネール
    public enum SpriteName
    {
        /// <summary>
        /// Members index SPRITE_NAME in order, so inserting or reordering a member shifts every
        /// name lookup.
        /// </summary>
        LAB = 0,
        EXPLORECAMP,
        EXPANSION,
        NEWERA,
        COINFRAME,
        JEWELFRAME,
        PRICEFRAME,
        COINPOT,
        LARGE_COINPOT,
        JEWELMINE,
    }

    /// <summary>
    /// Returned by GetCurrentExpandState and tested by the IsExpandNormal, IsExpandProgress,
    /// IsExpandFinish and IsExpandComplete helpers.
    /// </summary>
    public enum ExpansionState
    {
        NORMAL, // 購入可能の筈
        PROGRESS, // 工事中
        FINISH, // 工事完了
        COMPLETE, // もう購入済み
    }

    /// <summary>
    /// Badge state set by InitState: BEST_DEAL and GREAT_DEAL only for purchase items, NEW and LOCK
    /// for the other kinds, with LOCK taking precedence.
    /// </summary>
    public enum State
    {
        NORMAL,
        NEW,
        LOCK,
        BEST_DEAL,
        GREAT_DEAL,
    }

	/// <summary>
	/// The source master or purchase object; IsPreviousExpansionFinished and
	/// IsExpansionDinosaurKindShortage cast it again.
	/// </summary>
	public object  _item;
	public ClassType _classType;
	public State _state;
    public UnityEngine.GameObject _itemCard = null;
    public UnityEngine.Vector3 _dialogItemCardPosition;
	
	public int _id;
	public int _no;
	public int _eraId;
	public int _coinsToBuy;
	public int _jewelsToBuy;
	public int _cost;
	public int _level;
	/// <summary>
	/// A long because coin pack values come from ValueFromPlayerLv; IsShortage and CurrentShortage
	/// compare it with the player's balances.
	/// </summary>
	public long _price;
	public string _prefabPath;
	public string _productID;

	/// <summary>
	/// For purchase items this is the one-based buy kind from the data, while master-data branches
	/// store a Sort value directly. IsShortage, CurrentShortage and CurrentShortageValue match it
	/// against Sort values.
	/// </summary>
	public int _buyKind;
	public int _amount;
	public int _attributeId;
	public int _expandTime;
	/// <summary>
	/// Flag 2 selects the new-era card and the collection check; flag 3 selects the separate
	/// special view and progress data.
	/// </summary>
	public int _expansionFlag;
	public int _exp;
	/// <summary>
	/// Starts at 1, and each recognized kind overwrites it from its data in InitProperty.
	/// </summary>
	public int _sellFlag = 1;
	/// <summary>
	/// _limit_bunshi holds the owned count and _limit_bunbo the cap; InitProperty writes them as
	/// the owned/cap text, and IsSaleLimit compares them.
	/// </summary>
	public int _limit_bunshi;
	public int _limit_bunbo;
	public int _hatchingTime;

	public string _spritename_item;
	public string _labeltext_name;
	public string _labeltext_price;
	public string _labeltext_level;
    /// <summary>
    /// Fallback sprites for kinds or attributes that never set them: card_tops_noattribute and
    /// card_icon_beast.
    /// </summary>
    public string _spritename_card_tops = SPRITE_PREFIX[(int)SpritePrefix.CARDTOPS] 
                        + ATTRIBUTE_NAME[0];
    public string _spritename_card_icon = SPRITE_PREFIX[(int)SpritePrefix.CARDICON]
                        + ATTRIBUTE_NAME[1];
	public string _spritename_needframe = SPRITE_NAME[(int)ShopItem.SpriteName.COINFRAME];
	public string _labeltext_info;
	public string _labeltext_rateOrCapacityTitle;
	public string _labeltext_habitatOrCashTitle;
	public string _labeltext_rateOrCapacityValue;
	public string _labeltext_habitatOrCashValue;
	public string _labeltext_salelimit;

	/// <summary>
	/// The shop page the item sorts into; kinds other than purchase items, eggs and habitats keep
	/// NOATTRIBUTE.
	/// </summary>
	public Shop.PageProperty.Sort _sort   = Shop.PageProperty.Sort.NOATTRIBUTE;
}
