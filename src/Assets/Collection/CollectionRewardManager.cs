/*
 * Classifies a dinosaur's collection reward from the master list and player data. The result is no
 * reward, already claimed, or one of four states that combine whether the dinosaur is owned with
 * whether every required dinosaur has reached 10. Dinosaur ids are 1-based and index the master,
 * reward and collection arrays as id - 1. A separate check scans the player's current era for any
 * unclaimed reward.
 */
using UnityEngine;

public class CollectionRewardManager {

    public enum DINOSAUR_STATUS
    {
        NONE = 0,                       // 発生なし
        COMPLETE = 1,                   // 報酬取得済み
        NO_HAVE_CONDITION_NO_ACHIEVE,   // 恐竜未所持 達成条件未達成
        NO_HAVE_CONDITION_ACHIECE,      // 恐竜未所持 達成条件達成
        HAVE_CONDITION_NO_ACHIEVE,      // 恐竜所持 達成条件未達成
        HAVE_CONDITION_ACHIEVE,         // 恐竜所持 達成条件達成

    }

    public static DINOSAUR_STATUS GetDinosaurRewardCondition(int dinosaurId)
    {
        // The order of checks matters: a dinosaur with no reward list is NONE even if its claim
        // flag is set, and a claimed reward is COMPLETE whatever ownership and conditions say.
        DinosaurLib.MasterDinosaur md = DinosaurLib.DApiReceiverData.dinosaurMasters[dinosaurId - 1];

        // 報酬あるかどうか
        if (CheckExistReward(md) == false)
            return DINOSAUR_STATUS.NONE;

        //報酬取得済かどうか
        if (CheckGetReward(md))
            return DINOSAUR_STATUS.COMPLETE;

        //恐竜持ってるかどうか
        if (CheckHaveDinosaur(md))
        {
            //報酬条件見たすかどうか
            if (CheckRewardCondition(md))
                return DINOSAUR_STATUS.HAVE_CONDITION_ACHIEVE;
            else
                return DINOSAUR_STATUS.HAVE_CONDITION_NO_ACHIEVE;
        }
        else
        {
            //報酬条件見たすかどうか
            if (CheckRewardCondition(md))
                return DINOSAUR_STATUS.NO_HAVE_CONDITION_ACHIECE;
            else
                return DINOSAUR_STATUS.NO_HAVE_CONDITION_NO_ACHIEVE;
        }
    }

    /// <summary>
    /// 現在の時代に未取得の図鑑報酬があるか
    /// </summary>
    public static bool CheckNowEraRewardDinosaur()
    {
        DinosaurLib.MasterDinosaur[] md = DinosaurLib.DApiReceiverData.dinosaurMasters;

        // Here collectionReward is indexed by array position i, which matches the id - 1 indexing
        // in CheckGetReward only while masters are stored in id order.
        for (int i = 0; i < md.Length; i++)
            if (DinosaurLib.DApiReceiverData.playerData.nowEraId == md[i].eraId
                && DinosaurLib.DApiReceiverData.playerData.collectionReward[i] == 0 && CheckExistReward(md[i]))
                return true;

        return false;
    }

    static bool CheckExistReward(DinosaurLib.MasterDinosaur md)
    {
        if (md.collectId == null)
            return false;

        if (md.collectId.Length == 0)
            return false;

        return true;
    }

    static bool CheckGetReward(DinosaurLib.MasterDinosaur md)
    {
        if (DinosaurLib.DApiReceiverData.playerData.collectionReward[md.id - 1] == 1) {
            return true;
        }
        else {
            return false;
        }
    }

    static bool CheckHaveDinosaur(DinosaurLib.MasterDinosaur md)
    {

        if (DinosaurLib.DApiReceiverData.playerData.dinosaurCollections[md.id - 1] == 0)
            return false;
        else
            return true;

    }

    static bool CheckRewardCondition(DinosaurLib.MasterDinosaur md)
    {
        // Every listed id must have a collection value of at least 10; with collectId {3, 7},
        // values 10 and 9 at indexes 2 and 6 give false. An empty list would give true, which is
        // why GetDinosaurRewardCondition calls CheckExistReward first.
        foreach (int id in md.collectId)
        {

            if (DinosaurLib.DApiReceiverData.playerData.dinosaurCollections[id - 1] < 10)
                return false;

        }

        return true;
    }

}
