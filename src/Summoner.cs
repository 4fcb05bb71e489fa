/*
 * Runs one placed summoner object. Init restores it from saved data and the master list,
 * MDoneShopping buys and places a new one, MDoneMove records a move, and FinishBuilding completes
 * construction. Buying takes coins from the current era. It then either starts construction
 * (status 1) with construction graphics or, when the build time is zero, finishes at once.
 * FinishBuilding adds the master's exp, sets status 2 and replaces the graphics with the master
 * prefab.
 */
using UnityEngine;

using DinosaurLib;
using UnityEngine.SocialPlatforms;

public class Summoner : ObjectCollider {

	public SummonerObjectData cData = null;

	public MasterSummonerObject cMaster = null;

	public override void Init(ref MapObjectData data) {
		this.cData = (SummonerObjectData)data;
		// The master list is indexed by masterId - 1.
		this.cMaster= DApiReceiverData.masterSummonerObjectLists[cData.masterId - 1];
		
		transform.parent.name = this.cMaster.name;
		GameObjectList.summoner.Add(this.transform.parent.gameObject);
        
        this.transform.localScale = new Vector3(this.cMaster.squareSize, 0.1f, this.cMaster.squareSize);	// Scale 設定
	}
	
	public override void MSetStatus(State state) {
		switch(state) {
			case State.STATE_SELECTED:
				MSelectObject();
				goStageDirector.SendMessage("StopStageDirector");
				break;
		}
	}
	
	public override void MDoneShopping() {
		DeleteMovePlane();
		MSelectObject();

        // The object is registered in the saved list and the object list before its position is
        // written; later field changes still reach the registered data object.
        DApiReceiverData.summonerObjectDataLists.Add(cData);
        GameObjectList.summoner.Add(this.gameObject.transform.parent.gameObject);

        cData.posX = transform.parent.localPosition.x;
        cData.posZ = transform.parent.localPosition.z;

        cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();

        DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= cMaster.coinsToBuy;

        if (cMaster.buildTime != 0) {
            cData.status = 1;
            // オブジェクト作る処理（設置前から作成されたオブジェクトを削除する）
            Destroy(traGraphicsRoot.Find("graphics").gameObject);
            // ここで建造中の画像を作成する
            BuildingGraphics(cMaster.squareSize);
        } else {
            FinishBuilding();
        }

		EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.SUMMONER_BUILD, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_1, cMaster.id, cMaster.coinsToBuy, 0);

		DestroyPath();
		MappingObject(transform, MapData.ObjectType.SUMMONER);

		// 配置音
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}
	
	public override void MDoneMove() {
		MSelectObject();
		DeleteMovePlane();
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;

		DestroyPath();
		MappingObject(transform, MapData.ObjectType.SUMMONER);

		// 配置音
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}

    public void FinishBuilding()
    {
        DApiReceiverData.playerData.totalExp += cMaster.exp;
	    MakeSplash(RewardType.TYPE_EXP, cMaster.exp);
	    cData.status = 2;

	    // オブジェクト作る処理（いったん建造中のオブジェクトを削除する）
	    Destroy(traGraphicsRoot.Find("graphics").gameObject);
	    // ここでオブジェクトを生成する。
	    GameObject graphics = Instantiate(Resources.Load(cMaster.prefabPath)) as GameObject;

        graphics.name = "graphics";
        graphics.transform.parent = traGraphicsRoot;
        graphics.transform.localPosition = new Vector3(0f, 0f, 0f);
        graphics.transform.localScale = new Vector3(1f, 1f, 1f);
        
        // Reports one more build of this summoner type to goals and achievements.
        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_BUILD_SUMMONER, cMaster.id, 1);
        UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.NUM_BUILD_SUMMONER, cMaster.id, 1);
    }
}
