/*
 * Base for shop pages. It holds shared prefab paths, sprite names and title positions, keeps the
 * root object and page property passed to Init, and tracks a static depth counter shared by
 * stacked shop dialogs.
 */
using UnityEngine;

public class ShopPage : MonoBehaviour
{
	public const string PREFAB_PATH_SHOP_ITEMCARD = "Prefab/Shop/ItemCard";
	public const string PREFAB_PATH_SHOP_DIALOG_INFO = "Prefab/Shop/ShopInfoDialog";
	public const string PREFAB_PATH_SHOP_DIALOG_OK = "Prefab/Shop/ShopOkDialog";
	public const string PREFAB_PATH_SHOP_DIALOG_FINISH = "Prefab/Shop/ShopFinishDialog";
	public const string PREFAB_PATH_SHOP_DIALOG_SHORTAGE = "Prefab/Shop/ShopShortageDialog";

	public const string OKDIALOG_SENTENCE_NEST = "Not enough room in your nest.";
	public const string OKDIALOG_SENTENCE_EXPANSION = "You have not finished previous\nexpansion.";

	public enum EraPosition
	{
		SHOP_MENU,
		SHOP_CATEGORY
	};

	public readonly Vector3[] POSITION_TITLE_ERA =
	{
		new Vector3(-116f, 246f, 0f), // SHOP_MENU
		new Vector3(-116f, 252f, 0f)  // SHOP_CATEGORY
	};

	/// <summary>
	/// Indexed by era id minus one, as ShopMenu does.
	/// </summary>
	public readonly string[] STRING_SPRITE_NAME_TITLE_ERA =
	{
		PREFIX_ICON_SHOP + "triassic",
		PREFIX_ICON_SHOP + "jurassic",
		PREFIX_ICON_SHOP + "cretaceous" 
	};

	public readonly string[] STRING_SPRITE_NAME_TITLE_CATEGORY =
	{
		PREFIX_ICON_SHOP + "values", 
		PREFIX_ICON_SHOP + "eggs", 
		PREFIX_ICON_SHOP + "habitats", 
		PREFIX_ICON_SHOP + "decorations", 
		PREFIX_ICON_SHOP + "factory", 
		PREFIX_ICON_SHOP + "expansions"
	};


	/// <summary>
	/// Being static, this is set before the instance arrays above are built, even though it is
	/// declared below them.
	/// </summary>
	static string PREFIX_ICON_SHOP = "icon_shop_";


	[SerializeField]
	protected UIAnchor _rootAnchor;
	protected GameObject _root;
	protected Shop.PageProperty _property;
		
	/// <summary>
	/// Starts at 1, so a CreateDialog before any Init still resets it to 0 first.
	/// </summary>
	public static int DEPTH_OFF_SET = 1;
		
	/// <summary>
	/// Must run before subclasses forward messages to _root; it also resets the shared dialog depth
	/// to 0.
	/// </summary>
	public void Init(GameObject rootObj, Shop.PageProperty prop)
	{
		_root = rootObj;
		_property = prop;
		DEPTH_OFF_SET = 0;
		_rootAnchor.depthOffset = 1;
	}

	/// <summary>
	/// Returns the current value, then lowers it by one. Any value of 1 or more is reset to 0
	/// first. From 0, three calls return 0, -1 and -2, and each DeleteDialog gives one step back.
	/// </summary>
	public static int CreateDialog()
	{
		if (DEPTH_OFF_SET >= 1)
		{
			DEPTH_OFF_SET = 0;
		}
		return DEPTH_OFF_SET--;
	}

	public static void DeleteDialog()
	{
		DEPTH_OFF_SET++;
	}
	
	private void Start()
	{
		TipsGUI.SetRenderingRect(GetComponentInChildren<Camera>());
	}
}
