/*
 * Tracks a per-dinosaur hatch-goal state in playerData.hatchGoal, indexed by dinosaur master id
 * minus one, and turns it into MasterGoal entries. Placing an egg sets NEW, viewing sets CHECKED,
 * speeding up sets COMPLETED, and finishing, timing out or receiving the reward set FINISH or GET.
 * GetHatchGoalList combines timed goals from eggs in the first nest with COMPLETED goals of the
 * current era, one entry per dinosaur. Dinosaurs with all four rewards zero are set straight to
 * FINISH, and so are dinosaurs from another era when placed, so they never show a goal.
 */
using UnityEngine;
using System.Collections.Generic;
using DinosaurLib;

public class EggGoalManager {

    /// <summary>
    /// The numeric order matters: CheckFinishGoal treats FINISH and anything after it as closed,
    /// and SetSpeedUpHatch and SetEggFinishStatus only act on states below COMPLETED, so reordering
    /// members changes behaviour.
    /// </summary>
    public enum GOAL_STATUS
    {
        STAND,
        NEW,
        CHECKED,
        COMPLETED,
        FINISH,
        GET,
    }

    /// <summary>
    /// Returns null when the goal is already FINISH or GET, or when the dinosaur gives no reward.
    /// Side effects: a STAND goal becomes NEW, and a no-reward dinosaur is then overwritten to
    /// FINISH.
    /// </summary>
    private static MasterGoal MakeMasterGoal(NestItem eggData)
    {
        if (CheckFinishGoal(eggData.dinosaurMasId))
        {
            return null;
        }
        if (DApiReceiverData.playerData.hatchGoal[eggData.dinosaurMasId-1] == (int)GOAL_STATUS.STAND)
        {
            DApiReceiverData.playerData.hatchGoal[eggData.dinosaurMasId - 1] = (int)GOAL_STATUS.NEW;
        }
        MasterDinosaur dinosaur = DApiReceiverData.dinosaurMasters[eggData.dinosaurMasId - 1];
        if (dinosaur.rewardCoin == 0 && dinosaur.rewardExp == 0 && dinosaur.rewardFood == 0 && dinosaur.rewardJewel == 0)
        {
            DApiReceiverData.playerData.hatchGoal[eggData.dinosaurMasId - 1] = (int)GOAL_STATUS.FINISH;
            return null;
        }
        // limitGoalTime is the remaining seconds of the reward window: hatchingTime scaled by
        // rewardTimeRate percent, minus the time since hatching began. For example, a 600 s hatch
        // at rate 50 with 100 s elapsed gives 300 - 100 = 200. It goes negative once the window
        // has passed.
        return new MasterGoal()
        {
            acqJewel = dinosaur.rewardJewel,
            acqCoin = dinosaur.rewardCoin,
            acqExp = dinosaur.rewardExp,
            acqFood = dinosaur.rewardFood,
            attribute = dinosaur.id,
            completeCaption = string.Format(Localization.instance.Get("EggGoalCompleteCaption"), dinosaur.name),
            eraId = dinosaur.eraId,
            feature = 1,
            icon = 6,
            limitGoal = 1,
            limitGoalTime = (int)(dinosaur.hatchingTime * dinosaur.rewardTimeRate / 100 - (DinoDateTime.GetDinosaurPstTime() - eggData.hatchingBeginDateTime).TotalSeconds),
            subject = string.Format(Localization.instance.Get("EggGoalSubject"), dinosaur.name),
            title = Localization.instance.Get("EggGoalTitle")
        };
    }

    /// <summary>
    /// Builds goals for each current-era dinosaur whose goal is COMPLETED, with limitGoalTime fixed
    /// at 1 instead of a countdown; completed no-reward dinosaurs are set to FINISH and skipped.
    /// dinosaurMasters must have at least as many entries as hatchGoal, since both are indexed by
    /// i.
    /// </summary>
    private static List<MasterGoal> MakeFinishGoal()
    {
        List<MasterGoal> masterGoals = new List<MasterGoal>();
        for (int i = 0; i < DApiReceiverData.playerData.hatchGoal.Length; i++)
        {
            if (DApiReceiverData.playerData.hatchGoal[i] == (int)GOAL_STATUS.COMPLETED)
            {
                MasterDinosaur dinosaur = DApiReceiverData.dinosaurMasters[i];
                if (dinosaur.eraId != DApiReceiverData.playerData.nowEraId)
                {
                    continue;
                }
                if (dinosaur.rewardCoin == 0 && dinosaur.rewardExp == 0 && dinosaur.rewardFood == 0 && dinosaur.rewardJewel == 0)
                {
                    DApiReceiverData.playerData.hatchGoal[i] = (int)GOAL_STATUS.FINISH;
                    continue;
                }
                MasterGoal masterGoal = new MasterGoal();
                masterGoal.acqJewel = dinosaur.rewardJewel;
                masterGoal.acqCoin = dinosaur.rewardCoin;
                masterGoal.acqExp = dinosaur.rewardExp;
                masterGoal.acqFood = dinosaur.rewardFood;
                masterGoal.attribute = dinosaur.id;
                masterGoal.completeCaption = string.Format(Localization.instance.Get("EggGoalCompleteCaption"), dinosaur.name);
                masterGoal.eraId = dinosaur.eraId;
                masterGoal.feature = 1;
                masterGoal.icon = 6;
                masterGoal.limitGoal = 1;
                masterGoal.limitGoalTime = 1;
                masterGoal.subject = string.Format(Localization.instance.Get("EggGoalSubject"), dinosaur.name);
                masterGoal.title = Localization.instance.Get("EggGoalTitle");

                masterGoals.Add(masterGoal);
            }
        }
        return masterGoals;
    }

    /// <summary>
    /// True for FINISH or GET, because GET follows FINISH in the enum.
    /// </summary>
    private static bool CheckFinishGoal(int id)
    {
        return DApiReceiverData.playerData.hatchGoal[id - 1] >= (int)GOAL_STATUS.FINISH;
    }

    /// <summary>
    /// Only the first nest list is scanned; null egg slots are skipped.
    /// </summary>
    public static List<MasterGoal> GetHatchGoalList()
    {
        NestData data = DApiReceiverData.nestDataLists[0];
        List<MasterGoal> masterGoals = new List<MasterGoal>();
        foreach (NestItem eggData in data.dinosaurDatas)
        {
            if (eggData == null)
            {
                continue;
            }
            else
            {
                MasterGoal masterGoal = MakeMasterGoal(eggData);
                if (masterGoal != null)
                {
                    // isAdd here means this dinosaur already has a goal. Two eggs of the same
                    // dinosaur merge into one goal that keeps the smaller remaining time, e.g. 200
                    // and 50 leave 50.
                    bool isAdd = false;
                    foreach (MasterGoal oldGoals in masterGoals)
                    {
                        if (oldGoals.attribute == masterGoal.attribute)
                        {
                            isAdd = true;
                            if (oldGoals.limitGoalTime > masterGoal.limitGoalTime)
                            {
                                oldGoals.limitGoalTime = masterGoal.limitGoalTime;
                            }
                        }
                    }
                    if (!isAdd)
                    {
                        masterGoals.Add(masterGoal);
                    }
                }
            }
        }
        // A completed goal is appended only if no nest egg already produced one for that dinosaur,
        // so the timed entry wins over the fixed one.
        List<MasterGoal> FinishGoals = MakeFinishGoal();
        foreach (MasterGoal masterGoal in FinishGoals)
        {
            bool isAdd = false;
            foreach (MasterGoal oldGoals in masterGoals)
            {
                if (masterGoal.attribute == oldGoals.attribute)
                {
                    isAdd = true;
                    break;
                }
            }
            if (!isAdd)
            {
                masterGoals.Add(masterGoal);
            }
        }
        return masterGoals;
    }

    /// <summary>
    /// Acts only on a STAND goal. Dinosaurs from another era, or with no reward, go straight to
    /// FINISH; otherwise the goal becomes NEW and the main GUI rechecks its goals marker.
    /// </summary>
    public static void SetPlaceNestEgg(int dinosaurId)
    {
        if (DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] == (int)GOAL_STATUS.STAND)
        {
            MasterDinosaur dinosaur = DApiReceiverData.dinosaurMasters[dinosaurId-1];
            if (dinosaur.eraId != DApiReceiverData.playerData.nowEraId)
            {
                DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] = (int)GOAL_STATUS.FINISH;
            }
            else if (dinosaur.rewardCoin == 0 && dinosaur.rewardExp == 0 && dinosaur.rewardFood == 0 && dinosaur.rewardJewel == 0)
            {
                DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] = (int)GOAL_STATUS.FINISH;
            }
            else
            {
                DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] = (int)GOAL_STATUS.NEW;
                MainGUI.GetMainGUI().CheckGoalsExclamation();
            }
        }
    }

    /// <summary>
    /// Writes CHECKED whatever the current state is.
    /// </summary>
    public static void SetViewGoal(int dinosaurId)
    {
        DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] = (int)GOAL_STATUS.CHECKED;
    }

    /// <summary>
    /// Raises STAND, NEW or CHECKED to COMPLETED; states at or above COMPLETED are left alone.
    /// </summary>
    public static void SetSpeedUpHatch(int dinosaurId)
    {
        if (DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] < (int)GOAL_STATUS.COMPLETED)
        {
            DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] = (int)GOAL_STATUS.COMPLETED;
        }
    }

    /// <summary>
    /// Every state except COMPLETED, GET included, becomes FINISH, so a completed goal keeps its
    /// pending reward.
    /// </summary>
    public static void SetFinishHatch(int dinosaurId)
    {
        if (DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] != (int)GOAL_STATUS.COMPLETED)
        {
            DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] = (int)GOAL_STATUS.FINISH;
        }
    }

    public static void SetReceiveReward(int dinosaurId)
    {
        DApiReceiverData.playerData.hatchGoal[dinosaurId - 1] = (int)GOAL_STATUS.GET;
    }

    /// <summary>
    /// Counts current-era dinosaurs whose goal is COMPLETED, the state that SetReceiveReward later
    /// turns into GET.
    /// </summary>
    public static int ObtainedRewardNumber()
    {
        int num = 0;
        for (int i = 0; i < DApiReceiverData.playerData.hatchGoal.Length; i++)
        {
            if (DApiReceiverData.dinosaurMasters[i].eraId == DApiReceiverData.playerData.nowEraId)
            {
                num += DApiReceiverData.playerData.hatchGoal[i] == (int)GOAL_STATUS.COMPLETED ? 1 : 0;
            }
        }
        return num;
    }

    /// <summary>
    /// Returns true as soon as any current-era goal is NEW.
    /// </summary>
    public static bool CheckNewGool()
    {
        for (int i = 0; i < DApiReceiverData.playerData.hatchGoal.Length; i++)
        {
            if (DApiReceiverData.dinosaurMasters[i].eraId == DApiReceiverData.playerData.nowEraId)
            {
                if (DApiReceiverData.playerData.hatchGoal[i] == (int)GOAL_STATUS.NEW)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Closes a goal that is still below COMPLETED once the elapsed hatching time exceeds
    /// hatchingTime * rewardTimeRate / 100; an elapsed time exactly equal to the window does not
    /// close it.
    /// </summary>
    public static void SetEggFinishStatus(Egg egg)
    {
        if (DApiReceiverData.playerData.hatchGoal[egg.cMaster.id - 1] < (int)GOAL_STATUS.COMPLETED)
        {
            if ((DinoDateTime.GetDinosaurPstTime() - egg.cData.hatchingBeginDateTime).TotalSeconds > egg.cMaster.hatchingTime * egg.cMaster.rewardTimeRate / 100)
            {
                DApiReceiverData.playerData.hatchGoal[egg.cMaster.id - 1] = (int)GOAL_STATUS.FINISH;
            }
        }
    }
}
