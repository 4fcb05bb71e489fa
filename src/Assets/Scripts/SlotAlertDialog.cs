/*
 * Shows one of three slot warnings and relays a "yes" press back to the slot object as a
 * ButtonMessageReceiver message. The kind chosen in Initalize sets the icon and text and, on
 * confirm, which message is sent and whether this dialog closes itself.
 */
using DinosaurLib;
using UnityEngine;

public class SlotAlertDialog : Dialog
{
    public enum DIALOG_KIND
    {
        PLAY_CANT_UPGRADE_NEST,
        CLOSE_IN_CLAIM_PRIZE,
        NEST_IS_FULL_CAN_UPGRADE_IN_CLAIM_PRIZE
    }

    [SerializeField] private UISprite _icon;

    [SerializeField] private UILabel _title;

    [SerializeField] private UILabel _word;

    [SerializeField] private GameObject _yes;

    [SerializeField] private GameObject _no;

    private DIALOG_KIND _kind;

    /// <summary>
    /// Jewel cost of the nest upgrade; it fills the upgrade text and is compared with the player's
    /// jewels on confirm.
    /// </summary>
    public int _needJewels;

    private GameObject _slotRoot;

    public void Initalize(GameObject selectObject, DIALOG_KIND dKind, int needJewels = 0)
    {
        _needJewels = needJewels;
        SetAnchorCamera(Page_Kind.SLOTPAGE);
        _slotRoot = selectObject;
        _kind = dKind;
        switch (_kind)
        {
            case DIALOG_KIND.PLAY_CANT_UPGRADE_NEST:
                _icon.spriteName = "icon_dlg_exclamation";
                _title.text = Localization.instance.Get("SlotAlertCautionTitle");
                _word.text = Localization.instance.Get("SlotAlertNoNestUpgradeText");
                break;
            case DIALOG_KIND.CLOSE_IN_CLAIM_PRIZE:
                _icon.spriteName = "icon_dlg_exclamation";
                _title.text = Localization.instance.Get("SlotAlertCautionTitle");
                _word.text = Localization.instance.Get("SlotAlertDropEggText");
                break;
            case DIALOG_KIND.NEST_IS_FULL_CAN_UPGRADE_IN_CLAIM_PRIZE:
                _icon.spriteName = "icon_dlg_upgrade";
                _title.text = Localization.instance.Get("SlotAlertNestUpgradeTitle");
                _word.text = string.Format(Localization.instance.Get("SlotAlertNestUpgradeText"), needJewels);
                break;
        }

        _icon.MakePixelPerfect();
    }

    /// <summary>
    /// Non-"yes" presses return without closing. CLOSE_IN_CLAIM_PRIZE and an affordable upgrade
    /// only send their message and leave this dialog open; the other outcomes close it right after
    /// sending.
    /// </summary>
    private void ButtonMessageReceiver(string buttonName)
    {
        if (!(buttonName == "yes"))
        {
            return;
        }

        switch (_kind)
        {
            case DIALOG_KIND.PLAY_CANT_UPGRADE_NEST:
                _slotRoot.SendMessage("ButtonMessageReceiver", "DialogPlay");
                CloseDialog();
                return;
            case DIALOG_KIND.CLOSE_IN_CLAIM_PRIZE:
                _slotRoot.SendMessage("ButtonMessageReceiver", "DialogClose");
                return;
            case DIALOG_KIND.NEST_IS_FULL_CAN_UPGRADE_IN_CLAIM_PRIZE:
                // Equal funds are enough: with _needJewels 50 and 50 jewels, DialogUpgrade is
                // sent.
                if (DApiReceiverData.playerData.statusInfo.jewels >= _needJewels)
                {
                    _slotRoot.SendMessage("ButtonMessageReceiver", "DialogUpgrade");
                    return;
                }

                _slotRoot.SendMessage("ButtonMessageReceiver", "DialogShortage");
                CloseDialog();
                return;
            default:
                return;
        }
    }
}
