/*
 * Builds and drives one row of the goal list: Initalize takes a master goal, the player's progress
 * record and an egg-goal flag, then prunes the row's buttons, icons and labels by goal type and
 * the progress record's finish value. It also fills in the reward slots and registers announce
 * rows for refresh. While the row lives, Update ticks the remaining-time label and removes the row
 * once time runs out. Button presses arrive by name through ButtonMessageReceiver and lead to
 * claiming a reward, skipping, or jumping to the shop, slot page, collection page, lab or an
 * obstacle. Every path that removes the row or closes the list goes through dialogRoot, so that
 * field must be set before any of this runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゴールリスト
/// </summary>
public class GoalListMaker : MonoBehaviour
{
#region Enum
#endregion

#region Public
#endregion
#region Constant
	/// <summary>
	/// Label width handed to DinosaurDetailDialog.SetTextSize for reward values when a hint or skip
	/// button shares the row.
	/// </summary>
	private const int REWARD_LABEL_WIDTH = 58;
#endregion
#region Serialize
	[SerializeField] private UILabel _title;
	[SerializeField] private UILabel _subject;
	[SerializeField] private UILabel skipJewel;
	[SerializeField] private UISprite _goalIcon;

	public UISprite rewardBg;
	public UISprite eggRewardImage;
	[SerializeField] private UILabel[] _rewardValue;
	[SerializeField] private UISprite[] _rewardIcon;
	[SerializeField] private Transform[] _rewardRoot;

	public GameObject climbButton;
	public GameObject newIcon;
	public GoalDialog dialogRoot;
	public GameObject hintButton;
	public GameObject eggButton;
	public GameObject skipButton;

	public UILabel termTime;
	public UILabel rewardHint;
#endregion

#region Private
	/// <summary>
	/// Master goal for this row; stays null until Initalize runs, and Update, OnDestroy and the
	/// announce checks all treat null as "not set up yet".
	/// </summary>
	private DinosaurLib.MasterGoal cMaster;
	/// <summary>
	/// Player progress for this goal; this row writes to its finish, show, count and viewTime
	/// fields directly.
	/// </summary>
	private DinosaurLib.PlayerGoalInfo cData;
	/// <summary>
	/// True for egg speed-up goals, whose timer counts down from cData.viewTime instead of coming
	/// from GoalsDirector, and whose rewards go through EggGoalManager.
	/// </summary>
	private bool eggGoal;
#endregion
#region Static

	private static Dictionary<string, int> biu;
#endregion

	/// <summary>
	/// Runs only for rows that kept a termTime label, because Initalize sets termTime to null
	/// whenever no timer is shown. Each expired branch destroys the row first and then asks
	/// dialogRoot to reposition. Unity defers Destroy to the end of the frame, so the row still
	/// exists during that call.
	/// </summary>
	private void Update()
	{
		if( cMaster != null && termTime ){
			if( eggGoal ){
				// Egg goals have limitGoalTime seconds from viewTime. For example, with
				// limitGoalTime 3600 and 3500 seconds elapsed, 100 seconds remain and the label
				// keeps updating.
				if( ((cMaster.limitGoalTime - (DinoDateTime.GetDinosaurPstTime() - cData.viewTime).TotalSeconds)) > 0.0d ){
					SetLimitedGoalText();
				}
				else{
					Destroy( gameObject );
					dialogRoot.RepositionList( null, false );
				}
			}
			else{
				if( GoalsDirector.CheckLimitedGoal( cMaster ) ){
					if( GoalsDirector.GetGoalRemainingTime( cMaster ).TotalSeconds > 0.0d ){
						SetLimitedGoalText();
					}
					else{
						Destroy( gameObject );
						dialogRoot.RepositionList( cMaster, false );
					}
				}
				else{
					if( GoalsDirector.GetEventGoalRemainingTime( cMaster ).TotalSeconds > 0.0d ){
						SetLimitedGoalText();
					}
					else{
						Destroy( gameObject );
						dialogRoot.RepositionList( cMaster, false );
					}
				}
			}
		}
	}

	/// <summary>
	/// Undoes the annouceRefresh subscription made in SetAnnounce, under the same announce-type
	/// test.
	/// </summary>
	void OnDestroy()
	{
		if( CheckAnnounceGoal() ){
			GoalDialog.annouceRefresh -= RefreashAnnounce;
		}
	}

	// ゴールのセット
	public void Initalize( DinosaurLib.MasterGoal mg, DinosaurLib.PlayerGoalInfo pg, bool eggSpeedUpGoal )
	{
		// The goal's icon number is appended to this prefix; icon 12 gives "icon_goals_image12".
		string iconName = "icon_goals_image";

		cMaster = mg;
		cData = pg;
		eggGoal = eggSpeedUpGoal;

		_title.text = mg.title;
		_subject.text = mg.subject;

		// Shows progress as "done/total", for example "3/5", only for types that count an achieved
		// number and have a total above 1.
		if( GoalsDirector.CountIsAchievedNumber( cMaster.type ) && cMaster.count > 1 ){
			skipJewel.text = string.Format( "{0}/{1}", cData.count, cMaster.count );
		}
		else{
			Destroy( skipJewel.gameObject );
		}

		if( cMaster.type != DinosaurLib.EnumGoalType.ANNOUNCE ){
			Destroy( eggButton );
		}
		else{
			if( cMaster.acqEgg == 0 ){
				Destroy( eggButton );
			}
		}

		// Sticker and item goals never show progress, and an untouched record is moved straight to
		// finish 2.
		if( cMaster.type == DinosaurLib.EnumGoalType.STICKER || cMaster.type == DinosaurLib.EnumGoalType.ITEM ){
			Destroy( skipJewel.gameObject );
			if( cData.finish == 0 ){
				cData.finish = 2;
			}
		}

		// Egg goals keep the claim button only at finish 3. Other goals keep it but hide it while
		// finish is 0.
		if( eggGoal ){
			if( cData.finish != 3 ){
				Destroy( climbButton );
			}
		}
		else{
			if( cData.finish == 0 ){
				climbButton.SetActive( false );
			}
		}

		if( !eggSpeedUpGoal ){
			// The hint button goes when the goal is no longer at finish 0, when its type has no
			// hint target, or during the tutorial.
			if( cData.finish != 0 || !CheckHintButton() || TutorialController.InTutorialNow() ){
				Destroy( hintButton );
				// Set to null because Destroy is deferred, so the check further down would
				// otherwise still see the button as present.
				hintButton = null;
			}
			// A show value of 0 means the row is new: the new icon stays and the record is marked
			// as shown.
			if( cData.show == 0 ){
				cData.show = 1;
			}
			else{
				Destroy( newIcon );
			}
		}
		else{
			Destroy( hintButton );
			hintButton = null;

			if( cData.finish == 1 ){
				EggGoalManager.SetViewGoal( cMaster.attribute );
			}
			else{
				Destroy( newIcon );
			}
		}

		// The skip button is dropped when skipping costs nothing or the goal already sits at
		// finish 2. If it stays, any remaining hint button is removed, so at most one of the two
		// is shown.
		if( mg.skipJewel == 0 || cData.finish == 2 ){
			Destroy( skipButton );
		}
		else if( hintButton != null ){
			Destroy( hintButton );
		}

		if( eggSpeedUpGoal ){
			rewardBg.spriteName = "bg_goals_rewardlimited";
			if(cData.finish != 3){
				// Egg goals start their countdown from the moment the row is first initialised
				// while not at finish 3.
				cData.viewTime = DinoDateTime.GetDinosaurPstTime();
				SetLimitedGoalText();
			}
			else{
				Destroy( termTime );
				termTime = null;
			}
		}
		else{
			// Normal goals show a timer only while unfinished and only if GoalsDirector marks them
			// as limited or event-limited. Otherwise the label is removed and nulled, which stops
			// Update.
			if( GoalsDirector.CheckLimitedGoal( cMaster ) ){
				if( cData.finish == 0 ){
					SetLimitedGoalText();
				}
				else{
					Destroy( termTime );
					termTime = null;
				}
			}
			else if( GoalsDirector.CheckEventLimitedGoal( cMaster ) ){
				if( cData.finish == 0 ){
					SetLimitedGoalText();
				}
				else{
					Destroy( termTime );
					termTime = null;
				}
			}
			else{
				Destroy( termTime );
				termTime = null;
			}
		}

		_goalIcon.spriteName = iconName + mg.icon.ToString();
		_goalIcon.MakePixelPerfect();

		// 報酬
		SetReward( mg );

		// アナウンス
		SetAnnounce();
	}

	/// <summary>
	/// 報酬情報のセット
	/// </summary>
    void SetReward( DinosaurLib.MasterGoal mg )
	{
		// Egg and hint rewards replace the three numeric reward slots. Numeric rewards use one
		// slot per reward.
		if( mg.acqEgg == 0 ){
			eggRewardImage.enabled = false;
		}
		if( mg.acqHint == 0 ){
			rewardHint.enabled = false;
		}
		
		if( mg.acqEgg != 0 || mg.acqHint != 0 ){
			Destroy( _rewardRoot[0].gameObject );
			Destroy( _rewardRoot[1].gameObject );
			Destroy( _rewardRoot[2].gameObject );
		}

		if( mg.acqEgg != 0 ){
			// Egg reward sprites use a three-digit zero-padded number, so acqEgg 7 gives "egg007".
			eggRewardImage.spriteName = string.Format( "egg{0:d3}", cMaster.acqEgg );
			eggRewardImage.MakePixelPerfect();
		}
		else if( mg.acqHint != 0 ){
			rewardHint.text = string.Format( "No.{0:d3} easy hint", mg.acqHint );
		}
		else{
			// 報酬表示
			List<RewardManager.Reward> reward = new List<RewardManager.Reward>();
			reward = RewardManager.GetGoalReward( mg );

			// Only 1 to 3 rewards fit. Unused slots are trimmed from the end, and any other count
			// removes all slots, logs an error and leaves the row without reward values.
			switch( reward.Count ){
			case 1:
				Destroy( _rewardRoot[1].gameObject );
				Destroy( _rewardRoot[2].gameObject );
				break;
			case 2:
				Destroy( _rewardRoot[2].gameObject );
				break;
			case 3:
				break;
			default:
				Destroy( _rewardRoot[0].gameObject );
				Destroy( _rewardRoot[1].gameObject );
				Destroy( _rewardRoot[2].gameObject );
				DebugPlayMode.LogError( "Goal reward error!" );
				return;
			}

			int i = 0;
			foreach( RewardManager.Reward r in reward ){
				switch( r.type ){
				case RewardManager.Reward.Type.coin:
					_rewardIcon[i].spriteName = "icon_main_coins";
					break;
				case RewardManager.Reward.Type.exp:
					_rewardIcon[i].spriteName = "icon_main_ex";
					break;
				case RewardManager.Reward.Type.food:
					_rewardIcon[i].spriteName = "icon_main_foods";
					break;
				case RewardManager.Reward.Type.jewel:
					_rewardIcon[i].spriteName = "icon_main_jewels";
					break;
				}
				// Formats with group separators, so a value of 12345 shows as "12,345" in an
				// invariant-style culture.
				_rewardValue[i].text = string.Empty + string.Format( "{0:#,0}", r.value );
				if( CheckHintButton() || skipButton ){
					DinosaurDetailDialog.SetTextSize( _rewardValue[i], REWARD_LABEL_WIDTH );
				}
				i++;
			}
		}
    }

	/// <summary>
	/// オブジェクトの透過
	/// </summary>
	public void MakeGameObjectInvisible()
	{
		// Removes the claim button and sets every child widget to fully transparent black; the
		// widgets stay in the hierarchy.
		Destroy( climbButton );
		UIWidget[] objects = GetComponentsInChildren<UIWidget>();
		foreach( UIWidget ob in objects ){
			ob.color = new Color( 0, 0, 0, 0 );
		}
	}

	// ボタン デリゲート
	public void ButtonMessageReceiver( string buttonName )
	{
		// The claim button picks the reward path from the master data: egg first, then hint,
		// otherwise the normal reward dialog.
		switch( buttonName ){
		case "claimButton":
			if( cMaster.acqEgg != 0 ){
				GetEggReward();
			}
			else if( cMaster.acqHint != 0 ){
				GetHintReward();
			}
			else{
				GetReward();
			}
			break;

		case "hintButton":
			HintButtonAction();
			break;
		case "eggButton":
			EggButtonAction();
			break;
		case "skipButton":
			SkipButtonAction();
			break;

		default:
			DebugPlayMode.LogError( "ERROR: ホ?タン名か?無効て?す．" + buttonName );
			break;
		}
	}

	/// <summary>
	/// dinosaurId is 1-based. It indexes dinosaurCollections and is passed to Init as id-1, while
	/// the resource calls use the raw id.
	/// </summary>
	IEnumerator GotoCollectionPage( int dinosaurId )
	{
		yield return StartCoroutine( MainGUI.GetMainGUI().MainPageDisabled() );

		ResourcesSetting.SetResources( ResourcesSetting.TextureType.COLLECITON );
		// Dinosaur resources are reloaded only when the player's collection entry for this
		// dinosaur is nonzero.
		if( DinosaurLib.DApiReceiverData.playerData.dinosaurCollections[dinosaurId-1] != 0 ){
			ResourcesSetting.RemoveDinosaurResources( dinosaurId );
			ResourcesSetting.SetDinosaurResources( dinosaurId, true );
		}
		
// 図鑑の生成
		GameObject objPage = Instantiate( Resources.Load("Prefab/Collection/CollectionDetail") , new Vector3( 0, 0, 0 ), Quaternion.identity ) as GameObject;
		float iPhoneSize = 0.003125f;
		objPage.transform.localScale = Vector3.one * iPhoneSize;

		// The list dialog is torn down before the detail page is initialised. The page is given
		// this row's root object.
		MainGUI.DeleteDialog();
		Destroy( dialogRoot.gameObject );

		objPage.GetComponent<CollectionDetailGUI>().Init( dinosaurId-1, transform.root.gameObject, CollectionDetailGUI.PageKind.HINT );
	}

	/// <summary>
	/// スキップに必要なジュエル数
	/// </summary>
	/// <returns></returns>
	int CalcSkipJewel()
	{
		// Skip cost scales with the remaining share of the goal, using integer division. For
		// example, skipJewel 10, count 4 and progress 1 give 10*3/4 = 7.
		return cMaster.skipJewel * (int)(cMaster.count - cData.count) / (int)cMaster.count;
	}

	/// <summary>
	/// 完了権利ボタン
	/// </summary>
	void SkipButtonAction()
	{
		// Passes this row's GameObject to the finish dialog together with the computed jewel cost.
		MainGUI.GetMainGUI().SetFinishDialog( FinishDialog.ObjectType.Goal, CalcSkipJewel(), gameObject );
	}

	/// <summary>
	/// Fills progress to the goal total and sets finish to 2, then reveals the claim button and
	/// removes the skip button.
	/// </summary>
	public void SkipFinish()
	{
		climbButton.SetActive(true);
		cData.count = cMaster.count;
		cData.finish = 2;
		Destroy( skipButton );
	}

	/// <summary>
	/// ヒント確認ボタン
	/// </summary>
	void HintButtonAction()
	{
		// Each goal type maps to where the player can work on it. Types without a case here do
		// nothing.
		switch( cMaster.type )
		{
		case DinosaurLib.EnumGoalType.HABITAT:
			GoShopPage( Shop.PageProperty.Category.HABITATS, Shop.GetSortAttribute( cMaster.attribute ) );
			break;
		case DinosaurLib.EnumGoalType.ALIGN:
			// ALIGN goals store a habitat id, which is converted to that habitat's allowed
			// dinosaur attribute before sorting the shop.
			GoShopPage( Shop.PageProperty.Category.HABITATS, Shop.GetSortAttribute( HabitatIdToAttributeId( cMaster.attribute  ) ) );
			break;
		case DinosaurLib.EnumGoalType.EGG:
			GoShopPage( Shop.PageProperty.Category.EGGS, Shop.GetSortAttribute( cMaster.attribute) );
			break;

		case DinosaurLib.EnumGoalType.BUILDING:
		case DinosaurLib.EnumGoalType.SCHOOL:
		case DinosaurLib.EnumGoalType.LIBRARY:
		case DinosaurLib.EnumGoalType.GYM:
		case DinosaurLib.EnumGoalType.UNIVERSITY:	
			GoShopPage( Shop.PageProperty.Category.FACTORY, Shop.PageProperty.Sort.NOATTRIBUTE );
			break;

		case DinosaurLib.EnumGoalType.ENGG:
			GoShopPage( Shop.PageProperty.Category.EGGS, Shop.GetSortAttribute( cMaster.attribute ) );
			break;

		case DinosaurLib.EnumGoalType.SLOT:
			StartCoroutine( GotoSlotPage() );
			break;

		case DinosaurLib.EnumGoalType.DINO:	// 図鑑にとばす
		case DinosaurLib.EnumGoalType.DINO_LIB:
			StartCoroutine( GotoCollectionPage( cMaster.attribute ) );
			break;

		case DinosaurLib.EnumGoalType.DECORATION:
			GoShopPage( Shop.PageProperty.Category.DECORATIONS, Shop.PageProperty.Sort.NOATTRIBUTE );
			break;

		case DinosaurLib.EnumGoalType.PROTECTOR:
		case DinosaurLib.EnumGoalType.SPACE:
			GoShopPage( Shop.PageProperty.Category.EXPANSIONS, Shop.PageProperty.Sort.NOATTRIBUTE );
			break;

		case DinosaurLib.EnumGoalType.CLEVER_B:
		case DinosaurLib.EnumGoalType.CLEVER_A:
		case DinosaurLib.EnumGoalType.CLEVER_S:
		case DinosaurLib.EnumGoalType.FIGHTER_B:
		case DinosaurLib.EnumGoalType.FIGHTER_A:
		case DinosaurLib.EnumGoalType.FIGHTER_S:
		case DinosaurLib.EnumGoalType.STRONG_B:
		case DinosaurLib.EnumGoalType.STRONG_A:
		case DinosaurLib.EnumGoalType.STRONG_S:
		case DinosaurLib.EnumGoalType.UNIQUE:
			StartCoroutine( GotoSlotPage() );
			break;

		case DinosaurLib.EnumGoalType.OBSTACLE:
			FocusOn( cMaster.attribute );
			break;

		case DinosaurLib.EnumGoalType.BODY_SIZE_STRONGEST:
		case DinosaurLib.EnumGoalType.BODY_SIZE_B:
		case DinosaurLib.EnumGoalType.BODY_SIZE_A:
		case DinosaurLib.EnumGoalType.BODY_SIZE_S:

		case DinosaurLib.EnumGoalType.SPEED_B:
		case DinosaurLib.EnumGoalType.SPEED_A:
		case DinosaurLib.EnumGoalType.SPEED_S:

		case DinosaurLib.EnumGoalType.WEIGHT_B:
		case DinosaurLib.EnumGoalType.WEIGHT_A:
		case DinosaurLib.EnumGoalType.WEIGHT_S:

		case DinosaurLib.EnumGoalType.COUNT_UP_BREEDING:
			// Breeding and size, speed and weight goals go to the lab, but only when a lab object
			// exists; otherwise the list stays open.
			if( GameObjectList.lab != null ){
				MainGUI.DeleteDialog();
				Destroy( dialogRoot.gameObject );
				GameObjectList.lab.BroadcastMessage( "MSelectObject" );
			}
			break;
		}
	}

	/// <summary>
	/// 卵確認
	/// </summary>
	public void EggButtonAction()
	{
		MainGUI.GetMainGUI().SetCheckEggRewardDialog( cMaster.acqEgg );
	}

	/// <summary>
	/// カメラを素材にあわせる
	/// </summary>
	/// <param name="obstacleID"></param>
	void FocusOn( int obstacleID )
	{
		// The list closes before the search, so it is closed even if no matching obstacle is
		// found.
		MainGUI.DeleteDialog();
		Destroy( dialogRoot.gameObject );

		int mx, mz;
		Vector3 r;

		// Starts as a very large distance so the first eligible obstacle always replaces it.
		float dis = 100000000f;
		float tmp;
		GameObject ret = null;
		DebugPlayMode.Log( "Count: " + GameObjectList.obstacle.Count );
		for( int idx=0; idx < GameObjectList.obstacle.Count; idx++ ){
			// Candidates must have this master id and stand on a map cell not marked NO_PLACEMENT.
			// The closest is measured from the stage's local position to the obstacle's negated
			// local position.
			if( obstacleID == GameObjectList.obstacle[idx].GetComponentInChildren<Obstacle>().cMaster.id ){
				r = ObjectCollider.Calc2DPos( GameObjectList.obstacle[idx].transform );
				mx = (int)r.x;
				mz = (int)r.z;
				if( StageDirectorWithServer.mapData[mz,mx] != MapData.ObjectType.NO_PLACEMENT ){
					tmp = Vector3.Distance( StageDirectorWithServer.stageDirectorWithServer.gameObject.transform.localPosition, -GameObjectList.obstacle[idx].transform.localPosition );
					DebugPlayMode.Log( tmp );
					if( dis > tmp ){
						dis = tmp;
						ret = GameObjectList.obstacle[idx];
					}
				}
			}
		}

		DebugPlayMode.Log( ret + ": " + dis );
		if( ret != null ){
			ret.BroadcastMessage( "MSelectObject" );
		}
	}

	// スロットページに移動
	IEnumerator GotoSlotPage()
	{
		// Waits for the main page to shut down before swapping textures and building the slot
		// page.
		yield return StartCoroutine( MainGUI.GetMainGUI().MainPageDisabled() );

		ResourcesSetting.SetResources( ResourcesSetting.TextureType.PAGE1 );

		MainGUI.DeleteDialog();
		Destroy( dialogRoot.gameObject );
		yield return StartCoroutine( MainGUI.GetMainGUI().MakeSlotPage( false ) );
	}

	/// <summary>
	/// ヒントボタン表示判定
	/// </summary>
	/// <returns></returns>
	bool CheckHintButton()
	{
		// ゴールタイプに応じて有効
		switch( cMaster.type ) {
		// This list must cover the types HintButtonAction can route. A type listed here but
		// unhandled there would show a hint button that does nothing.
		case DinosaurLib.EnumGoalType.DINO:
		case DinosaurLib.EnumGoalType.DECORATION:
		case DinosaurLib.EnumGoalType.PROTECTOR:
		case DinosaurLib.EnumGoalType.SPACE:
		case DinosaurLib.EnumGoalType.SLOT:
		case DinosaurLib.EnumGoalType.CLEVER_B:
		case DinosaurLib.EnumGoalType.CLEVER_A:
		case DinosaurLib.EnumGoalType.CLEVER_S:
		case DinosaurLib.EnumGoalType.FIGHTER_B:
		case DinosaurLib.EnumGoalType.FIGHTER_A:
		case DinosaurLib.EnumGoalType.FIGHTER_S:
		case DinosaurLib.EnumGoalType.STRONG_B:
		case DinosaurLib.EnumGoalType.STRONG_A:
		case DinosaurLib.EnumGoalType.STRONG_S:
		case DinosaurLib.EnumGoalType.BODY_SIZE_STRONGEST:
		case DinosaurLib.EnumGoalType.BODY_SIZE_B:
		case DinosaurLib.EnumGoalType.BODY_SIZE_A:
		case DinosaurLib.EnumGoalType.BODY_SIZE_S:
		case DinosaurLib.EnumGoalType.SPEED_B:
		case DinosaurLib.EnumGoalType.SPEED_A:
		case DinosaurLib.EnumGoalType.SPEED_S:
		case DinosaurLib.EnumGoalType.WEIGHT_B:
		case DinosaurLib.EnumGoalType.WEIGHT_A:
		case DinosaurLib.EnumGoalType.WEIGHT_S:
		case DinosaurLib.EnumGoalType.UNIQUE:
		case DinosaurLib.EnumGoalType.BUILDING:
		case DinosaurLib.EnumGoalType.HABITAT:
		case DinosaurLib.EnumGoalType.ALIGN:
		case DinosaurLib.EnumGoalType.SCHOOL:
		case DinosaurLib.EnumGoalType.ENGG:
		case DinosaurLib.EnumGoalType.EGG:
		case DinosaurLib.EnumGoalType.DINO_LIB:
		case DinosaurLib.EnumGoalType.LIBRARY:
		case DinosaurLib.EnumGoalType.GYM:
		case DinosaurLib.EnumGoalType.UNIVERSITY:
		case DinosaurLib.EnumGoalType.OBSTACLE:
		case DinosaurLib.EnumGoalType.COUNT_UP_BREEDING:
			return true;

		default:
			return false;
		}
	}

	/// <summary>
	/// ショップページに飛ぶ
	/// </summary>
	/// <param name="category"></param>
	/// <param name="sort"></param>
	void GoShopPage( Shop.PageProperty.Category category, Shop.PageProperty.Sort sort )
	{
		// Only the current player may open the shop from a goal.
		if( !CurrentPlayer.IsPlayer() ){	return;	}

		if( ObjectCollider.goSelectedObject ){
			ObjectCollider.goSelectedObject.GetComponent< ObjectCollider >().MSleepObject();
		}

		// The shop coroutine runs on MainGUI rather than on this row, so closing the dialog does
		// not stop it.
		MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MakeShopPage(category, sort));
		dialogRoot.CloseDialog();
	}

	/// <summary>
	/// ゴールの完了と報酬ダイアログの表示
	/// </summary>
	void GetReward()
	{
		// The reward dialog opens before the row is removed. Egg goals record receipt through
		// EggGoalManager instead of setting finish.
		MainGUI.GetMainGUI().SetGoalRewardDialog( cMaster );
		if( eggGoal ){
			EggGoalManager.SetReceiveReward( cMaster.attribute );
		}
		else{
			cData.finish = 1;
		}
		GoalsDirector.rewardNumber--;

		Destroy( gameObject );
		if( eggGoal ){
			dialogRoot.RepositionList( null, false );
		}
		else{
			// Normal goals pass their master to RepositionList with true; egg goals pass null.
			dialogRoot.RepositionList( cMaster, true );
		}
	}


	/// <summary>
	/// 卵報酬を受け取る
	/// </summary>
	void GetEggReward()
	{
		// Looks up the Nest component on the nest's "Collider" child.
		Nest nest = GameObjectList.nest.transform.Find( "Collider" ).GetComponent<Nest>();
		// On success the goal is finished and the whole list closes. On failure the row stays so
		// the claim can be retried.
		if( nest.MSetEgg( (uint)cMaster.acqEgg, DinosaurLib.EnumDataStatus.PLAYER_VIEW_FACTORY_JEWELMINE_LARGE_INDEX ) == true ){
			cData.finish = 1;
			GoalsDirector.rewardNumber--;
			dialogRoot.CloseDialog();
		}
		else{
			// 巣が満杯の時のメッセージ
			if( nest.cData.masterId == DinosaurLib.DApiReceiverData.masterNestLists.Length ){
				MainGUI.GetMainGUI().SetOKDinalog( OKDialog.ICON_TYPE.SORRY, Localization.instance.Get("Sorry"), Localization.instance.Get("OKDialogFullNestText" ), false );
			}
			else{
				MainGUI.GetMainGUI().SetUpgradeDialog( UpgradeDialog.ValueType.Jewel, 0, gameObject, UpgradeDialog.UpgradeType.FullNest );
			}
		}
	}

	/// <summary>
	/// ヒント報酬の取得
	/// </summary>
	void GetHintReward()
	{
		// ヒントを取得済みにする
		DinosaurLib.DApiReceiverData.playerData.hintPurchase[cMaster.acqHint - 1] = 1;
		cData.finish = 1;
		GoalsDirector.rewardNumber--;

		SoundManager.PlaySE( SoundManager.SE_TYPE.GOAL_COMPLETE, false );

		// ヒントページへ移動
		StartCoroutine( GotoCollectionPage( cMaster.acqHint ) );
	}

	/// <summary>
	/// 巣のアップグレード
	/// </summary>
	public void NestUpgrade()
	{
		Nest nest = GameObjectList.nest.transform.Find( "Collider" ).GetComponent<Nest>();
		nest.Upgrade();
		GetEggReward();
	}

	/// <summary>
	/// Linear search of the habitat master list; returns 0 when no habitat has that id.
	/// </summary>
	int HabitatIdToAttributeId( int habitatId )
	{
		foreach( DinosaurLib.MasterHabitat h in DinosaurLib.DApiReceiverData.masterHabitatLists ){
			if( habitatId == h.id ){
				return h.allowDinosaurAttributeId;
			}
		}

		return 0;
	}

	/// <summary>
	/// 終了までの時間の表示
	/// </summary>
	void SetLimitedGoalText()
	{
		TimeSpan t;
		if( eggGoal ){
			// Egg-goal remaining time is limitGoalTime seconds minus the time elapsed since
			// viewTime.
			TimeSpan p = new TimeSpan( 0, 0, cMaster.limitGoalTime );
			t = p - (DinoDateTime.GetDinosaurPstTime() - cData.viewTime);
		}
		else{
			t = GoalsDirector.CheckLimitedGoal( cMaster ) ? GoalsDirector.GetGoalRemainingTime( cMaster ) : GoalsDirector.GetEventGoalRemainingTime( cMaster );
		}

		// Shows only the largest nonzero unit. For example, 1 day 5 hours shows as 1 day, and 3
		// hours 20 minutes shows as 3 hours.
		if( t.Days > 0 ){
			termTime.text = string.Format( Localization.instance.Get("DayLeftText"), t.Days );
		}
		else if( t.Hours > 0 ){
			termTime.text = string.Format( Localization.instance.Get("HourLeftText"), t.Hours );
		}
		else if( t.Minutes > 0 ){
			termTime.text = string.Format( Localization.instance.Get("MinitueLeftText"), t.Minutes );
		}
		else{
			termTime.text = string.Format( Localization.instance.Get("SecoundLeftText"), t.Seconds );
		}
	}

	//========= アナウンス関連 =========//

	private bool CheckAnnounceGoal()
	{
		if( cMaster == null ){
			return false;
		}

		return (cMaster.type == DinosaurLib.EnumGoalType.ANNOUNCE);
	}

	/// <summary>
	/// Non-announce goals always appear. An announce goal with a nonzero count treats that count as
	/// a goal id and disappears once that goal's parent is released.
	/// </summary>
	private bool IsAnnounceGoalAppear()
	{
		if( !CheckAnnounceGoal() ){
			return true;
		}

		if( cMaster.count != 0 ){
			DinosaurLib.MasterGoal g = GoalsDirector.GetMasterGoalFromId( (int)cMaster.count );
			return !GoalsDirector.CheckReleaseGoal( g.parentId );
		}

		return true;
	}

	/// <summary>
	/// Subscribes to GoalDialog.annouceRefresh, then checks once at once, so a row that should
	/// already be hidden is removed during Initalize.
	/// </summary>
	public void SetAnnounce()
	{
		if( CheckAnnounceGoal() ){
			GoalDialog.annouceRefresh += RefreashAnnounce;
			RefreashAnnounce();
		}
	}

	public void RefreashAnnounce()
	{
		if( !IsAnnounceGoalAppear() ){
			DestroyAnnounceGoal();
		}
	}

	/// <summary>
	/// Marks the record as finished (1) before removing the row, and OnDestroy then drops the
	/// refresh subscription.
	/// </summary>
	private void DestroyAnnounceGoal()
	{
		// とりあえず完了済み扱いで
		cData.finish = 1;
		Destroy( gameObject );
	}
}
