/*
 * Tells the player they lack coins, jewels or food, and on "yes" sends them to the matching shop
 * page. Initalize sets the icon, title and amount text, and keeps an optional dialog to close
 * alongside this one and an optional page to notify. ButtonMessageReceiver closes both dialogs,
 * then picks how to open the shop from the page kind held by the base Dialog: a message to the
 * stored page, a call on SummonerGUI or a coroutine on MainGUI.
 */
using UnityEngine;

public class ShortageDialog : Dialog
{
    public enum Value
    {
        coin,
        jewel,
        food
    }

    private const string TITLE_BASE = "Not enough";

    private const string WORD_1 = "You need ";

    private const string WORD_2 = ". Purchase";

    private const string WORD_3 = " in the shop.";

    [SerializeField] private UISprite _icon;

    [SerializeField] private UILabel _title;

    [SerializeField] private UILabel _word;

    [SerializeField] private GameObject _otherDialog;

    private Value _value;

    private GameObject _otherPage;

    /// <summary>
    /// other and otherPage are stored only when they test as live objects, so passing null keeps
    /// the previous values.
    /// </summary>
    public void Initalize(Value id, int num, GameObject other, Page_Kind pKind = Page_Kind.MAIN,
        GameObject otherPage = null)
    {
        if ((bool) other)
        {
            _otherDialog = other;
        }

        SetAnchorCamera(pKind);
        if ((bool) otherPage)
        {
            _otherPage = otherPage;
        }

        // Stored so ButtonMessageReceiver can pick the shop sort and tab name later.
        _value = id;
        switch (id)
        {
            case Value.coin:
                _icon.spriteName = "icon_dlg_notcoins";
                _title.text = Localization.instance.Get("CoinShortageTitle");
                _word.text = string.Format(Localization.instance.Get("CoinShortageText"), num);
                break;
            case Value.jewel:
                _icon.spriteName = "icon_dlg_notjewels";
                _title.text = Localization.instance.Get("JewelShortageTitle");
                _word.text = string.Format(Localization.instance.Get("JewelShortageText"), num);
                break;
            case Value.food:
                _icon.spriteName = "icon_dlg_notfoods";
                _title.text = Localization.instance.Get("FoodShortageTitle");
                _word.text = string.Format(Localization.instance.Get("FoodShortageText"), num);
                break;
        }
    }

    /// <summary>
    /// Only "yes" acts; any other name just returns, leaving the dialog open.
    /// </summary>
    private void ButtonMessageReceiver(string buttonName)
    {
        if (!(buttonName == "yes"))
        {
            return;
        }

        // The SLOTPAGE branch sends the lowercase name in text, the RESEARCH_PAGE and SUMMONER
        // branches use the Sort value in arg; the default case is reached only by a value outside
        // the three named ones.
        Shop.PageProperty.Sort arg;
        var text = string.Empty;
        switch (_value)
        {
            case Value.coin:
                arg = Shop.PageProperty.Sort.COIN;
                text = "coin";
                break;
            case Value.jewel:
                arg = Shop.PageProperty.Sort.JEWEL;
                text = "jewel";
                break;
            case Value.food:
                arg = Shop.PageProperty.Sort.FOOD;
                text = "food";
                break;
            default:
                arg = Shop.PageProperty.Sort.NOATTRIBUTE;
                break;
        }

        // The calling dialog, for example a storage upgrade or summon dialog, is closed before
        // this one so neither stays on screen over the shop.
        if ((bool) _otherDialog)
        {
            _otherDialog.SendMessage("CloseDialog");
        }

        CloseDialog();
        if (_pageKind == Page_Kind.SLOTPAGE)
        {
            _otherPage.SendMessage("SelectValueButton", text);
        }
        else if (_pageKind == Page_Kind.RESEARCH_PAGE)
        {
            _otherPage.SendMessage("SelectValueButton", arg);
        }
        else if (_pageKind == Page_Kind.HISTORY)
        {
            _otherPage.SendMessage("MakeShopPage");
        }
        else if (_pageKind == Page_Kind.COLLECTION_DETAIL)
        {
            _otherPage.SendMessage("MakeShopPage");
        }
        else if (_pageKind == Page_Kind.SUMMONER)
        {
            SummonerGUI.summonerGUI.MakeShopPage(arg);
        }
        else
        {
            // Pages with no branch of their own open the VALUES shop category with the chosen sort
            // through a MainGUI coroutine.
            MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MakeShopPage(Shop.PageProperty.Category.VALUES, arg));
        }
    }
}
