/*
 * Shows a scrollable list of goals in one of two views, FEATURE (goals with feature 1) or ALL
 * (goals with feature 0), and keeps badge counts on the view-switch buttons. Initalize and the
 * button handler both run the Change coroutine. Change clears the grid, waits one frame, rebuilds
 * it through MakeGoalList, then updates the buttons and badges from counters that MakeGoalList
 * fills. RepositionList adds newly released goals to the live list and then recomputes the scroll
 * limits. Update clamps the panel's position and clip range to those limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

/// <summary>
/// 目標ダイアログを構成するベースクラスです。
/// 目標ダイアログの開閉、目標リストのアイテム生成、削除など目標リスト表示のコアとなります。
/// </summary>
public class GoalDialog : Dialog
{
	/// <summary>
	/// 目標リストの種類を定義します。
	/// 未解放・解放済みを区別せず目標情報を種類別に一覧に列挙するALLモードと、
	/// 名前通りタイトル画面で使われるような目標のみを列挙するFEATUREモードの2つです。
	/// </summary>
	private enum SortType{
		FEATURE,
		ALL,
	};
	
	/// <summary>
	/// 目標リストを構成するプレートオブジェクトを生成する元となるオブジェクトです。
	/// </summary>
	[SerializeField]private GameObject _goalList;
	/// <summary>
	/// 目標リストを構成するプレートオブジェクトが親オブジェクトのもとで配置されるルールを保持しているグリッドです。
	/// </summary>
	[SerializeField]private GameObject _grid;
	/// <summary>
	/// 目標の達成率を読み取って進捗度合を表現するゲージプログレスバーです。
	/// </summary>
	public UISprite progress;
	/// <summary>
	/// タイトル画面で使われる重要な目標のみ表示するモードに変更するボタンです。
	/// </summary>
	public ButtonBase featureButton;
	/// <summary>
	/// タイトル画面で使われない目標も含めて表示するALLモードに変更するボタンです。
	/// </summary>
	public ButtonBase allButton;
	/// <summary>
	/// 重要目標モードで表示されている達成済み目標の個数を表示するテキストです。
	/// </summary>
	public UILabel featureLabel;
	/// <summary>
	/// こども研究所拡張時の文字列表示です。
	/// </summary>	
	public UILabel eventWord;
	/// <summary>
	/// ALLモードで表示されている達成済み目標。新規解放された目標、の合計数を表示するテキストです。
	/// </summary>
	public UILabel allLabel;
	/// <summary>
	/// 現在の目標リストの表示モードを識別するフラグです。
	/// </summary>
	private SortType viewType;
	/// <summary>
	/// そのまんま変数名の通りです。
	/// </summary>
	private int featureClearNo;
	/// <summary>
	/// そのまんま変数名の通りです。
	/// </summary>
	private int allClearNo;
	/// <summary>
	/// そのまんま変数名の通りです。
	/// </summary>	
	private int allNewNo;
	/// <summary>
	/// そのまんま変数名の通りです。
	/// </summary>	
	private int allAppearNo;
	/// <summary>
	/// PlayerLvを記憶しておいて解放目標の更新に備える変数です。
	/// </summary>
	private int playerLv;

	/// <summary>
	///  目標リストのスライド範囲制御に使用する変数です。
	/// </summary>
	[SerializeField]private UIPanel _uipanel;

	/// <summary>
	///  目標の移動用に使用する変数です。
	/// </summary>
	[SerializeField]private UIDraggablePanel _uidraggablepanel;

	/// <summary>
	///  目標パネル位置の初期値を格納する変数です。
	/// </summary>
	private Vector3 _uipanel_initial_position;

	/// <summary>
	///  目標パネルのクリップ範囲の初期値を格納する変数です。
	/// </summary>
	private Vector4 _uipanel_initial_cliprange;

	/// <summary>
	///  目標の要素数を格納する変数です。
	/// </summary>
	private int _childCount;

	/// <summary>
	/// 目標の画面に表示する数を格納する変数です。
	/// </summary>
	private int _max_number_of_widgets=3;
	
		
	/// <summary>
	/// UIが動く/止まるを格納します。
	/// </summary>
	private float _SLIDE_LIMIT;
	
	/// <summary>
	/// UIが動く/止まるを格納します。
	/// </summary>
	private float _SLIDE_LIMIT_UP;
	
	/// <summary>
	/// UIが動く/止まるを格納します。
	/// </summary>
	private float _SLIDE_LIMIT_DOWN;

	/// <summary>
	/// 更新をするかどうかを判定するフラグ。
	/// </summary>
	private bool _bUpdateFlag = false;

	/// <summary>
	/// annouceRefreshイベント発生時に呼び出すメソッドを格納するデリゲートです。
	/// </summary>
	private static AnnounceRefresh announceRefreshHandler;

	/// <summary>
	/// 報酬を得ていないエピソード、依頼目標のゲットIDを格納するディクショナリ 目標ID→種類番号
	/// </summary>
	private static Dictionary<string, int> unrewardedGoalTypes;
	
	/// <summary>
	/// 目標リストの更新を通知するデリゲートです。
	/// </summary>
	public delegate void AnnounceRefresh();
	/// <summary>
	/// Starts with an empty delegate, so RepositionList can raise the event when nobody has
	/// subscribed.
	/// </summary>
	public static event AnnounceRefresh annouceRefresh = delegate(){};

	/// <summary>
	/// スライド範囲の制限チェック
	/// </summary>
	void Update()
	{
		// The limits and initial panel values are only valid after InitializeSlideSetting has run,
		// so clamping is skipped until then.
		if (!_bUpdateFlag){
			return;
		}

		CheckSlideLimit();

	}

	/// <summary>
	///  現在のプレイヤーレベルを算出し GoaloDialogの初期化を行います。
	/// </summary>
	public void Initalize()
	{
		viewType = SortType.FEATURE;
		playerLv = CalcPlayerLv.CalcLv();

		// These values are captured before any rebuild, because Refresh restores the panel to them
		// on every rebuild.
		_uipanel_initial_position	= _uipanel.transform.localPosition;
		_uipanel_initial_cliprange	= _uipanel.clipRange;

		SetAnchorCamera(Page_Kind.MAIN);

		StartCoroutine(Change(SortType.FEATURE));

	}

	/// <summary>
	/// ButoonBaseから渡されるパラメータの値によって、allModeかfeatureModeかを変更します。
	/// </summary>
	/// <param name="buttonName">
	/// A <see cref="System.String"/>
	/// </param>
	void ButtonMessageReceiver( string buttonName )
	{
		switch( buttonName ){
		case "all":
			// During a tutorial only the FEATURE view can be opened. Button names other than these
			// two are ignored.
			if(TutorialController.InTutorialNow()){
				return;
			}
			StartCoroutine(Change(SortType.ALL));
			break;
		case "feature":
			StartCoroutine(Change(SortType.FEATURE));
			break;
		}
	}

	/// <summary>
	/// otherPlayerDataからダウンロードした目標情報と、masterGoalからダウンロードした解放評定情報を加味し
	/// GoalListMakerへ目標数分のオブジェクト生成命令をリクエストするメソッドです。
	/// </summary>
	private void MakeGoalList( SortType  type  )
	{
		// The counters are cleared on every rebuild. CountBudgeNumber then refills them from every
		// master goal, whichever view is shown.
		allClearNo = allNewNo = featureClearNo = allAppearNo = 0;		////件数を初期化


		for( int i = 0; i < DApiReceiverData.masterGoals.Length; i++ ){
			if( DApiReceiverData.masterGoals[i].items == null ){ continue ; }
			for( int j = 0; j < DApiReceiverData.masterGoals[i].items.Length; j++ ){
				MasterGoal mg = DApiReceiverData.masterGoals[i].items[j];
				if( mg == null )	continue;

				// Player goals are read at the same [i][j] indices as the master goals, so the two
				// arrays must stay parallel.
				PlayerGoalInfo pg = DApiReceiverData.playerData.playerGoals[i].items[j];
				CountBudgeNumber ( mg, pg );
				// The badge counts are taken before this filter, so goals from the other view
				// still add to them.
				if( !CanViewItem( mg,pg )) continue;
				//リストに載せて良い項目だと思われたら・・・
				if( GoalsDirector.CheckReleaseGoal( mg.parentId ) ){
					AddGoalList( mg, pg, false );
				}
			}
		}
		if( eventWord ){
			// From player level 7 the event label is destroyed and the reference nulled, so later
			// rebuilds skip this block. Below level 7 it is shown only in ALL view.
			if(7 <= CalcPlayerLv.CalcLv()){
				Destroy(eventWord.gameObject);
				eventWord = null;
			}else{
				eventWord.enabled = (viewType == SortType.ALL);
			}
		}
		
		//卵つながりの目標
		if(viewType == SortType.FEATURE){
			// FEATUREの方にしかEggGoalは登録されていない
			List<MasterGoal> hatchGoalList = EggGoalManager.GetHatchGoalList();
			// Hatch goals have no entry in playerGoals, so a PlayerGoalInfo is built here. Its
			// finish comes from hatchGoal, which is indexed by attribute minus one.
			if(hatchGoalList != null){
				foreach(MasterGoal mg in hatchGoalList){

					//PlayGoalInfo を作らないといけないらしい。
					PlayerGoalInfo pg = new PlayerGoalInfo();

					pg.finish = DApiReceiverData.playerData.hatchGoal[mg.attribute-1];
					AddGoalList( mg, pg, true );

				}
			}
		}else{
			// In ALL view, rewards already obtained from egg goals are added to the FEATURE badge
			// count.
			featureClearNo += EggGoalManager.ObtainedRewardNumber();
		}

		// Pads the grid with invisible rows when there are fewer than three goals. The template is
		// hidden afterwards, and the grid is flagged to lay its children out again.
		MakeSlideControllerObject();
		_goalList.SetActive( false );
		_grid.GetComponent<UIGrid>().repositionNow = true;

		InitializeSlideSetting();
	}
	
	/// <summary>
	/// DraggablePanelの初期設定です。
	/// </summary>
	private void InitializeSlideSetting()
	{
		/// 目標スライドの移動範囲の幅を定義する初期値。
		_SLIDE_LIMIT = _grid.GetComponent<UIGrid>().cellHeight/2f;
		_SLIDE_LIMIT_DOWN = _SLIDE_LIMIT;

		// With cellHeight 100 and 5 goals, the upward limit is (5-3)*100+50 = 250 and the downward
		// limit is 50. With 3 or fewer goals, both limits are 50.
		_SLIDE_LIMIT_UP = (0 < ( _childCount - _max_number_of_widgets ))
							? ((_childCount - _max_number_of_widgets) * _grid.GetComponent<UIGrid>().cellHeight + _SLIDE_LIMIT) : _SLIDE_LIMIT;
	
		_bUpdateFlag = true;
	}

	/// <summary>
	/// target_panelを移動させる時の限界値をチェックします。<br />
    /// 移動先の範囲がUIの境界を超えていないかチェックします。<br />
    /// UIの境界を超えている場合、移動先をUIの境界位置に修正します。<br />
	/// </summary>
	private void CheckSlideLimit(){
		/// 目標のスライドの移動限界値を定義する際、Updateメソッド内で使われている。
    	/// このメソッド内で実際に移動限界値内かを判断しつつ、限界外の場合に限界内に押し戻すようにもとらせる
		// 下部分ここから
		if( _uipanel.transform.localPosition.y < _uipanel_initial_position.y - _SLIDE_LIMIT_DOWN ){
			/// 移動を止める
			_uidraggablepanel.currentMomentum 			= Vector3.zero;
			/// targetした位置をそのままに、下部分の移動限界値を決めてる
			Vector3 target_uipanel_position 			= _uipanel_initial_position;
				// The position is clamped from the stored initial value, not the current one, so
				// the clamp never adds up drift. Momentum is zeroed so the drag does not push past
				// the limit again.
				target_uipanel_position.y 				-= _SLIDE_LIMIT_DOWN;
			_uipanel.transform.localPosition 			= target_uipanel_position;
		}

		// Position and clip center move in opposite directions, so moving down past its limit
		// shows up here as clipRange.y rising above the initial value plus the limit.
		if( _uipanel_initial_cliprange.y + _SLIDE_LIMIT_DOWN < _uipanel.clipRange.y ){
			/// 移動を止める
			_uidraggablepanel.currentMomentum 			= Vector3.zero;
			/// targetしたCipをそのままに、下部分の移動限界値を決めてる				
			Vector4 target_uipanel_cliprange 			= _uipanel_initial_cliprange;
				target_uipanel_cliprange.y				+= _SLIDE_LIMIT_DOWN;
			_uipanel.clipRange 							= target_uipanel_cliprange;
		}
		// 下部分ここまで

		// 上部分ここから
		if( _uipanel_initial_position.y + _SLIDE_LIMIT_UP < _uipanel.transform.localPosition.y ){
			/// 移動を止める
			_uidraggablepanel.currentMomentum 			= Vector3.zero;
			/// targetした位置をそのままに、上部分の移動限界値を決めてる
			Vector3 target_uipanel_position 			= _uipanel_initial_position;
				// The upward limit grows with the number of rows beyond three, so every row can be
				// scrolled into view.
				target_uipanel_position.y 				+= _SLIDE_LIMIT_UP;
			_uipanel.transform.localPosition 			= target_uipanel_position;
		}			
	
		// This mirrors the upward position check: the clip center falls as the panel rises.
		if( _uipanel.clipRange.y < _uipanel_initial_cliprange.y - _SLIDE_LIMIT_UP  ){
			
			/// 移動を止める			
			_uidraggablepanel.currentMomentum 			= Vector3.zero;
			/// targetしたCipをそのままに、上部分の移動限界値を決めてる		
			Vector4 target_uipanel_cliprange 			= _uipanel_initial_cliprange;
				target_uipanel_cliprange.y 				-= _SLIDE_LIMIT_UP;
			_uipanel.clipRange 							= target_uipanel_cliprange;
		}				
		// 上部分ここまで
	}

	/// <summary>
	/// このダイアログを削除するメソッドです。
	/// 
	/// このダイアログの親オブジェクトであるパネルが閉じられるとWindowControllerのメソッドにより
	/// ダイアログも閉じられます。
	/// </summary>
	public void CloseDialog()
	{
		// During the tutorial, closing can advance the tutorial or be refused.
		if(TutorialController.InTutorialNow()){
			if(ObjectCollider.goSelectedObject){
				ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
			}
			switch(TutorialController.GetCurrentTutorialEvent()){
				case TutorialEvent.SECOND_GOAL:
				case TutorialEvent.COMPLETE_GOAL_10:		
					TutorialController.tutorialCount++;			
					break;
				case TutorialEvent.COMPLETE_GOAL_20:
					// While tutorialCount is 3, closing returns early without closing the dialog.
					// TutorialAction raises the count to 4 when RepositionList runs, and after
					// that a close moves on to the next event.
					if(TutorialController.tutorialCount == 3){
						return;
					}
					TutorialController.SetNextTutorialEvent(TutorialEvent.TIME);
					break;
				case TutorialEvent.COMPLETE_GOAL_30:
					if(TutorialController.tutorialCount == 3){
						return;
					}
					TutorialController.SetNextTutorialEvent(TutorialEvent.GOAL);
					break;
			}
		}
		// The goal exclamation is re-checked before the base close runs, so it reflects whatever
		// was cleared while the dialog was open.
		MainGUI.GetMainGUI().CheckGoalsExclamation();
		base.CloseDialog();

	}

	/// <summary>
	/// ダイアログの再構築を行うメソッドです。
	/// 
	/// GoalListMakerのメソッドから達成済み目標の報告を受けたとき、図鑑完成位置報告を受けたときに発行され
	/// complete引数の有無でGoalsDirectorクラスよりより達成済みの解放目標に解釈される解放目標または達成判定の消された解放目標をリストから探します。
	/// 前者のとき、リストにない新規解放目標が見つかれば目標リストに追加し、
	/// 帰ってくるリストの種類で場合分けした演出処理を、後者のときはリストから解放目標を消す処理をします。
	/// </summary>
	public void RepositionList( MasterGoal mg, bool complete )
	{
		// With a null goal, no goals are added and no event is raised, but the list is still
		// re-measured and the tutorial step still runs.
		if( mg != null ){
			List<MasterGoal> l = null;
			if(complete){
				// Records the goal as 1 if it is a limited goal and 0 otherwise.
				EffectMeasureManager.AddGoalData(mg.id, GoalsDirector.CheckLimitedGoal(mg) ? 1 : 0);
				if(!TutorialController.InTutorialNow()){
					// If completing the goal raised the player level, the stored level is updated
					// and the goals for that level are fetched. Otherwise only the goals released
					// by this goal are fetched. During a tutorial nothing is fetched.
					if(playerLv < CalcPlayerLv.CalcLv()){
						playerLv = CalcPlayerLv.CalcLv();
						GoalsDirector.ExclamationAppear();
						l = GoalsDirector.GetNewLevelGoal(playerLv);
					}else{
						l = GoalsDirector.GetNewReleaseGoal(mg.id);
					}
				}
			} else {
				// Goals returned for a failed goal are added in the same way.
				l = GoalsDirector.FailReleaseGoalList(mg.id);
			}
			if( l != null ){
				foreach( MasterGoal v in l ){
					// The goal's type indexes its group. A reference match gives the index of the
					// player-goal entry at the same position.
					for( int ii=0; ii < DApiReceiverData.masterGoals[v.type].items.Length; ii++ ){
						if( v == DApiReceiverData.masterGoals[v.type].items[ii] ){
							if( !CanViewItem( v, DApiReceiverData.playerData.playerGoals[v.type].items[ii] )) continue;
							AddGoalList( v, DApiReceiverData.playerData.playerGoals[v.type].items[ii], false );
						}
					}
				}

			}
			// The event is raised even when the returned list was null or empty.
			annouceRefresh();
		}
		// Rows added above are not in the grid's layout yet, so the slide limits are recomputed in
		// a coroutine.
		StartCoroutine ( PositionReset() );

		//////チュートリアル用処理開始//////
		TutorialAction();
		//////チュートリアル用処理終了//////


	}

	/// <summary>
	/// 被取得オブジェクト数を取得します。
	/// </summary>
	private IEnumerator PositionReset()
	{
		// Waits one frame before counting, so rows destroyed this frame have left the grid.
		yield return 0;

		_childCount = _grid.transform.childCount;

		MakeSlideControllerObject();
		InitializeSlideSetting();

		yield return 0;
		// A second frame passes before the layout runs, so the padding rows are placed as well.
		_grid.GetComponent<UIGrid>().Reposition();
	}
		
	
		
	/// <summary>
	/// 絶対 表示 最大数 3
	/// </summary>
	private void MakeSlideControllerObject()
	{
		/// 被取得オブジェクト数を取得。
		_childCount = _grid.transform.childCount;
		
		// _childCount is the count before padding, so the slide limits use the real number of
		// goals. With 1 goal, 2 padding rows are added, named "20List01" and "20List02".
		if( _childCount < _max_number_of_widgets ){
		 	for( int idx = _childCount; idx < _max_number_of_widgets; idx++ ){
		
				GameObject obj	= Instantiate (_goalList) as GameObject; 
				obj.GetComponent<GoalListMaker>().MakeGameObjectInvisible();
				obj.name		= "20" + "List" + string.Format("{0:d2}", idx );
				obj.transform.parent	= _grid.transform;
				obj.transform.localPosition = new Vector3(0, 0, 0);
				obj.transform.localRotation = new Quaternion(0, 0, 0, 0);
				obj.transform.localScale = new Vector3(1, 1, 1);
				
				// The copy loses the UIPanel component it carried from the template.
				Destroy( obj.GetComponent<UIPanel>() );
			}
		}
	}
	
	/// <summary>
	/// チュートリアル用の処理です。進行に応じたフラグを変更しています。
	/// </summary>
	private void TutorialAction(){
		//////チュートリアル用処理開始//////
		if(TutorialController.InTutorialNow()){
			switch(TutorialController.GetCurrentTutorialEvent()){
				case TutorialEvent.COMPLETE_GOAL_20:
				case TutorialEvent.COMPLETE_GOAL_30:
					// Hides the arrow and raises the count from 3 to 4, which lets CloseDialog go
					// past its early return.
					if(TutorialController.tutorialCount == 3){
						MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);
						TutorialController.tutorialCount++;
					}
					break;
			}
		}
		//////チュートリアル用処理終了//////

	}
	

	/// <summary>
	/// 解放目標が検索条件に合致するかを判定します。
	/// viewTypeによってFEATUREモードのときの条件もここで検査しています。
	/// </summary>
	private bool CanViewItem( MasterGoal mg, PlayerGoalInfo pg )
	{
		// An eraId of 0 matches any era.
		if( DApiReceiverData.playerData.nowEraId == mg.eraId || 0 == mg.eraId) {
			if( CalcPlayerLv.CalcLv() >= mg.level ) {
				// && binds tighter than ||, so this reads as (ALL and feature 0) or (FEATURE and
				// feature 1).
				if( viewType == SortType.ALL && mg.feature == 0 || viewType == SortType.FEATURE && mg.feature == 1 ){
						// A goal with finish 2 is shown without the failure and time-window
						// checks.
						if( pg.finish == 2 ) {
							return true;
						}
	 					if( GoalsDirector.CheckFailGoal(mg)){
							if( !GoalsDirector.CheckLimitedGoal(mg) || GoalsDirector.LimitedTimeAppear(mg) ){
								if( !GoalsDirector.CheckEventLimitedGoal(mg) || GoalsDirector.EventLimitedTimeAppear(mg) ){	
									// Other goals must pass all three checks, and finish 1 hides
									// them. For example, finish 0 inside its time window is shown.
									if( pg.finish != 1 ) {
										return true;
									}
								}
							}
						}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// FEATUREモードからALLモードに、あるいはその逆に、目標のリスト一覧を入れ替えるメソッドです。
	/// </summary>
	private IEnumerator Change( SortType type )
	{
		viewType = type;
		Refresh();
		// Destroy takes effect at the end of the frame, so rebuilding is delayed one frame to keep
		// the old rows from being counted with the new ones.
		yield return 0;
		MakeGoalList( viewType );
		
		if( type == SortType.ALL ){
			allButton.SendMessage( "ChangeColor", false );
			// The button for the view already shown has its collider turned off, so it cannot be
			// pressed again.
			allButton.collider.enabled = false;
			featureButton.SendMessage( "ChangeColor", true );
			featureButton.collider.enabled = true;

			allLabel.transform.parent.gameObject.SetActive( false );
			progress.enabled = false;
			// In ALL view, the FEATURE button's badge shows the FEATURE clear count (egg rewards
			// included) and is hidden at 0.
			featureLabel.transform.parent.gameObject.SetActive( featureClearNo != 0 );	
			featureLabel.text = featureClearNo.ToString();
		} else {
			allButton.SendMessage( "ChangeColor", true );
			allButton.collider.enabled = true;
			featureButton.SendMessage( "ChangeColor", false );
			featureButton.collider.enabled = false;

			// In FEATURE view, the ALL badge shows the cleared count if there is one. Otherwise it
			// shows "!" for new goals. For example, 0 cleared and 2 new gives "!".
			bool active = ( ( allClearNo != 0 || allNewNo != 0 ) );
			allLabel.transform.parent.gameObject.SetActive( active );
			featureLabel.transform.parent.gameObject.SetActive( false );

			if( active ){
				if( allClearNo != 0 ){
					allLabel.text = allClearNo.ToString();
				} else {
					if( allNewNo != 0 ){
						allLabel.text = "!";
					}
				}
			}

			// The progress sprite is shown only when there are ALL goals to show and the badge is
			// hidden.
			progress.enabled = ( allAppearNo != 0 && !active );
		}

	}
	
	/// <summary>
	/// 各モードで表示可能な目標リストの数をあらかじめカウントするメソッドです。
	/// GoalsDirector.CheckFailGoalないの処理と被ります。
	/// </summary>
	private void CountBudgeNumber( MasterGoal mg, PlayerGoalInfo pg )
	{
				
		// These conditions repeat CanViewItem's era and level checks, add CheckReleaseGoal, and do
		// not depend on the view.
		if( DApiReceiverData.playerData.nowEraId == mg.eraId || 0 == mg.eraId ) {
			
			if( CalcPlayerLv.CalcLv() >= mg.level ) {
				if( GoalsDirector.CheckReleaseGoal( mg.parentId ) ){
 					if( GoalsDirector.CheckFailGoal(mg)){
						if( !GoalsDirector.CheckLimitedGoal(mg) || GoalsDirector.LimitedTimeAppear(mg) ){
							if( !GoalsDirector.CheckEventLimitedGoal(mg) || GoalsDirector.EventLimitedTimeAppear(mg) ){								
								if( pg.show == 0 && mg.feature == 0 ){
									allNewNo++;
								}
								
								// Counts shown, unfinished (finish is not 1) ALL goals, except
								// those with types 75, 76 and 78.
								if( mg.type != 75 && mg.type != 76 && mg.type != 78 && pg.show != 0 && mg.feature == 0 && pg.finish != 1 ) {
									allAppearNo++;
								}
							}
						}

						// Clear counts need only the release and failure checks, not the time
						// windows.
						if( pg.finish == 2 ) {
							if( mg.feature == 1 ){
								featureClearNo++;
							} else {
								allClearNo++;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// otherPlayerDataからダウンロードした目標情報と、masterGoalからダウンロードした目標の評定情報を加味し
	/// 表示すると判定された目標をリストオブジェクトを生成元に生成した上でスライドリストに配置します。
	/// </summary>
	private void AddGoalList( MasterGoal mg, PlayerGoalInfo pg, bool eggSpeedUpGoal )
	{
		GameObject obj	= Instantiate(_goalList) as GameObject;
		obj.SetActive( true );

		// The finish value also sets the first digit of the row name below.
		obj.GetComponent<GoalListMaker>().Initalize(mg,pg,eggSpeedUpGoal);
		
		string name;
		if( pg.finish == 0 ){
			name = "1";		//1・・・上までに表示するため
		} else {
			name = "0";		//0・・・下に表示するため
		}
		name += string.Format("{0:d3}{1:d2}",mg.priority, mg.level);	// 優先エリア(3) + レベル(2)
		// For finish 0, priority 5, level 12 and id 42, the name is "100512List042": first the
		// finish digit, then priority in three digits, level in two, and id in three.
		obj.name		= string.Format("{0}List{1:d3}", name, mg.id);
		obj.transform.parent	= _grid.transform;
		obj.transform.localPosition = new Vector3(0, 0, 0);
		obj.transform.localRotation = new Quaternion(0, 0, 0, 0);
		obj.transform.localScale = new Vector3(1, 1, 1);

		// The copy loses the UIPanel component it carried from the template.
		Destroy( obj.GetComponent<UIPanel>() );
	}
	

	public void Refresh()
	{
		// Every child of the grid is destroyed, padding rows included. The transform check only
		// writes a log line.
		foreach( Transform child in _grid.transform ){
			if ( base.transform == child.transform ) {
				DebugPlayMode.Log("me");
			}
			Destroy( child.gameObject );
		}

		// The scroll offset is cleared, so the new list starts at the top within fresh limits.
		_uipanel.transform.localPosition= _uipanel_initial_position;
		_uipanel.clipRange				= _uipanel_initial_cliprange;
	}
}
