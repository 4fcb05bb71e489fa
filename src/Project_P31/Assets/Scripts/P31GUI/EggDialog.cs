/*
 * Shows the egg chosen from a nest with its dinosaur's name and icon, and turns the "place" and
 * "sell" button messages into nest actions. Initalize must run first, because it stores the egg
 * index and the nest that both actions read. While a tutorial runs, CheckTutorial lets only
 * placing through, and CloseDialog refuses to close at tutorial step 3.
 */
using UnityEngine;

//　恐竜の卵設置時にでるダイアログクラス
public class PlaceDialog : Dialog
{
	// チュートリアルの数
	private const int PLACE_TUTORIAL_COUNT = 3;
	
	[SerializeField]
	private UILabel _dinosaurName;
	
	[SerializeField]
	private UISprite _dinosaurIcon;

	// ドラッグ対象の情報
	private DinosaurLib.MasterDinosaur _eggs;
	private Nest _nest;
	
	// 配置する恐竜（卵）のID
	public int eggsID;

	public void Initalize(int id, Nest nest)
	{
		eggsID = id;
		int dinoId = nest.cEggs[id].cData.dinosaurMasId;
		// Master IDs start at 1 while the list starts at 0, so dinosaur ID 1 reads index 0.
		this._eggs = DinosaurLib.DApiReceiverData.dinosaurMasters[dinoId - 1];
		this._nest = nest;
		
		this._dinosaurName.text = this._eggs.name;		
		this._dinosaurIcon.spriteName = Dinosaur.DinosaurIconName(dinoId, Dinosaur.Generation.GENERATION_1ST);
		this._dinosaurIcon.MakePixelPerfect();
		
		this.SetAnchorCamera(Page_Kind.MAIN);
	}

	// フィールドへ配置するか、しないかのボタンメッセージ受け取り
	private void ButtonMessageReceiver(string buttonName)
	{
		switch (buttonName)
		{
		// During the tutorial at step 3, CheckTutorial(PLACE) moves the count to 4 before
		// CloseDialog runs, so the close is no longer blocked.
		case "place":
			
			// チュートリアル判定
			if(!CheckTutorial(Button_Kind.PLACE))
			    return;
			// フィールドへ配置する
			this.PlaceButtonAction();
			// ダイアログを閉じる
			this.CloseDialog();
			
			break;
		case "sell":
			
			// チュートリアル判定
			if(!CheckTutorial(Button_Kind.SELL))
			    return;
			// フィールドへ配置しない
			this.SellButtonAction();
			

			break;
		default:
			DebugPlayMode.LogError("No Reciever!");
			break;
		}
	}

	private void SellButtonAction()
	{
		// The price is half the buy price, rounded down by integer division, so 15 coins sells for
		// 7. This dialog stays open and is handed to the sell dialog.
		int sellCoin = this._nest.cEggs[eggsID].cMaster.coinsToBuy / 2;
		MainGUI.GetMainGUI().SetSellDialog(SellDialog.SellType.Egg, sellCoin, this.gameObject);
	}

	// フィールドへ配置
	private void PlaceButtonAction()
	{		
		// 卵をドラッグ状態へ
		_nest.MStartMoveDragon(this.eggsID);
	}
	
	// 卵の破棄
	private void SellDinosaur()
	{			
		_nest.MSellEgg( (uint)this.eggsID );
		_nest.MSleepObject();

		// ダイアログを閉じる
		this.CloseDialog();
	}

	// チュートリアル時の動作判定
	bool CheckTutorial(Button_Kind kind)
	{
		// すでにチュートリアルが終了しているならば、全て有効
		if( TutorialController.InTutorialNow() == false){
			return true;
		}

		bool ret = true;

		switch( kind )
		{

			// 売却不許可
			case Button_Kind.SELL:	
			case Button_Kind.CLOSE:
			ret = false;
			break;

			case Button_Kind.PLACE:
			
			// 矢印オフ
			MainGUI.GetMainGUI().tutorialArrow.gameObject.SetActive(false);

			// 進んでいなければ
			if(TutorialController.tutorialCount == PLACE_TUTORIAL_COUNT){
				TutorialController.tutorialCount++;
			}
			break;

			default:
			ret = false;
			break;
			
		}
		
		return ret;
	}

	// ダイアログを閉じる
	private void CloseDialog()
	{
		// 条件満たしていなければ、チュートリアル中では閉じられない
		if( CheckTutorial(Button_Kind.CLOSE) == false){
			if( TutorialController.tutorialCount == PLACE_TUTORIAL_COUNT){
				return;
			}
		}

		base.CloseDialog();
	}
}
