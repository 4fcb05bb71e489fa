/*
 * Base class for pop-up dialogs. A subclass calls SetAnchorCamera, which registers the dialog with
 * the owning page to get a depth offset and plays a pop-in. CloseDialog plays the reverse,
 * releases that registration on the same page and destroys the object. Both animations scale the
 * root along a sine curve over about a quarter second, while fading the black backdrop, growing
 * its scale by the inverse factor and pinning its world position. Each animation calls
 * ActionManager.Finish when it ends. MakeStorageLevelStar lays out a row of level stars.
 */
using UnityEngine;
using System.Collections;

public class Dialog : MonoBehaviour {
	public enum Page_Kind{
		MAIN,
		SHOP,
		COLLECTION,
		HISTORY,
		TIPS,
		SLOTPAGE,
		RESEARCH_PAGE,
		COLLECTION_DETAIL,
		SUMMONER,
	}

	public struct TweenParameterIn
	{
		public TweenPosition po;
		public TweenScale	scl;
	}
	
	public struct TweenParameterLoop
	{
		public TweenScale	scl;
	}
	public enum Button_Kind
	{
		OK,
		NO,
		YES,
		PLACE,
		SELL,
		CLOSE,
		FOOD,
		FEED,
		NAME,
		MOVE,
	}
	[SerializeField]protected UIAnchor		_anchor;
	[SerializeField]protected GameObject	_rootObject;
	public UISprite							_bgBlack;
	/// <summary>
	/// depthSet makes SetAnchorCamera register the dialog and pop it up at most once. It also tells
	/// DeleteAnimation whether there is a registration to release.
	/// </summary>
	bool									depthSet = false;
	public Page_Kind						_pageKind;
	
	////////////////////////////////////////////////////////
	protected Vector3 _panelPosition = new Vector3(480,-320,0f);
	////////////////////////////////////////
	void Start()
	{
        if ((bool)_bgBlack)
        {
            _bgBlack.color = new Color(1, 1, 1, 0.686274505f);
            _bgBlack.transform.localScale = new Vector3(2000, 650, 0);
            _bgBlack.transform.localPosition = new Vector3(-1000, 325, 0);
        }
    }
	#region Anchor and Depth
	////////////////////////////////////////////////
	protected void SetAnchorCamera(Page_Kind pagekind = Page_Kind.MAIN)
	{
		_pageKind = pagekind;
		
		if(!depthSet)
		{
			depthSet = true;
			// The anchor uses the camera on this dialog's parent, so the parent must carry one.
			_anchor.uiCamera = transform.parent.camera;
			switch(_pageKind)
			{
			case Page_Kind.MAIN:
				_anchor.depthOffset = MainGUI.CreateDialog();
				break;
			case Page_Kind.SHOP:
				_anchor.depthOffset = ShopPage.CreateDialog();
				break;
			case Page_Kind.SLOTPAGE:
				_anchor.depthOffset = SlotGUI.CreateDialog();
				break;
			case Page_Kind.RESEARCH_PAGE:
				// RESEARCH_PAGE, and any kind without a case here, gets -1 and is never registered
				// with a page.
				_anchor.depthOffset = -1f;
				break;
			case Page_Kind.HISTORY:
				_anchor.depthOffset = HistoryGUI.CreateDialog();
				break;
			case Page_Kind.COLLECTION_DETAIL:
				_anchor.depthOffset = CollectionDetailGUI.CreateDialog();
				break;
			case Page_Kind.SUMMONER:
				_anchor.depthOffset = SummonerGUI.CreateDialog();
				break;
			default:
				_anchor.depthOffset = -1f;
				break;
			}
			StartCoroutine(PopUp());
		}
	}
	#endregion
	////////////////////////////
	private IEnumerator PopUp()
	{
		
		// Waiting one frame lets Start set the backdrop's color, scale and position before they
		// are captured as the end state.
		yield return 0;
		//////
		float pi = 0f;
		Vector3 scl = new Vector3(1f,1f,1f);
		Vector3 loc = _rootObject.transform.localPosition;
		Vector3 bgScl = _bgBlack.transform.localScale;
		Vector3 bgPos = _bgBlack.transform.position;
		Color bgColor = _bgBlack.color;
		// pi advances at 2π per second, so going from 0 to π/2 takes 0.25 s, while sin rises from
		// 0 to 1.
		while(pi < Mathf.PI / 2f)
		{
			pi += Mathf.PI * Time.deltaTime / 0.5f;
			float sin = Mathf.Sin(pi);
			// If a large frame step pushes pi past π, sin becomes zero or negative. The step is
			// skipped so the backdrop scale is never divided by zero or flipped.
			if(sin <= 0f)
			{
				continue;
			}
			_rootObject.transform.localScale = scl * sin;
			_bgBlack.color = bgColor * sin;
			_bgBlack.transform.localScale = bgScl / sin;
			_bgBlack.transform.position = bgPos;
			yield return 0;
		}
		
		// The last frame can overshoot, so the exact end values are written afterwards.
		_rootObject.transform.localScale = scl;
		_rootObject.transform.localPosition = loc;
		_bgBlack.color = bgColor;
		_bgBlack.transform.localScale = bgScl;
		_bgBlack.transform.position = bgPos;
		
		ActionManager.Finish();
	}
	////////////////////////////
	protected void CloseDialog()
	{
		SoundManager.PlaySE(SoundManager.SE_TYPE.CLOSE_BUTTON);
		StartCoroutine(DeleteAnimation());
	}
	////////////////////////////
	private IEnumerator DeleteAnimation()
	{
		
		//////
		float pi = Mathf.PI / 2f;
		Vector3 scl = new Vector3(1f,1f,1f);
		Vector3 loc = _rootObject.transform.localPosition;
		Vector3 bgScl = _bgBlack.transform.localScale;
		Vector3 bgPos = _bgBlack.transform.position;
		Color bgColor = _bgBlack.color;
		// This runs from π/2 to π, so sin falls from 1 toward 0 over another 0.25 s.
		while(pi < Mathf.PI)
		{
			pi += Mathf.PI * Time.deltaTime / 0.5f;
			float sin = Mathf.Sin(pi);
			if(sin <= 0f)
			{
				continue;
			}
			_rootObject.transform.localScale = scl * sin;
			_bgBlack.color = bgColor * sin;
			_bgBlack.transform.localScale = bgScl / sin;
			_bgBlack.transform.position = bgPos;
			yield return 0;
		}
		
		//////
		_rootObject.transform.localScale = Vector3.zero;
		_rootObject.transform.localPosition = loc + _panelPosition;
		_bgBlack.color = bgColor;
		_bgBlack.transform.position = bgPos;
		//////
		if(depthSet)
		{
			// These cases must match the ones in SetAnchorCamera so the same page releases the
			// dialog. Kinds that got -1 have nothing to release.
			switch(_pageKind)
			{
			case Page_Kind.MAIN:
				MainGUI.DeleteDialog();
				break;
			case Page_Kind.SHOP:
				ShopPage.DeleteDialog();
				break;
			case Page_Kind.SLOTPAGE:
				SlotGUI.DeleteDialog();
				break;
			case Page_Kind.HISTORY:
				HistoryGUI.DeleteDialog();
				break;
			case Page_Kind.COLLECTION_DETAIL:
				CollectionDetailGUI.DeleteDialog();
				break;
			case Page_Kind.SUMMONER:
				SummonerGUI.DeleteDialog();
				break;
			}
		}
		ActionManager.Finish();
		Destroy(gameObject);
	}
	////////////////////////////
	protected void MakeStorageLevelStar(DinosaurLib.MasterStorage ms, int level, UISprite star, bool info){
		// Makes one star per masterStorageStatus entry, lit when its index is below level; for
		// example, level 2 with 4 entries gives two lit stars and two unlit ones. Stars are 26
		// units apart, or 30 in the info layout.
		for(int i = 0; i < ms.masterStorageStatus.Length; ++i){
			UISprite st = Instantiate(star) as UISprite;
			// Each copy shares the template's parent. The template itself is not moved or changed.
			st.transform.parent = star.transform.parent;
			if(!info)
				st.transform.localPosition = star.transform.localPosition + new Vector3(i * 26, 0f, 0f);
			else
				st.transform.localPosition = star.transform.localPosition + new Vector3(i * 30, 0f, 0f);
			st.transform.localRotation = Quaternion.identity;
			st.spriteName = level > i ? "icon_dlg_staron" : "icon_dlg_staroff";
			st.MakePixelPerfect();
		}
	}
}
