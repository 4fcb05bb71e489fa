/*
 * Tracks the hatching of one nest egg. It creates a new NestItem or wraps an existing one, and
 * looks up its master row by 1-based id minus one. While the item is Doing, FixedUpdate polls the
 * remaining time every physics step, calls FinishHatch once it reaches zero, and reports status to
 * EggGoalManager.
 */
using UnityEngine;
using DinosaurLib;

public class Egg : MonoBehaviour {
	public const string NORMAL_EGG_IMAGE_NAME_FORMAT = "egg{0:d3}";

	public DinosaurLib.NestItem cData;
	public DinosaurLib.MasterDinosaur cMaster;
	
	protected virtual void FixedUpdate() {
		// Only eggs still hatching are polled. Once FinishHatch sets Done, polling stops.
		if( cData.hatching == (int)DinosaurLib.EnumDinosaurHatching.Doing ) {
			if( MGetRemainingTime() <= 0 ) {
				FinishHatch();
			}
			EggGoalManager.SetEggFinishStatus( this );
		}
	}

	public void Init( uint masterID, Nest nest, uint index ) {
		//地面に生成するのではなく、巣に生成するように
		DinosaurLib.NestItem nestItem = new DinosaurLib.NestItem();
		nestItem.hatchingBeginDateTime = DinoDateTime.GetDinosaurPstTime();
		cMaster = DinosaurLib.DApiReceiverData.dinosaurMasters[ masterID - 1 ];
		// チュートリアルなら、ローカル内で操作
		if( TutorialController.InTutorialNow() ){
			nestItem.hatching = (int)DinosaurLib.EnumDinosaurHatching.Done;
			EggGoalManager.SetFinishHatch( cMaster.id );
		} else {
			nestItem.hatching = (int)DinosaurLib.EnumDinosaurHatching.Doing;
		}

		nestItem.dinosaurMasId = (int)masterID;
		nestItem.index = (int)index;
		// New eggs always go into the first nest list.
		DinosaurLib.DApiReceiverData.nestDataLists[ 0 ].dinosaurDatas.Add( nestItem );

		cData = nestItem;

		if( TutorialController.InTutorialNow() == false ){
			NotificationSetting.SetLocalNotification( NotificationSetting.NOTIFICATION_TYPE.EGG, cMaster.hatchingTime, cData.hatchingBeginDateTime );
		}
	}
	
	public void Init( NestItem item ) {
		cData = item;

		// This runs before the master lookup because it may rewrite dinosaurMasId; for example, a
		// neo item with id 4 becomes 101, so cMaster reads index 100.
		NeoEggTransformNoraml( cData );

		cMaster = DinosaurLib.DApiReceiverData.dinosaurMasters[ item.dinosaurMasId - 1 ];
	}
	
	public int MGetRemainingTime() {
		// Gives hatchingTime minus elapsed seconds. With hatchingTime 600, begun 250 seconds ago,
		// the result is 350; it goes negative once overdue.
		return (int)(cMaster.hatchingTime - (DinoDateTime.GetDinosaurPstTime() - cData.hatchingBeginDateTime ).TotalSeconds);	
	}
	
	//ドラゴンの卵の孵化が終了した時呼ばれる
	public void FinishHatch() {
		cData.hatching = (int)DinosaurLib.EnumDinosaurHatching.Done;
		// The notification is keyed by the same begin time passed when it was scheduled in Init.
		NotificationSetting.CancelLocalNotification(cData.hatchingBeginDateTime);
		EggGoalManager.SetFinishHatch( cMaster.id );
	}

	// 科学版のファー、フェザー、サウルスが完成していたら
	// 通常のエッグデータに変更しておく
	private static void NeoEggTransformNoraml( DinosaurLib.NestItem dino )
	{
		DinosaurLib.MasterDinosaur master = DinosaurLib.DApiReceiverData.dinosaurMasters[ dino.dinosaurMasId - 1 ];
		// ネオ科学に拠る特別なエッグ対応
		if( DinosaurLib.DApiReceiverData.dinosaurMasters.Length != 100 &&
		   master.eraId == 1 && dino.neo == (uint)DinosaurLib.EnumNeoState.NEO_ON ) {
			switch( master.id ) {
			case 4:
				dino.dinosaurMasId = 101;
				dino.neo = (int)DinosaurLib.EnumNeoState.NEO_OFF;
				break;
			case 12:
				dino.dinosaurMasId = 102;
				dino.neo = (int)DinosaurLib.EnumNeoState.NEO_OFF;
				break;
			case 17:
				dino.dinosaurMasId = 103;
				dino.neo = (int)DinosaurLib.EnumNeoState.NEO_OFF;
				break;
			}
		}
	}

}
