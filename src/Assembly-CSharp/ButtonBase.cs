/*
 * Gives a UI button press feedback and routes its clicks. While held, it darkens every child
 * widget and enlarges its box collider by _buttonBairitsu, then restores both on release. On click
 * it plays a sound chosen by the object's name and sends that name to _root as
 * ButtonMessageReceiver. Widget colors are captured in Start and reused as the base for each tint,
 * and Awake records the collider size that the press scaling works from.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>  
/// ボタン処理クラス  
/// 独自命令系統  
/// </summary>  
public class ButtonBase : MonoBehaviour
{
    /// <summary>
    /// Multiplied component-wise into each stored color: white (1,1,1,1) becomes (0.4,0.4,0.4,1)
    /// while pressed with alpha unchanged, and normalColor leaves the stored color as it is.
    /// </summary>
    protected static Vector4 pushColor = new Vector4(0.4f, 0.4f, 0.4f, 1f);
    protected static Vector4 normalColor = new Vector4(1f, 1f, 1f, 1f);

    /// <summary>
    /// ボタンを押した時の倍率
    /// </summary>
    public static float _buttonBairitsu = 1.5f;

    /// <summary>  
    /// ルートObject  
    /// </summary>  
    public GameObject _root;

    /// <summary>  
    /// 各マテリアルの色  
    /// </summary>  
    protected List<Color> imageColor = new List<Color>();

    /// <summary>  
    /// ダウンフラグ  
    /// OnHoverを検知する為の変数  
    /// </summary>  
    protected bool press = false;
    protected bool hover = false;
    protected Vector3 _buttonSize;

    /// <summary>
    /// Records the collider's unscaled size. OnPress scales from this value and restores it, so it
    /// must be taken before the first press enlarges the collider.
    /// </summary>
    void Awake()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if( box != null )
        {
            _buttonSize = box.size;
        }
    }
    protected UIWidget [] widget;

    /// <summary>  
    /// 初期化処理  
    /// </summary>  
    protected void Start()
    {
        ColorRegister();
    }

    /// <summary>  
    /// クリック時  
    /// ボタンメッセージ送信  
    /// </summary>  
    protected void OnClick()
    {
        // Clicks are ignored while ActionManager.action is set, so neither the sound nor the
        // message goes out.
        if (ActionManager.action) return;

        SelectSound();
        SendButtonMessage();
    }

    /// <summary>  
    /// ボタン押した状態を検知する為のEvent  
    /// </summary>  
    /// <param name="isDown">  
    /// Up = false  
    /// Down = true  
    /// </param>  
    protected void OnPress(bool isDown)
    {
        // ボタン押した状態を検知  
        // UI所定の動作  
        press = isDown;

        ChangeColor(isDown);

        if( isDown ){
            BoxCollider col = GetComponent<BoxCollider>();
            if( col != null ){
                // Enlarging the hit area while held lets the finger drift without leaving the
                // button; for example, a 100x40 collider becomes 150x60.
                col.size = _buttonSize * _buttonBairitsu;
            }
        }
        else{
            BoxCollider col = GetComponent<BoxCollider>();
            if( col != null ){
                col.size = _buttonSize;
            }
        }
    }

    /// <summary> 
    /// ボタン押さえた後に触れてる状態を検知する為のEvent 
    /// </summary> 
    /// <param name="hover"> 
    /// 触れてない状態 = false 
    /// 触れてる状態 = true 
    /// </param> 
    protected void OnHover(bool hover)
    {
        // ボタンが押された状態時のみ  
        if (this.press)
        {
            // Acts only while held: sliding off restores the normal colors and sliding back
            // darkens them again.
            ChangeColor(hover);
        }
    }

    /// <summary>  
    /// 適応されたObjectにActiveを送る  
    /// </summary>  
    public void SendButtonMessage()
    {
        if (_root)
        {
            // The receiver on _root switches on this object name, so renaming a button changes
            // which action it triggers; nothing is sent when _root is unset.
            _root.SendMessage("ButtonMessageReceiver", gameObject.name);
        }
    }

    /// <summary>  
    /// 各マテリアルの色登録  
    /// </summary>  
    public void ColorRegister()
    {
        imageColor.Clear();
        widget = GetComponentsInChildren<UIWidget>();
        if (widget.Length == 0) return;

        foreach( UIWidget w in widget ){
            imageColor.Add(w.color);
        }
    }

    /// <summary>  
    /// ボタンの色変更  
    /// OnPressとOnHoverから呼ばれる  
    /// </summary>  
    /// <param name="isDown">  
    /// Up = false  
    /// Down = true  
    /// </param>  
    public void ChangeColor(bool isDown)
    {
        // Re-captures colors when none are stored or the child widget count no longer matches,
        // keeping imageColor[i] paired with widget[i] in the loop below.
        if (imageColor.Count == 0 || widget.Length != imageColor.Count ) ColorRegister();

        int i = 0;
        foreach( UIWidget w in widget ){
            if (isDown)
            {
                w.color = imageColor[i++] * pushColor;
            }
            else
            {
                w.color = imageColor[i++] * normalColor;
            }
        }
    }

    protected void SelectSound(){
        if (gameObject.name == "sell") {
            SoundManager.PlaySE (SoundManager.SE_TYPE.SELL_BUTTON, false, 1);
        }else if(gameObject.name == "goal"){
            SoundManager.PlaySE (SoundManager.SE_TYPE.GOAL_BUTTON, false, 1);
        }else if(gameObject.name == "Collection"){
            SoundManager.PlaySE (SoundManager.SE_TYPE.COLLECTION_BUTTON, false, 1);
        } else {
            SoundManager.PlaySE (SoundManager.SE_TYPE.OBJECT_SELECT, false, 1);
        }
    }
}
