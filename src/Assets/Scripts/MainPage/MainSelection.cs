/*
 * Base class for the main-page selection menus. Subclasses call SetTitle, then SetButtonImage,
 * SetButtonName and SetButtonPostion for each button to build a row under the tween's transform.
 * SetButtonPostion advances _buttonNo, so passing _buttonNo each time lines the buttons up in
 * creation order. The class also provides SpawnAnimation to play the tween, helpers that fit label
 * widths and shorten coin counts, and the Button_Kind values that subclasses pass to their
 * tutorial checks.
 */
using UnityEngine;
using System.Collections;

/// ================================================================================ ///
/// <summary>
/// メイン選択メニューの基本クラス
/// </summary>
/// ================================================================================ ///
public class MainSelection : MonoBehaviour
{
    #region Field

    [SerializeField]
    protected UILabel _titleLabel;
    [SerializeField]
    protected Transform _titleBg;
    [SerializeField]
    protected Transform _titleRoot;

    [SerializeField]
    protected TweenPosition tweenPosition;

    /// <summary>
    /// Resources path of the button prefab that every subclass instantiates.
    /// </summary>
    protected const string buttonPrefabPath = "Prefab/MainPage/Button/MainSelectButton";

    readonly Vector3 TITLE_TEXT_SIZE = new Vector3(27, 27, 1);
    readonly Vector3 TITLE_TOPRIGHT_POSITION = new Vector3(-13, 170, 0);

    public const int BUTTON_WIDTH = 108;
    public readonly Vector3 BUTTON_TEXT_SCALE = new Vector3(21, 21, 1);
    public readonly Vector3 BUTTON_ICON_POSITION = new Vector3(11, -11, 0);
    public readonly Vector3 BUTTON_EGGS_ICON_POSITION = new Vector3(11, -11, 0);
    const float BUTTON_EGGS_IMAGE_RATE_OF_MAGNIFICATION = 1.2f;
    readonly Vector3 BUTTON_FIRST_POSITION = new Vector3(-121, 118, 0);
    const int BUTTON_PADDING = 10;
    public const int BUTTON_TEXT_WIDTH = 100;

    protected bool canAction = false;
    /// <summary>
    /// Number of buttons placed so far, and therefore the slot for the next one.
    /// </summary>
    protected int _buttonNo = 0;

    [SerializeField]
    protected UIAtlas _prefab;

    #endregion

    /// <summary>
    /// UIのアイコンを作ります
    /// </summary>
    /// <param name="buttonRootObject">UIを付けるボタン</param>
    /// <param name="useAtlas">UIで使うアイコン</param>
    /// <param name="imageName">アイコンの名前</param>
    protected void SetButtonImage(GameObject buttonRootObject, UIAtlas useAtlas, string imageName, bool egg = false)
    {
        // The icon is a new child named buttonIcon on the button's layer, drawn at depth 2,
        // pivoted top left and sized pixel perfect; egg icons are then scaled up by 1.2.
        GameObject uiObject = new GameObject();
        uiObject.name = "buttonIcon";
        uiObject.transform.parent = buttonRootObject.transform;
        uiObject.transform.localPosition = egg ? BUTTON_EGGS_ICON_POSITION : BUTTON_ICON_POSITION;
        uiObject.layer = buttonRootObject.layer;

        UISprite sprite = uiObject.AddComponent<UISprite>();
        sprite.atlas = useAtlas;
        sprite.spriteName = imageName;
        sprite.depth = 2;
        sprite.pivot = UIWidget.Pivot.TopLeft;
        sprite.MakePixelPerfect();

        if (egg) sprite.transform.localScale *= BUTTON_EGGS_IMAGE_RATE_OF_MAGNIFICATION;
    }

    /// <summary>
    /// ボタンを配置します
    /// </summary>
    /// <param name="button">ボタン</param>
    /// <param name="No">ボタンの数</param>
    protected void SetButtonPostion(GameObject button,int No)
    {
        button.transform.parent = tweenPosition.transform;
        button.transform.localScale = new Vector3(1f, 1f, 1f);
        // Button No sits 118 units (width 108 plus 10) left of the first position, so No 0 is at x
        // -121, No 1 at x -239 and No 2 at x -357.
        button.transform.localPosition = BUTTON_FIRST_POSITION + Vector3.left * (float)(BUTTON_WIDTH + 10) * (float)No;
        button.transform.localRotation = new Quaternion(0, 0, 0, 0);
        _buttonNo++;
    }

    /// <summary>
    /// ボタンメニューのタイトルを設定する
    /// </summary>
    /// <param name="title">タイトル</param>
    protected void SetTitle(string title)
    {
        _titleLabel.text = title;
        _titleLabel.transform.localScale = TITLE_TEXT_SIZE;

        // The background width is the label's scaled width plus 100, so a relative width of 4 at
        // scale 27 gives 208. The root then moves from the top-right anchor by half the background
        // scale, which turns width 208 and height 27 into (-117, 156.5).
        float titleSpriteWidth = _titleLabel.transform.localScale.x * _titleLabel.relativeSize.x + 100f;
        _titleBg.localScale
            = new Vector3(titleSpriteWidth,
            _titleLabel.transform.localScale.y, 1f);

        _titleRoot.localPosition = TITLE_TOPRIGHT_POSITION - _titleBg.localScale / 2;
    }

    /// <summary>
    /// パネルを削除する
    /// </summary>
    protected void RemoveButtonPanel()
    {
        UIPanel[] panels = GetComponentsInChildren<UIPanel>();
        foreach (UIPanel p in panels)
        {
            Destroy(p);
        }
    }

    /// <summary>
    /// ボタン名を変更する メインページのボタンの名前の管理はこれがやること
    /// </summary>
    protected void SetButtonName(GameObject buttonObject, string name)
    {
        UILabel label = buttonObject.GetComponentInChildren<UILabel>();
        label.text = name;

        SetTextSize(label, BUTTON_TEXT_WIDTH);
    }

    public static void SetTextSize(UILabel text, int textWidth)
    {
        // Only ever shrinks. When the scaled width exceeds textWidth, the x scale is divided by
        // the overflow ratio; for example, 150 wide against 100 gives a ratio of 1.5 and turns
        // scale 21 into 14, while y stays unchanged.
        if (text.relativeSize.x * text.transform.localScale.x > textWidth)
        {
            float dif = (text.relativeSize.x * text.transform.localScale.x) / textWidth;
            text.transform.localScale = new Vector3(text.transform.localScale.x / dif, text.transform.localScale.y, text.transform.localScale.z);
        }
    }

    public IEnumerator SpawnAnimation(bool spawn)
    {
        tweenPosition.Play(spawn);
        // Waits for the tween's duration, so a caller yielding on this resumes after the
        // animation.
        yield return new WaitForSeconds(tweenPosition.duration);
    }

    public static string CoinDigit(int num)
    {
        // Numbers below 10000 show with digit grouping. From 10000 up they are divided by 1000
        // with truncation and given a k suffix, so 12345 gives 12k.
        if (num < 10000)
        {
            return string.Format("{0:#,0}", num);
        }
        else
        {
            return string.Format("{0:#,0}", num / 1000) + "k";
        }
    }

    protected enum Button_Kind
    {
        INFO,
        SELL,
        MOVE,
        FINISH,
        UPGRADE,
        DINOSAUR,
        BUY_EGG,
        HATCH,
        COLLECT,
        BUY_ANOTHER,
        OK,
        CANCEL,
        MAKE_FOOD,
        BREED,
        EXPLORE,
        CHECK,
        OPTION,
        SHOP,
        FRIEND,
        HISTORY

    }
}
