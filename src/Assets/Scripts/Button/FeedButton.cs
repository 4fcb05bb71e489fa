/*
 * Limits the feed button to one action per 0.5-second window. OnClick sends the button message
 * only while canFeedAction is true, then clears the flag. A coroutine started in OnEnable sets the
 * flag back every 0.5 s. OnPress forwards to the base press handling only while the flag is set,
 * so the button does not react to presses it will ignore.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// エサボタンクラス
/// </summary>
public class FeedButton : ButtonBase {

    private const float FEEDBUTTON_REPEATEDLY_TIME = 0.5f;

    private bool canFeedAction = true;

    //------------------------------------------------------
    // 初期化
    //------------------------------------------------------
    #region 初期化
    private void OnEnable()
    {
        // Unity stops this object's coroutines when it is disabled, so the loop is restarted on
        // every enable.
        StartCoroutine(ApplyFeedButton());
    }

    /// <summary>
    /// ボタン反応を一定時間ごとに有効にする
    /// </summary>
    /// <returns></returns>
    private IEnumerator ApplyFeedButton()
    {
        while (true)
        {
            //指定時間停止する
            yield return new WaitForSeconds(FEEDBUTTON_REPEATEDLY_TIME);

            //ボタンフラグを有効にする
            canFeedAction = true;
        }
    }
    #endregion

    //------------------------------------------------------
    // ボタンが押されたとき
    //------------------------------------------------------
    #region ボタン処理

    void OnClick()
    {
        //クリックしたとき
        if(canFeedAction == true)
        {
            //ボタンフラグを無効にする
            canFeedAction = false;

            //通信処理
            SendButtonMessage();
        }
    }

    void OnPress(bool isDown)
    {
        //ボタンを押したとき
        if (canFeedAction == true)
        {
            // Skipped while throttled, so no press response is shown for a click that will be
            // dropped.
            base.OnPress(isDown);
        }
    }
    #endregion
}
