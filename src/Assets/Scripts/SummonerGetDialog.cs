/*
 * Anchors to the summoner page and, on a "yes" press while ActionManager.action is clear, calls
 * SummonerGUI.MGetReward.
 */
using UnityEngine;

public class SummonerGetDialog : Dialog
{
    public void Initialize()
    {
        SetAnchorCamera(Page_Kind.SUMMONER);
    }

    /// <summary>
    /// Neither closes this dialog nor acts on other button names.
    /// </summary>
    private void ButtonMessageReceiver(string buttonName)
    {
        if (ActionManager.action)
        {
            return;
        }

        if (buttonName == "yes")
        {
            SummonerGUI.summonerGUI.MGetReward();
        }
    }
}
