/*
 * Sizes a progress bar and shows a fraction of it by moving its UIPanel's clip range over a
 * full-width foreground sprite. Init sets the background size, derives the foreground size,
 * applies the value and picks the sprite. After that, setting _finishProgress only moves the clip.
 */
using UnityEngine;

public class DinosaurProgressBar : MonoBehaviour {

    const int TOP_PATTING = 4;
    const int LEFT_PATTING = 4;
    const int TIPS_TOP_PATTING = 15;
    const int TIPS_LEFT_PATTING = 20;

    [SerializeField]
    Vector2 defaultSize = new Vector2(190, 21);

    static readonly Vector2 TIPS_PROGRESSBAR_SIZE = new Vector2(484,22);


    [SerializeField]
    UIPanel _panel;
    [SerializeField]
    Transform _Background;
    [SerializeField]
    Transform _foreground;

    Vector2 _fullSize;

    public enum PROGRESSBAR_COLOR
    {
        GREEN,
        BLUE,
        TIPS_GREEN,
    }

    /// <summary>
    /// Indexed by PROGRESSBAR_COLOR's int value, so the order must match the enum.
    /// </summary>
    readonly string[] PROGRESBAR_FORGROUND_SPRITE_NAME =
    {
        "icon_main_progressbar_foreground_green",
        "icon_main_progressbar_foreground_blue",
        "icon_tips_progressbar_foreground",
    };



    public float _finishProgress
    {
        get
        {
            return _panelValue;
        }
        set
        {
            SetProgress(value);
        }
    }
    float _panelValue;

    PROGRESSBAR_COLOR progressBarType;

    /// <summary>
    /// Standard bars use the background scale minus padding, e.g. the default 190 x 21 gives a 182
    /// x 17 foreground. Tips bars use the fixed 484 x 22 size whatever range is.
    /// </summary>
    public void Init(Vector2 range, float setValue, PROGRESSBAR_COLOR foregroundColor = PROGRESSBAR_COLOR.GREEN)
    {
        progressBarType = foregroundColor;
        _Background.localScale = new Vector3(range.x, range.y, 1);
        if(progressBarType == PROGRESSBAR_COLOR.TIPS_GREEN)
        {
            _fullSize = TIPS_PROGRESSBAR_SIZE;
        }
        else
        {
            _fullSize = new Vector2(_Background.localScale.x - LEFT_PATTING*2, _Background.localScale.y - TOP_PATTING);
        }
        _foreground.localScale = new Vector3(_fullSize.x, _fullSize.y, 1);
        _finishProgress = setValue;
        SetProgressBarColor(foregroundColor);
    }

	public void Init( float setValue, PROGRESSBAR_COLOR forgroundColor = PROGRESSBAR_COLOR.GREEN)
    {
        Init(new Vector2(defaultSize.x, defaultSize.y), setValue, forgroundColor);
    }

    public void SetProgressBarColor(PROGRESSBAR_COLOR progressBarColor)
    {
        _foreground.GetComponent<UISprite>().spriteName = PROGRESBAR_FORGROUND_SPRITE_NAME[(int)progressBarColor];
    }

	/// <summary>
	/// Clamps to 0..1, then shifts the clip centre left by the empty share of the width. For
	/// example, width 182 at 0.25 gives 91 - 136.5 = -45.5, plus 4 padding, so the clip window
	/// slides left by three quarters of the width.
	/// </summary>
	private void SetProgress(float setValue)
    {
        if (setValue > 1)
            setValue = 1;

        if (setValue < 0)
            setValue = 0;

        float offSetX = _fullSize.x / 2 - _fullSize.x * (1 - setValue);
        if (progressBarType == PROGRESSBAR_COLOR.TIPS_GREEN)
        {
            _panel.clipRange = new Vector4(offSetX + TIPS_LEFT_PATTING, _fullSize.y / -2 - TIPS_TOP_PATTING, _fullSize.x, _fullSize.y);
        }
        else
        {
            _panel.clipRange = new Vector4(offSetX + LEFT_PATTING, _fullSize.y / -2, _fullSize.x, _fullSize.y);
        }
        // The clamped value is what _finishProgress returns.
        _panelValue = setValue;
	}
}
