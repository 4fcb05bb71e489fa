/*
 * Asks the player to confirm unlocking the food house's next research target, showing that food's
 * unlock cost. On "yes" it unlocks the food, closes the calling dialog if one is set, closes
 * itself and reselects the food house.
 */
using UnityEngine;
using DinosaurLib;

//ひらめきボタンが押されたときのダイアログ
public class ResearchDialog : Dialog {

    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel title, message;
    private FoodHouse foodhouse;
    private GameObject makeFoodsDialog;

    public void InitDialog(FoodHouse foodhouse, GameObject generationDialog)
    {
        this.foodhouse = foodhouse;
        this.makeFoodsDialog = generationDialog;
        //研究予定の次の研究対象のデータをもってくる
        MasterFood food = DApiReceiverData.masterFoods[this.foodhouse.cData.research];

        //カメラの設置
        SetAnchorCamera(Page_Kind.MAIN);
        //コメントの設置
        title.text = Localization.instance.Get("ResearchDialogTitle");
        message.text = string.Format(Localization.instance.Get("ResearchDialogText"), food.unlockCost);
        icon.spriteName = "icon_dlg_exclamation";
        icon.MakePixelPerfect();
    }

    /// <summary>
    /// OKを押されたらくゆうが商品を買ってくれる
    /// </summary>
    /// <param name="buttonName"></param>
    void ButtonMessageReceiver(string buttonName){
        switch(buttonName){
            //購入を認める場合
            case "yes":
                foodhouse.UnlockFood();
                // The calling dialog may be absent, so it is checked before being closed.
                if(makeFoodsDialog) makeFoodsDialog.SendMessage("CloseDialog");//購入ユニットを開ける
                CloseDialog();
                StageDirectorWithServer.MSelectedObject("foodHouse");
                break;
        }
    }

}
