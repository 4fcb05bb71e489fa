/*
 * Decoration placed on the map. Init binds the save record to its master entry and registers the
 * parent object. The shopping, move, sell and cancel handlers keep the DApiReceiverData lists,
 * GameObjectList.decoration and the current era's coins in step with the scene. A static
 * buyAnother flag is shared by every decoration: MBuyAnother sets it before starting a new
 * purchase, and MDoneShopping reads and clears it to log that purchase as BUY_ANOTHER instead of
 * BUY.
 */
using UnityEngine;
using DinosaurLib;

public class CDecoration : ObjectCollider
{
	#region パブリック変数

	public DecorationData cData;
	public MasterDecoration cMaster;

	#endregion パブリック変数
	
	#region プライベート変数

	// 「もっと買う」フラグ
	private static bool buyAnother = false;
	
	#endregion プライベート変数

	#region イベント
	
	public override void Init( ref MapObjectData data )
	{
		this.cData = ( DecorationData )data;
		// masterId is 1-based, so a masterId of 3 reads masterDecorationLists[2].
		this.cMaster = DApiReceiverData.masterDecorationLists[this.cData.masterId - 1];
		GameObjectList.decoration.Add( this.transform.parent.gameObject );

		this.transform.parent.name = this.cMaster.name;
		// The collider footprint is squareSize on X and Z with a thin Y of 0.1, so a squareSize of
		// 2 gives (2, 0.1, 2).
		this.transform.localScale = new Vector3( (float)this.cMaster.squareSize, 0.1f, (float)this.cMaster.squareSize );
	}
	
	public override void MSetStatus( State state )
	{
		switch ( state )
		{
			//決定と選択のいずれか
		case State.STATE_SELECTED:
		case State.STATE_CENTERING:
			{
				this.MSelectObject();
				goStageDirector.SendMessage( "StopStageDirector" );
				break;
			}
		}
	}

    private void OnEnable () {
		this.FlashIfActive();
	}

	// 解放時に「もっと買う」フラグをオフにしておく
	void OnDestroy()
	{
		CDecoration.buyAnother = false;
	}

	public void MSellObject()
	{
		this.MakeSplash( RewardType.TYPE_COIN, this.cMaster.coinsToBuy / 2 );
		// The refund is half of coinsToBuy, credited to the coin slot of the current era; nowEraId
		// is 1-based.
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] += this.cMaster.coinsToBuy / 2;

		DApiReceiverData.decorationDataLists.Remove( this.cData );
		GameObjectList.decoration.Remove( this.transform.parent.gameObject );
		Destroy( this.transform.parent.gameObject );
		this.MappingObject( this.transform, MapData.ObjectType.NONE );
		goSelectedObject = null;
		StageDirectorWithServer.MSelectedObject( "map" );
	}

	// 「もっと買う」フラグを立てて、購入用のオブジェクトを置く
	public void MBuyAnother()
	{
		this.MSleepObject();
		// もっと買うフラグオン
		CDecoration.buyAnother = true;
		// The flag is set before MSetObject, so the purchase started here is later logged as
		// BUY_ANOTHER in MDoneShopping.
		GameObject.Find("StageDirector").GetComponent<StageDirectorWithServer>().MSetObject (this.cMaster, 1, 1);
	}

	// オブジェクトが完成したときの関数
	public override void MDoneShopping()
	{
		// 配置完了
		this.DeleteMovePlane();
		// The placed object becomes the selected object before MSetStatus selects it.
		goSelectedObject = this.gameObject;
		this.MSetStatus(State.STATE_SELECTED);
		DApiReceiverData.decorationDataLists.Add(cData);

		GameObjectList.decoration.Add(this.transform.parent.gameObject);
		// The purchase cost is taken from the current era's coins only once placement is
		// confirmed, so a cancelled purchase costs nothing here.
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= this.cMaster.coinsToBuy;

		DApiReceiverData.playerData.totalExp += this.cMaster.exp;
		MakeSplash(RewardType.TYPE_EXP, this.cMaster.exp);

		GoalsDirector.CheckGoal( GoalsDirector.GOAL_TYPE.NUM_BUY_DECORATION, this.cMaster.id, 1 );
		UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_BUY_DECORATION, this.cMaster.id, 1 );

		// Clearing the flag here means only the first purchase after MBuyAnother counts as
		// BUY_ANOTHER. MCancelShopping and OnDestroy also clear it.
		if( CDecoration.buyAnother ) {
			EffectMeasureManager.AddUsedValueData( EnumEffectMeasureCategory1.DECORATIONS, EnumEffectMeasureCategory2.BUY_ANOTHER, EnumMasterDataParam.ERA_ID_1, this.cMaster.id, this.cMaster.coinsToBuy, 0 );
			CDecoration.buyAnother = false;
		} else {
			EffectMeasureManager.AddUsedValueData( EnumEffectMeasureCategory1.DECORATIONS, EnumEffectMeasureCategory2.BUY, EnumMasterDataParam.ERA_ID_1, this.cMaster.id, this.cMaster.coinsToBuy, 0 );
		}

		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
		// The position is read from the parent transform, because the parent is the object placed
		// on the map.
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;
		cData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		this.DestroyPath();
		this.MappingObject(transform, MapData.ObjectType.DECORATION);
	}

	// 移動終了時の状態を設定する関数
	public override void MDoneMove()
	{
		MSetStatus( State.STATE_SELECTED );
		this.DeleteMovePlane();
		// Saves the new parent position so the record matches where the decoration was dropped.
		cData.posX = transform.parent.localPosition.x;
		cData.posZ = transform.parent.localPosition.z;
		this.DestroyPath();
		this.MappingObject( transform, MapData.ObjectType.DECORATION );
		SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_PLACE, false, 1f);
	}

	// 購入のキャンセル処理。「もっと買う」フラグをクリアする
	public override void MCancelShopping()
	{
		CDecoration.buyAnother = false;
		// The flag is cleared before the base cancel runs, so an abandoned purchase does not mark
		// the next one as BUY_ANOTHER.
		base.MCancelShopping();
	}

	#endregion イベント
}
