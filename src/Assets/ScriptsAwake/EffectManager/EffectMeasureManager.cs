/*
 * Records player actions into the static lists and running totals held by EffectMeasureData. Each
 * call builds one record stamped with DinoDateTime.GetDinosaurPstTime() and appends it. Methods
 * that take an era fall back to the player's current era when passed 0, and era ids are used as
 * 1-based indexes. Nothing here reads the records back or clears them.
 */
using UnityEngine;
using DinosaurLib;

public class EffectMeasureManager {

    public enum DINOSAUR_ACTION
    {
        APPEAR,
        BUY,
        SELL,
    }

    /// <summary>
    /// Adds addValue to a total chosen by valueKind: ERA_ID_1 goes to the per-era coins array,
    /// ERA_ID_2 to the single jewels total, and ERA_ID_3 to the per-era foods array; any other kind
    /// is ignored. After the fallback eraId must be 1 or more, since slot eraId - 1 is written,
    /// e.g. era 3 updates coins[2].
    /// </summary>
    public static void AddTotalValueData(EnumMasterDataParam valueKind, long addValue, int eraId = 0)
    {
        // 0 means the current era, so a caller cannot target an era numbered 0.
        if (eraId == 0)
        {
            eraId = DApiReceiverData.playerData.nowEraId;
        }

        switch (valueKind)
        {
            case EnumMasterDataParam.ERA_ID_1:
                EffectMeasureData.memberShipStMeasureInTotal.coins[eraId - 1] += addValue;
                break;
            case EnumMasterDataParam.ERA_ID_2:
                EffectMeasureData.memberShipStMeasureInTotal.jewels += addValue;
                break;
            case EnumMasterDataParam.ERA_ID_3:
                EffectMeasureData.memberShipStMeasureInTotal.foods[eraId - 1] += addValue;
                break;
        }
    }
    /// <summary>
    /// Logs one purchase record of buyValue for the item master id, in the given era or the current
    /// one.
    /// </summary>
    public static void AddBillingData(int masterId, int buyValue, int eraId = 0)
    {
        if (eraId == 0)
        {
            eraId = DApiReceiverData.playerData.nowEraId;
        }
        EffectMeasureBilling data = new EffectMeasureBilling();
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        data.eraId = eraId;
        data.itemMstId = masterId;
        data.values = buyValue;

        EffectMeasureData.effectMeasureBillings.Add(data);

    }
    /// <summary>
    /// Logs one spend record; the enum arguments are stored as their int values, so the record
    /// itself carries no enum types.
    /// </summary>
    public static void AddUsedValueData(EnumEffectMeasureCategory1 category1, EnumEffectMeasureCategory2 category2, EnumMasterDataParam valueKind, int masterId, int iValue, int eraId = 0)
    {
        if (eraId == 0)
        {
            eraId = DApiReceiverData.playerData.nowEraId;
        }
        EffectMeasureCoinJewel data = new EffectMeasureCoinJewel();
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        data.buyMstId = masterId;
        data.category1 = (int)category1;
        data.category2 = (int)category2;
        data.currency = (int)valueKind;
        data.eraId = eraId;
        data.expenditure = iValue;
        EffectMeasureData.effectMeasureCoinJewels.Add(data);
    }
    /// <summary>
    /// The default -1 means no level was given, and the call then records nothing.
    /// </summary>
    public static void AddDinosaurData(int characterId, int dinosaurLv = -1)
    {
        if (dinosaurLv == -1)
        {
            return;
        }

        EffectMeasureDinosaurSell data = new EffectMeasureDinosaurSell();
        data.masterId = characterId;
        data.level = dinosaurLv;
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        EffectMeasureData.effectMeasureDinosaurSells.Add(data);

        // Writes every stored sale record to the debug log, not only the new one, so the output
        // grows as the list grows.
        foreach (EffectMeasureDinosaurSell d in EffectMeasureData.effectMeasureDinosaurSells)
        {
            DebugPlayMode.Log(string.Format("MasterId = {0},level = {1}, Time = {2}", d.masterId, d.level, d.actDateTime));
        }
    }
    public static void AddBreedData(int baseAId, int baseBId, int resultId)
    {
        EffectMeasureLab data = new EffectMeasureLab();
        data.baseADinosaurMasId = baseAId;
        data.baseBDinosaurMasId = baseBId;
        data.resultDinosaurMasId = resultId;
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        EffectMeasureData.effectMeasureLabs.Add(data);
    }
    /// <summary>
    /// For each of the good, great and awesome ids, stores 1 if the player's collection entry for
    /// that id is non-zero at call time and 0 otherwise. Ids are 1-based; an id of 0 would index -1
    /// and be out of range.
    /// </summary>
    public static void AddExploreData(EnumEffectMeasureExplore slotAgainType, int baseId, int goodId, int greatId, int awesomeId, int reslutId)
    {
        EffectMeasureExplore data = new EffectMeasureExplore();

        data.baseDinosaurMasId = baseId;
        data.haveResultGoodDinosaur = DApiReceiverData.playerData.dinosaurCollections[goodId - 1] != 0 ? 1 : 0;
        data.haveResultGreatDinosaur = DApiReceiverData.playerData.dinosaurCollections[greatId - 1] != 0 ? 1 : 0;
        data.haveResultAwesomeDinosaur = DApiReceiverData.playerData.dinosaurCollections[awesomeId - 1] != 0 ? 1 : 0;
        data.kind = (int)slotAgainType;
        data.resultGoodDinosaurMasId = goodId;
        data.resultGreatDinosaurMasId = greatId;
        data.resultAwesomeDinosaurMasId = awesomeId;
        data.resultDinosaurMasId = reslutId;
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        EffectMeasureData.effectMeasureExplores.Add(data);
    }
    public static void AddGoalData(int clearId, int limited)
    {
        EffectMeasureGoal data = new EffectMeasureGoal();
        data.id = clearId;
        data.limited = limited;
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        EffectMeasureData.effctMeasureGoals.Add(data);
    }
    /// <summary>
    /// The status enum is stored as its int value.
    /// </summary>
    public static void AddEggData(int dinosaurId, EnumDataStatus kind)
    {
        EffectMeasureEgg data = new EffectMeasureEgg();
        data.masterId = dinosaurId;
        data.kind = (int)kind;
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        EffectMeasureData.effectMeasureEggs.Add(data);
    }
    public static void AddSummonDinosaurData(int dinosaurId)
    {
        EffectMeasureSummonDinosaur data = new EffectMeasureSummonDinosaur();
        data.masterId = dinosaurId;
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        EffectMeasureData.effectMeasureSummonDinosaures.Add(data);
    }
    public static void AddFacebookInviteData(int count, int dinosaurId)
    {
        EffectMeasureFacebookInvite data = new EffectMeasureFacebookInvite();
        data.masterId = dinosaurId;
        data.count = count;
        data.actDateTime = DinoDateTime.GetDinosaurPstTime();
        EffectMeasureData.effectMeasureFacebookInvites.Add(data);
    }
}
