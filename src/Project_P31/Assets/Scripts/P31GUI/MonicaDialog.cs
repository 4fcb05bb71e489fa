/*
 * Fills the reward dialog with the character sprite, a header icon and a subject line, for a
 * completed goal, a return from exploration, or a newly opened area. The goal and exploration
 * overloads first set sprites through Initalize(Type), then fetch a reward list from RewardManager
 * into _reward. ShowReward then writes that list into the icon and value slots and passes it to
 * RewardManager.GetReward. The area overload sets everything itself and hides the reward section.
 */
using UnityEngine;
using System.Collections.Generic;

//　報酬,ゴール達成時にでるダイアログクラス
public class MonicaDialog : Dialog {

	public enum Type{
		goal,
		explore,
		Expansion
	}

	public UISprite _monica;
	public UISprite _dialogIcon;
	[SerializeField]
	public UISprite[] _rewardIcon;
	[SerializeField]
	public UILabel[] _rewardWord;
	public UILabel _lvupWard;	// 追加しないで表示
	public GameObject _rewardRoot;
	public GameObject _lvupRoot; // (操作上全体非アクティブしにくいため取得
	public UILabel _subject;
	public Transform _wardBg;

	private List<RewardManager.Reward> _reward = new List<RewardManager.Reward>();

	/// <summary>
	/// This array is indexed by Type: goal 0, explore 1, Expansion 2.
	/// </summary>
	public readonly string[] ICON_NAME = {
		"icon_dlg_goalcomplete",
		"icon_dlg_great",
		"icon_dlg_newland"
	};
	public static readonly string[] EXPLORE_REWARD_ICONNAME = {
		"icon_dlg_good",		// グッドのアイコンぱす
		"icon_dlg_great",
		"icon_dlg_awesome"};
	
	public static readonly string[] EXPLORE_REWARD_WARD = {
		"got an EGG!",
		"got a RARE EGG!",
		"got a SUPER EGG!"};


	// 初期化
	public void Initalize(Type type)
	{
		this.SetAnchorCamera(Page_Kind.MAIN);

		switch(type){
		case Type.goal:
			SoundManager.PlaySE(SoundManager.SE_TYPE.GOAL_COMPLETE);
			_monica.spriteName = "icon_dlg_monica00";
			_lvupRoot.SetActive(false);
			break;
		case Type.explore:
			_monica.spriteName = "icon_dlg_monica00";
			_lvupRoot.SetActive(false);
			break;
		default:
			break;
		}

		// Only the goal icon has language variants; goal in Japanese becomes
		// "icon_dlg_goalcomplete_jp", and any other language gets "_en".
		if( type != Type.goal){
			_dialogIcon.spriteName = ICON_NAME[(int)type];
		}
		else{
			_dialogIcon.spriteName = ICON_NAME[(int)type] + ((Localization.instance.currentLanguage == "Japanese")? "_jp": "_en");
		}

		_monica.MakePixelPerfect();
		_dialogIcon.MakePixelPerfect();
	}

	//アイコンの差し替え
	//  ゴール
	public void Initalize(DinosaurLib.MasterGoal ma)
	{
		Initalize(Type.goal);
		SetGoalReward(ma);
		ShowReward();
	}

	//  領域解放
	public void Initalize(DinosaurLib.ExpandCondition ec)
	{
		this.SetAnchorCamera(Page_Kind.MAIN);
		_rewardRoot.SetActive(false);
		_monica.spriteName = "icon_dlg_monica00";
		_subject.text = ec.name;
		// 解放条件が現在は、報酬表示位置にあるためここで
		_lvupWard.text = ec.completeInfo.Replace("<br>","\n");
		_dialogIcon.spriteName = ICON_NAME[2];

		_monica.MakePixelPerfect();
		_dialogIcon.MakePixelPerfect();
	}

	//　キャンプに帰ってきたとき
	public void Initalize(int rewardRank)
	{
		Initalize(Type.explore);
		SetExploreReward(rewardRank);
		ShowReward();
	}

	//報酬表示処理(探索)
	private void SetExploreReward(int rewardRank)
	{
		// An out-of-range rank shows an error subject and fetches no rewards, leaving _reward as
		// it was before ShowReward runs.
		if( rewardRank < 1 || rewardRank > 3 ){
			_subject.text = "RewardError" + rewardRank;
			_dialogIcon.spriteName = EXPLORE_REWARD_ICONNAME[0];
		}
		else{
			// 表示文章切り替え
			switch( rewardRank){
				case 1:
				_subject.text = Localization.instance.Get ("ExploreRewardGoodText");
				break;
				case 2:
				_subject.text = Localization.instance.Get ("ExploreRewardGreatText");
				break;
				default:
				_subject.text = Localization.instance.Get ("ExploreRewardAwesomeText");
				break;
			}
			// アイコン切り替え
			_dialogIcon.spriteName = EXPLORE_REWARD_ICONNAME[rewardRank -1 ];
			this._reward = RewardManager.GetExploreCampReward(rewardRank, CalcPlayerLv.CalcLv(), DinosaurLib.DApiReceiverData.playerData.nowEraId);
		}
	}

	//報酬表示処理(ゴール)
	private void SetGoalReward(DinosaurLib.MasterGoal mg){
		this._reward = RewardManager.GetGoalReward(mg);
		// Slots beyond the reward count are destroyed, so only the used ones remain; with two
		// rewards, the third icon and label are removed.
		switch( _reward.Count )
		{
			case 1:
			Destroy(this._rewardIcon[1].gameObject);
			Destroy(this._rewardIcon[2].gameObject);
			Destroy(this._rewardWord[1].gameObject);
			Destroy(this._rewardWord[2].gameObject);
			break;

			case 2:
			Destroy(this._rewardIcon[2].gameObject);
			Destroy(this._rewardWord[2].gameObject);
			break;

			case 3:
			break;

			default:
			DebugPlayMode.LogError("Goal reward error!");
			return;
		}
		_subject.text = mg.completeCaption;
	}

	//共通報酬処理(ゴール時報酬)
	private void ShowReward()
	{
		int incrimentKey = 0;
		foreach( var me in this._reward)
		{
			// アイコン差し替え
			switch( me.type )
			{
				case RewardManager.Reward.Type.coin:
				this._rewardIcon[incrimentKey].spriteName = "icon_main_coins";
				break;

				case RewardManager.Reward.Type.exp:
				this._rewardIcon[incrimentKey].spriteName = "icon_main_ex";
				break;

				case RewardManager.Reward.Type.food:
				this._rewardIcon[incrimentKey].spriteName = "icon_main_foods";
				break;

				case RewardManager.Reward.Type.jewel:
				this._rewardIcon[incrimentKey].spriteName = "icon_main_jewels";
				break;
			}

			_rewardIcon[incrimentKey].MakePixelPerfect();

			// 値差し替え
			_rewardWord[incrimentKey].text = string.Empty + string.Format("{0:#,0}", me.value);
			// Slots are filled in list order, so the nth reward uses icon and label slot n.
			incrimentKey++;
		}

		RewardManager.GetReward(this._reward);
	}

	// ダイアログを閉じる
	private void CloseDialog()
	{
		base.CloseDialog();
	}

}
