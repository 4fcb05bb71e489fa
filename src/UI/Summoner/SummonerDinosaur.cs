/*
 * Shows one summonable dinosaur on the summoner page and sends its buttons on to SummonerGUI.
 * Initalize stores the data and the master, then fills in the icon, name and price. It hides the
 * summon button when status is 1. The summon type decides the path. Buying takes coins from the
 * current era or takes jewels, then asks SummonerGUI for the reward. Invites count friend ids
 * until summonValue is reached.
 */
using DinosaurLib;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サモナーページの期間限定恐竜（3体のうちの1体）
/// コイン・ジュエルで召喚する（SummonerBuyDialog）か、Facebookの友達を招待して召喚する
/// </summary>
public class SummonerDinosaur : MonoBehaviour
{
    // summonType: MasterSummoner.Banner.COIN = コイン, 友達招待 = 2, それ以外 = ジュエル
    private const int SUMMON_TYPE_INVITE = 2;

    public SummonerDinosaurData cData;
    public MasterSummonerDinosaur cMaster;

    public UISprite _dinosaurIcon;
    public UILabel _dinosaurName;
    public UISprite _valueIcon;
    public UILabel _value;
    public GameObject _button;

    public void Initalize(SummonerDinosaurData data, MasterSummonerDinosaur master)
    {
        cData = data;
        cMaster = master;
        // Master ids start at 1, so dinosaurMasId 7 reads dinosaurMasters[6].
        MasterDinosaur dinosaurMaster = DApiReceiverData.dinosaurMasters[cMaster.dinosaurMasId - 1];
        _dinosaurIcon.spriteName = Dinosaur.DinosaurIconName(dinosaurMaster.id, Dinosaur.Generation.GENERATION_1ST);
        _dinosaurName.text = dinosaurMaster.name;
        SetValue();
        if (cData.status == 1)
        {
            // 召喚済み
            _button.SetActive(false);
        }
    }

    /// <summary>
    /// Button names other than summon and info do nothing.
    /// </summary>
    private void ButtonMessageReceiver(string buttonName)
    {
        switch (buttonName)
        {
            case "summon":
                if (IsInvite())
                {
                    SummonerGUI.summonerGUI.MInviteFriend(this);
                }
                else
                {
                    SummonerGUI.summonerGUI.MakeSummonerBuyDialog(this);
                }
                break;
            case "info":
                SummonerGUI.summonerGUI.SetDinosaurInfoDialog(cMaster.dinosaurMasId);
                break;
        }
    }

    /// <summary>
    /// コインかジュエルを払って召喚し、報酬としてページに渡す
    /// </summary>
    public void BuySummoner()
    {
        // COIN takes from the current era's slot, so era 3 uses coins[2]. Every other type is
        // charged in jewels.
        if (cMaster.summonType == MasterSummoner.Banner.COIN)
        {
            DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId - 1] -= cMaster.summonValue;
        }
        else
        {
            DApiReceiverData.playerData.statusInfo.jewels -= cMaster.summonValue;
        }
        SummonerGUI.summonerGUI.MReward(cData, cMaster);
    }

    /// <summary>
    /// 期間終了: 召喚ボタンを外す
    /// </summary>
    public void RemoveButton()
    {
        Destroy(_button);
    }

    /// <summary>
    /// 招待した友達を数え、必要な人数に届いたら召喚する
    /// </summary>
    public void SetSendData(List<string> friendIds)
    {
        foreach (string id in friendIds)
        {
            SummonerGUI.SetSendFrinedList(id);
        }
        // Adds one per id passed, so repeated ids count again. For example, 3 already sent plus 2
        // new reaches 5 of 5 and gives the reward.
        cData.sendValue += friendIds.Count;
        SetValue();
        if (cData.sendValue >= cMaster.summonValue)
        {
            SummonerGUI.summonerGUI.MReward(cData, cMaster);
        }
    }

    /// <summary>
    /// The invite type is the local constant 2, not a MasterSummoner.Banner value.
    /// </summary>
    private bool IsInvite()
    {
        return cMaster.summonType == SUMMON_TYPE_INVITE;
    }

    private void SetValue()
    {
        if (IsInvite())
        {
            _valueIcon.spriteName = "icon_main_friends";
            // Invite progress reads as sent over needed, for example "3/5".
            _value.text = cData.sendValue + "/" + cMaster.summonValue;
        }
        else
        {
            _valueIcon.spriteName = (cMaster.summonType == MasterSummoner.Banner.COIN) ? "icon_main_coins" : "icon_main_jewels";
            // The price uses thousands grouping, for example 1500 shows as "1,500".
            _value.text = string.Format("{0:#,0}", cMaster.summonValue);
        }
    }
}
