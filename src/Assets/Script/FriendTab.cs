/*
 * Tab button in a group that shares one static selection. The selected tab draws in front, gets
 * ChangeColor(false) and ignores taps; the other tabs sit behind and can be clicked. Start resets
 * the selection to Friends.
 */
using UnityEngine;

public class FriendTab : ButtonBase
{
	public enum Tab
	{
		Friends = 0,
		Invite = 1,
		Request = 2
	}

    private const int DEPTH_TOP     = 21;
    private const int DEPTH_TAB_BAR = 19;
    private const int DEPTH_BACK    = 18;
	

	public static Tab _selectTab;
	[SerializeField]
	private Tab _thisTab;
	
	[SerializeField]
	private UISprite _image;
	[SerializeField]
	private UILabel _label;

    

	// Use this for initialization
	private void Start ()
    {
        _selectTab = Tab.Friends;
        ColorRegister();
        SetTab();
	}

    public void SetTab()
    {
        if (_selectTab == _thisTab)
        {
            // Depths 20 and 21 put the selected tab above the tab bar at 19, and 17 and 18 put the
            // others below it.
            _image.depth = 20;
            _label.depth = DEPTH_TOP;
            ChangeColor(false);
            this.collider.enabled = false;
        }
        else
        {
            _image.depth = 17;
            _label.depth = DEPTH_BACK;
            ChangeColor(true);
            this.collider.enabled = true;
        }
    }

    protected void OnPress(bool isDown)
    {
        if (isDown)
        {
            BoxCollider col = this.GetComponent<BoxCollider>();

            if (col != null)
            {
                // While pressed, the collider grows by _buttonBairitsu; it returns to the original
                // size on release.
                col.size = this._buttonSize * ButtonBase._buttonBairitsu;
            }
        }
        else
        {
            BoxCollider col = this.GetComponent<BoxCollider>();

            if (col != null)
            {
                col.size = this._buttonSize;
            }
        }
    }

    protected void OnHover(bool hover)
    {
    }
}
