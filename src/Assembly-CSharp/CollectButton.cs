/*
 * Collect button that shows a pot's saved coins as "$" plus CoinDigit. It forwards clicks by its
 * object name to the selection object's ButtonMessageReceiver unless an action is running or the
 * tutorial blocks it.
 */
using UnityEngine;

public class CollectButton : MainChoiseButton
{
    GameObject mainSelection;
    UILabel _coin;
    public void Initalize(GameObject parentedObject, UILabel coin)
    {
        mainSelection = parentedObject;
        _coin = coin;
        _coin.text = "$" + MainSelection.CoinDigit(0);
    }

    void OnClick()
    {
        if (ActionManager.action) return;
        CollectCoin();
    }

    void CollectCoin()
    {
        if (CheckTutorial())
        {
            mainSelection.SendMessage("ButtonMessageReceiver", gameObject.name);
        }
    }

    public void SettingSavingCoin( int iValue )
    {
        _coin.text = "$" + MainSelection.CoinDigit(iValue);
    }


    bool CheckTutorial()
    {

        // Outside the tutorial collecting is always allowed; inside it, only during the after-kids
        // event.
        if (TutorialController.InTutorialNow())
        {

            int nowEvent = TutorialController.GetCurrentTutorialEvent();

            switch (nowEvent)
            {

                // コインを回収した場合
                case TutorialController.EVENT_TUTORIAL_AFTER_KIDS:
                    return true;

                // ただ回収ボタンの近くを触っていた場合
                default:
                    return false;
            }
        }

        return true;
    }
}
