/*
 * Asks the player to confirm summoning a dinosaur for the coin or jewel price in its master data,
 * then buys it or opens a shortage dialog. The banner type chosen in Initialize also decides on
 * confirm which currency is checked: coins for the current era, or the single jewel total.
 */
using DinosaurLib;
using UnityEngine;

public class SummonerBuyDialog : Dialog
{
    [SerializeField] private UILabel _word;

    private SummonerDinosaur parent;

    public UISprite dialogIcon;

    private const string WORD_JEWEL_FORMAT = "Do you want to summon this dinosaur for {0:#,0} jewels?";

    private const string WORD_COIN_FORMAT = "Do you want to summon this dinosaur for {0:#,0} coins?";

    public void Initialize(SummonerDinosaur parent)
    {
        this.parent = parent;
        SetAnchorCamera(Page_Kind.SUMMONER);
        if (parent.cMaster.summonType == MasterSummoner.Banner.COIN)
        {
            _word.text = string.Format(Localization.instance.Get("SummonerBuyCoinFormat"), this.parent.cMaster.summonValue);
            dialogIcon.spriteName = "icon_dlg_coins";
        }
        else
        {
            _word.text = string.Format(Localization.instance.Get("SummonerBuyJewelFormat"), this.parent.cMaster.summonValue);
            dialogIcon.spriteName = "icon_dlg_jewels";
        }

        dialogIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Presses are ignored while ActionManager.action is set, and any name but "yes" is ignored.
    /// </summary>
    private void ButtonMessageReceiver(string buttonName)
    {
        if (ActionManager.action)
        {
            return;
        }

        if (!(buttonName == "yes"))
        {
            return;
        }

        if (parent.cMaster.summonType == MasterSummoner.Banner.COIN)
        {
            // Equal funds suffice: a price of 500 with 500 coins buys the dinosaur.
            if (parent.cMaster.summonValue <= DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1])
            {
                parent.BuySummoner();
                CloseDialog();
                return;
            }

            // This gameObject is passed so the shortage dialog can close this one too when the
            // player goes to the shop.
            SummonerGUI.summonerGUI.SetShortageDialog(parent.cMaster.summonValue, gameObject, ShortageDialog.Value.coin);
        }
        else if (parent.cMaster.summonValue <= DApiReceiverData.playerData.statusInfo.jewels)
        {
            parent.BuySummoner();
            CloseDialog();
        }
        else
        {
            SummonerGUI.summonerGUI.SetShortageDialog(parent.cMaster.summonValue, gameObject, ShortageDialog.Value.jewel);
        }
    }
}
