/*
 * Builds and navigates an in-game shop. ItemController takes the master data arrays held in
 * DApiReceiverData for one page category, wraps each entry in a ShopItem, keeps only permitted
 * items, and arranges them once into a fixed display order. GetSortedList then filters that order
 * by sort attribute. Shop is a MonoBehaviour that hides a root object, instantiates one page
 * prefab at a time under itself, and keeps a stack of earlier page properties so Back can return
 * to them, or close the shop when the stack is empty. Page changes load and release era-specific
 * egg textures around each swap, and purchase callbacks for the current store platform close the
 * shop once a purchase started here completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using DinosaurLib;

/// <summary>
/// Builds its item lists once, in the constructor, for a single page category. After that, callers
/// only read them through GetSortedList.
/// </summary>
public class ItemController
{
    Shop.PageProperty.Category _pageCategory;
    /// <summary>
    /// Holds every ShopItem whose IsPermitted returned true, in master-data order. For VALUES and
    /// HABITATS pages it ends up sorted by id, because InitValuesList sorts this same list in
    /// place.
    /// </summary>
    List<ShopItem> _itemList = null;
    /// <summary>
    /// The display order that GetSortedList reads from. Items are only appended to it while the
    /// constructor runs.
    /// </summary>
    List<ShopItem> _sortedItemList = null;


    public ItemController(Shop.PageProperty.Category pageCategory)
    {
        _pageCategory = pageCategory;
        _itemList = new List<ShopItem>();
        _sortedItemList = new List<ShopItem>();
        // Both lists must exist before this call, since InitList and the Init*List methods append
        // to them.
        InitList();
    }


    #region 初始化関連


    /// <summary>
    /// マスターデータの中から、各ページに必要なデータを特定しその値を元に初期化関数を呼んでいる。
    /// </summary>
    private void InitList()
    {
        // Typed as object[] so each category's master array can go through the same ShopItem
        // constructor loop below.
        object[] idList = null;
        switch (_pageCategory)
        {
            case Shop.PageProperty.Category.VALUES:
                // Era-indexed master arrays are read with nowEraId - 1, so era 1 reads element 0
                // and era 3 reads element 2.
                idList = DApiReceiverData.masterPurchaseLists[DApiReceiverData.playerData.nowEraId - 1].items;
                break;
            case Shop.PageProperty.Category.EGGS:
                idList = DApiReceiverData.dinosaurMasters;
                break;
            case Shop.PageProperty.Category.HABITATS:
                idList = DApiReceiverData.masterHabitatLists;
                break;
            case Shop.PageProperty.Category.DECORATIONS:
                idList = DApiReceiverData.masterDecorationLists;
                break;
            case Shop.PageProperty.Category.FACTORY:
                // The factory page joins seven master arrays into one. Each Array.Copy writes at
                // an offset equal to the summed lengths of the arrays before it. For example, with
                // 2 labs, 3 explore camps and 4 food houses, camps start at index 2, food houses
                // at 5 and coin pots at 9.
                idList = new object[
                    DApiReceiverData.masterLabLists.Length +
                    DApiReceiverData.masterExploreCampLists.Length +
                    DApiReceiverData.masterFoodHouseLists.Length +
                    DApiReceiverData.masterCoinPotLists.Length +
                    DApiReceiverData.masterJewelMineLists.Length +
					DApiReceiverData.masterStorages.Length +
					DApiReceiverData.masterSummonerObjectLists.Length
				];
                Array.Copy(DApiReceiverData.masterLabLists,
                            0,
                            idList,
                            0,
                            DApiReceiverData.masterLabLists.Length);
                Array.Copy(DApiReceiverData.masterExploreCampLists,
                            0,
                            idList,
                            DApiReceiverData.masterLabLists.Length,
                            DApiReceiverData.masterExploreCampLists.Length);
                Array.Copy(DApiReceiverData.masterFoodHouseLists,
                            0,
                            idList,
                            DApiReceiverData.masterLabLists.Length +
                            DApiReceiverData.masterExploreCampLists.Length,
                            DApiReceiverData.masterFoodHouseLists.Length);
                Array.Copy(DApiReceiverData.masterCoinPotLists,
                            0,
                            idList,
                            DApiReceiverData.masterLabLists.Length +
                            DApiReceiverData.masterExploreCampLists.Length +
                            DApiReceiverData.masterFoodHouseLists.Length,
                            DApiReceiverData.masterCoinPotLists.Length);
                Array.Copy(DApiReceiverData.masterJewelMineLists,
                            0,
                            idList,
                            DApiReceiverData.masterLabLists.Length +
                            DApiReceiverData.masterExploreCampLists.Length +
                            DApiReceiverData.masterFoodHouseLists.Length +
                            DApiReceiverData.masterCoinPotLists.Length,
                            DApiReceiverData.masterJewelMineLists.Length);
				Array.Copy(DApiReceiverData.masterStorages,
                            0,
                            idList,
                            DApiReceiverData.masterLabLists.Length +
                            DApiReceiverData.masterExploreCampLists.Length +
                            DApiReceiverData.masterFoodHouseLists.Length +
                            DApiReceiverData.masterCoinPotLists.Length +
							DApiReceiverData.masterJewelMineLists.Length,
							DApiReceiverData.masterStorages.Length
				            );
				Array.Copy(DApiReceiverData.masterSummonerObjectLists,
				            0,
				           idList,
				           DApiReceiverData.masterLabLists.Length +
				           DApiReceiverData.masterExploreCampLists.Length +
				           DApiReceiverData.masterFoodHouseLists.Length +
				           DApiReceiverData.masterCoinPotLists.Length +
				           DApiReceiverData.masterJewelMineLists.Length +
				           DApiReceiverData.masterStorages.Length
				            ,
				           DApiReceiverData.masterSummonerObjectLists.Length);
                break;
            case Shop.PageProperty.Category.EXPANSIONS:
                // The current era's regular expansion conditions fill the front of idList, and the
                // special conditions follow straight after them.
                idList = new object[
                                    DApiReceiverData.masterExpands[DApiReceiverData.playerData.nowEraId - 1].expandConditions.Length +
                                    DApiReceiverData.masterExpandSpecials[DApiReceiverData.playerData.nowEraId - 1].expandConditions.Length
                                    ];
                Array.Copy(DApiReceiverData.masterExpands[DApiReceiverData.playerData.nowEraId - 1].expandConditions,
                   0,
                   idList,
                   0,
                   DApiReceiverData.masterExpands[DApiReceiverData.playerData.nowEraId - 1].expandConditions.Length);
                Array.Copy(DApiReceiverData.masterExpandSpecials[DApiReceiverData.playerData.nowEraId - 1].expandConditions,
                            0,
                            idList,
                            DApiReceiverData.masterExpands[DApiReceiverData.playerData.nowEraId - 1].expandConditions.Length,
                            DApiReceiverData.masterExpandSpecials[DApiReceiverData.playerData.nowEraId - 1].expandConditions.Length);
                break;
            default:
                // MENU and any other unlisted category end up here. The method returns before
                // building anything, so both lists stay empty and GetSortedList returns an empty
                // list.
                DebugPlayMode.LogError("Category Not Found." + _pageCategory);
                return;
        }



        // itemの情報を元に、ShopItemオブジェクトを作成してitemListに追加する	
        foreach (object masterData in idList)
        {
            ShopItem sitem = new ShopItem(masterData);
            // Items for which IsPermitted is false are dropped before any sorting and never appear
            // on the page.
            if (sitem.IsPermitted())
            {
                _itemList.Add(sitem);
            }
        }
        // Chooses the ordering rule. VALUES and HABITATS sort by id only. EGGS and FACTORY use the
        // grouped egg ordering. DECORATIONS and EXPANSIONS sort by state, then by price.
        switch (_pageCategory)
        {
            case Shop.PageProperty.Category.VALUES:
            case Shop.PageProperty.Category.HABITATS:
                InitValuesList();
                break;
            case Shop.PageProperty.Category.EGGS:
            case Shop.PageProperty.Category.FACTORY:
                InitEggsList();
                break;
            default:
                InitDefaultList();
                break;
        }
    }


    /// <summary>
    /// 価値ページに必要な値でソートした並びに初期化する。
    /// </summary>
    public void InitValuesList()
    {
        // listNeedToSort is the same object as _itemList, not a copy, so this sort also reorders
        // _itemList.
        List<ShopItem> listNeedToSort = _itemList;
        // Sorts by ascending id; for example, ids 5, 2, 9 become 2, 5, 9.
        listNeedToSort.Sort(delegate(ShopItem si1, ShopItem si2)
        { return (si1._id - si2._id); });


        foreach (ShopItem sItem in listNeedToSort)
        {
            _sortedItemList.Add(sItem);
        }
    }
    /// <summary>
    /// 卵ページに必要な値でソートした並びに初期化する。
    /// </summary>
    public void InitEggsList()
    {
        List<ShopItem> stateNew1 = new List<ShopItem>();//ジュエル鉱山した卵で、新しい卵でないもののリスト
        List<ShopItem> stateNew2 = new List<ShopItem>();//ジュエル鉱山した卵で、新しい卵であるもののリスト
        List<ShopItem> stateNew3 = new List<ShopItem>();//新しい卵であるもののリスト
        List<ShopItem> stateNormal = new List<ShopItem>();//stateが通常であるもののリスト
        List<ShopItem> stateLock = new List<ShopItem>();//stateがロックであるもののリスト

        // 条件にあてはまるitemをそれら条件別リストにわける
        foreach (ShopItem sItem in _itemList)
        {
            //ジュエル鉱山したかどうかでわける
            if (sItem.IsJewelMine() && !sItem.IsStateLock())
            {
                if (sItem.IsStateNew())
                {
                    stateNew2.Add(sItem);
                }
                else
                {
                    stateNew1.Add(sItem);
                }
                continue;
            }
        }
        // 条件にあてはまるitemをそれら条件別リストにわける
        foreach (ShopItem sItem in _itemList)
        {
            //すでにNEW1かNEW2に追加したものは何もしない
            if (sItem.IsJewelMine() && !sItem.IsStateLock()) continue;

            // Items placed by the first loop are skipped with the same test, so each item lands in
            // at most one list. Locked jewel-mine items fall through to here and go to stateLock.
            // An item whose _state is none of NEW, NORMAL or LOCK matches no case and is left off
            // the page.
            switch (sItem._state)
            {
                case ShopItem.State.NEW:
                    stateNew3.Add(sItem);
                    break;
                case ShopItem.State.NORMAL:
                    stateNormal.Add(sItem);
                    break;
                case ShopItem.State.LOCK:
                    stateLock.Add(sItem);
                    break;
            }

        }

        // 条件別にソートする
        List<ShopItem> listStatenew1 = SortEggs(stateNew1);
        List<ShopItem> listStatenew2 = SortEggs(stateNew2);
        List<ShopItem> listStatenew3 = SortEggs(stateNew3);
        List<ShopItem> listStateNormal = SortEggs(stateNormal);
        // Locked items are ordered by _level, then _id, rather than by price. The groups are then
        // appended in this order: new jewel-mine items, other new items, non-new jewel-mine items,
        // normal items, locked items. Within each unlocked group, SortEggs puts coin-priced items
        // before jewel-priced ones.
        List<ShopItem> listStateLock = SortLocked(stateLock);

        //ソートしたリストを_sortedItemListに上から順に足していく
        foreach (ShopItem sItem in listStatenew2)
        {
            _sortedItemList.Add(sItem);
        }
        foreach (ShopItem sItem in listStatenew3)
        {
            _sortedItemList.Add(sItem);
        }
        foreach (ShopItem sItem in listStatenew1)
        {
            _sortedItemList.Add(sItem);
        }
        foreach (ShopItem sItem in listStateNormal)
        {
            _sortedItemList.Add(sItem);
        }
        foreach (ShopItem sItem in listStateLock)
        {
            _sortedItemList.Add(sItem);
        }
    }


    /// <summary>
    /// 価値ページ、卵ページ以外に必要な値でソートした並びに初期化する。
    /// </summary>
    public void InitDefaultList()
    {
        List<ShopItem> stateNew = new List<ShopItem>(); // stateがNEWであるもののリスト
        List<ShopItem> stateNormal = new List<ShopItem>(); // stateがNORMALであるもののリスト
        List<ShopItem> stateLock = new List<ShopItem>();// stateがLOCKであるもののリスト

        // 条件にあてはまるitemをそれら条件別リストにわける
        foreach (ShopItem sItem in _itemList)
        {
            // Logs each item's name in play mode while it is classified.
            DebugPlayMode.Log("name = " + sItem._labeltext_name);
            // As in InitEggsList, an item whose _state is outside these three cases is not shown.
            switch (sItem._state)
            {
                case ShopItem.State.NEW:
                    stateNew.Add(sItem);
                    break;
                case ShopItem.State.NORMAL:
                    stateNormal.Add(sItem);
                    break;
                case ShopItem.State.LOCK:
                    stateLock.Add(sItem);
                    break;
            }
        }

        // 条件別にソートする
        List<ShopItem> listStateNew = Sort(stateNew);
        List<ShopItem> listStateNormal = Sort(stateNormal);
        // The result is NEW items, then NORMAL items, then LOCK items. The first two groups are
        // ordered by coin price, then id; locked items by level, then id.
        List<ShopItem> listStateLock = SortLocked(stateLock);

        //ソートしたリストを_sortedItemListに上から順に足していく
        foreach (ShopItem sItem in listStateNew)
        {
            _sortedItemList.Add(sItem);
        }
        foreach (ShopItem sItem in listStateNormal)
        {
            _sortedItemList.Add(sItem);
        }
        foreach (ShopItem sItem in listStateLock)
        {
            _sortedItemList.Add(sItem);
        }
    }


    #endregion

    #region ソート関連


    /// <summary>
    /// _sortedItemListを指定されたソート属性で表示するリストに並び変えて返す。
    /// </summary>
    public List<ShopItem> GetSortedList(Shop.PageProperty.Sort sort = Shop.PageProperty.Sort.NOATTRIBUTE)
    {
        // A new list is built on every call, so a caller may change it without touching
        // _sortedItemList. The ShopItem objects themselves are shared.
        List<ShopItem> sortedList = new List<ShopItem>();
        foreach (ShopItem sItem in _sortedItemList)
        {
            switch (sort)
            {
                case Shop.PageProperty.Sort.NOATTRIBUTE:
                    sortedList.Add(sItem);
                    break;
                default:
                    // Any sort value other than NOATTRIBUTE (or its alias NONE) keeps only the
                    // items whose _sort equals it, in display order. For example, COIN keeps only
                    // items whose _sort is COIN.
                    if (sort == sItem._sort)
                    {
                        sortedList.Add(sItem);
                    }
                    break;
            }
        }
        return sortedList;
    }


    /// <summary>
    /// 料金が低い順ソートを行う。同値ならID順とする。
    /// </summary>
    private List<ShopItem> Sort(List<ShopItem> listNeedToSort)
    {
        // listAfterSorted refers to the caller's list, so the price sort below also reorders the
        // list that was passed in.
        List<ShopItem> listAfterSorted = listNeedToSort;
        List<ShopItem> sortedByIdList = new List<ShopItem>();
        // Sorts by ascending _coinsToBuy. List.Sort is not stable, so items with equal prices may
        // come out in any relative order; the loop below fixes their order by id.
        listAfterSorted.Sort(delegate(ShopItem si1, ShopItem si2)
        { return (si1._coinsToBuy - si2._coinsToBuy); });

        List<ShopItem> tmpList = new List<ShopItem>();
        for (int i = 0; i < listAfterSorted.Count; i++)
        {

            tmpList.Add(listAfterSorted[i]);
            // Gathers a run of adjacent items with the same price in tmpList, and flushes it only
            // when the next item has a different price or the list ends. Each flushed run is
            // sorted by id. Example: (price 20, id 9), (50, id 7), (50, id 3) gives ids 9, 3, 7.
            if (i + 1 < listAfterSorted.Count &&
                listAfterSorted[i]._coinsToBuy == listAfterSorted[i + 1]._coinsToBuy)
            {
                continue;
            }
            tmpList.Sort(delegate(ShopItem si1, ShopItem si2)
                         { return (si1._id - si2._id); });
            foreach (ShopItem sitem in tmpList)
            {
                sortedByIdList.Add(sitem);
            }
            // Clearing tmpList starts the next price run empty.
            tmpList.Clear();
        }
        return sortedByIdList;
    }


    /// <summary>
    /// 料金が低い順ソートを行う。同値ならID順とする。
    /// </summary>
    private List<ShopItem> SortEggs(List<ShopItem> listNeedToSort)
    {
        List<ShopItem> listFood = new List<ShopItem>();
        List<ShopItem> listJewel = new List<ShopItem>();

        List<ShopItem> sortedListFood = new List<ShopItem>();
        List<ShopItem> sortedListJewel = new List<ShopItem>();
        List<ShopItem> sortedList = new List<ShopItem>();


        foreach (ShopItem sItem in listNeedToSort)
        {
            // An item with any nonzero _jewelsToBuy counts as jewel-priced, even if it also has a
            // coin price. All other items are ordered by _coinsToBuy. The caller's list is only
            // read here, never reordered.
            if (sItem._jewelsToBuy != 0)
            {
                listJewel.Add(sItem);
            }
            else
            {
                listFood.Add(sItem);
            }
        }
        listFood.Sort(delegate(ShopItem si1, ShopItem si2)
        { return (si1._coinsToBuy - si2._coinsToBuy); });
        listJewel.Sort(delegate(ShopItem si1, ShopItem si2)
        { return (si1._jewelsToBuy - si2._jewelsToBuy); });


        // Applies the same run-based id tie-break as Sort, separately to each list. The coin list
        // is keyed on _coinsToBuy and the jewel list on _jewelsToBuy, so an empty list simply adds
        // nothing.
        List<ShopItem> tmpList = new List<ShopItem>();
        for (int i = 0; i < listFood.Count; i++)
        {

            tmpList.Add(listFood[i]);
            if (i + 1 < listFood.Count &&
                listFood[i]._coinsToBuy == listFood[i + 1]._coinsToBuy)
            {
                continue;
            }
            tmpList.Sort(delegate(ShopItem si1, ShopItem si2)
                         { return (si1._id - si2._id); });
            foreach (ShopItem sitem in tmpList)
            {
                sortedListFood.Add(sitem);
            }
            tmpList.Clear();
        }

        List<ShopItem> temList = new List<ShopItem>();
        for (int i = 0; i < listJewel.Count; i++)
        {

            temList.Add(listJewel[i]);
            if (i + 1 < listJewel.Count &&
                listJewel[i]._jewelsToBuy == listJewel[i + 1]._jewelsToBuy)
            {
                continue;
            }
            temList.Sort(delegate(ShopItem si1, ShopItem si2)
                         { return (si1._id - si2._id); });
            foreach (ShopItem sitem in temList)
            {
                sortedListJewel.Add(sitem);
            }
            temList.Clear();
        }

        //foodを先に追加
        foreach (ShopItem sItem in sortedListFood)
        {
            sortedList.Add(sItem);
        }
        //jewelに追加
        foreach (ShopItem sItem in sortedListJewel)
        {
            sortedList.Add(sItem);
        }
        return sortedList;
    }

    /// <summary>
    /// 解放レベルが昇順に並んだリストを返す。
    /// </summary>
    private List<ShopItem> SortLocked(List<ShopItem> listNeedToSort)
    {
        // Sorts the caller's list in place by ascending _level, then reorders each run of equal
        // levels by _id. Example: (level 3, id 8), (1, 4), (3, 2) gives ids 4, 2, 8.
        List<ShopItem> listNeedSortedFinally = listNeedToSort;
        List<ShopItem> sortedByLevelList = new List<ShopItem>();
        Comparison<ShopItem> comparisonByLevel = delegate(ShopItem si1, ShopItem si2)
        { return (si1._level - si2._level); };
        listNeedSortedFinally.Sort(comparisonByLevel);

        List<ShopItem> tmpList = new List<ShopItem>();
        for (int i = 0; i < listNeedSortedFinally.Count; i++)
        {
            tmpList.Add(listNeedSortedFinally[i]);
            if (i + 1 < listNeedSortedFinally.Count &&
                listNeedSortedFinally[i]._level == listNeedSortedFinally[i + 1]._level)
            {
                continue;
            }
            Comparison<ShopItem> comparisonById = delegate(ShopItem si1, ShopItem si2)
            { return (si1._id - si2._id); };
            tmpList.Sort(comparisonById);
            foreach (ShopItem sitem in tmpList)
            {
                sortedByLevelList.Add(sitem);
            }
            tmpList.Clear();
        }
        return sortedByLevelList;
    }
    #endregion
}


/// <summary>
/// Init must be called after this component is added, because the navigation, purchase and destroy
/// paths all use the root object, property stack and _pageProperty that Init sets.
/// </summary>
public class Shop : MonoBehaviour
{
    public const string PREFAB_PATH_SHOP = "Prefab/Shop/Shop";
    /// <summary>
    /// The menu prefab is used only for the MENU category. Every other category shares the category
    /// prefab, whose contents are set up through InitCategoryPage.
    /// </summary>
    public const string PREFAB_PATH_SHOP_MENU = "Prefab/Shop/ShopMenu";
    public const string PREFAB_PATH_SHOP_CATEGORY = "Prefab/Shop/ShopCategory";

    GameObject _rootObject;
    GameObject _currentPage;
    /// <summary>
    /// _pageProperty describes the page currently on screen. _propertyStack holds the properties of
    /// pages left through InitPage, with the newest on top.
    /// </summary>
    PageProperty _pageProperty;
    Stack<PageProperty> _propertyStack;
    /// <summary>
    /// Static, so it is shared by every Shop instance. Each Init replaces it with a new semaphore
    /// that allows one holder at a time.
    /// </summary>
    public static Semaphore _pool;
    /// <summary>
    /// Static flag that Init resets to false and Close sets to true just before the shop object is
    /// destroyed.
    /// </summary>
    public static bool _closeFlag;
    /// <summary>
    /// Describes one page: the category it lists, the sort attribute that filters its items, and a
    /// position. A new instance defaults to the MENU page with no filter.
    /// </summary>
    public class PageProperty
    {
        public Category _category = Category.MENU;
        public Sort _sort = Sort.NOATTRIBUTE;
        public Vector3 _position = new Vector3(0, 0, 0);

        public enum Category
        {
            VALUES,
            EGGS,
            HABITATS,
            DECORATIONS,
            FACTORY,
            EXPANSIONS,
            MENU
        }
        public enum Sort
        {
            COIN,
            JEWEL,
            FOOD,
            BEAST,
            LONGNECK,
            SEA,
            SKY,
            ARMOR,
            HORN,
            HARDHEAD,
            EPIC,
            NOATTRIBUTE,
            /// <summary>
            /// NONE has the same value as NOATTRIBUTE, so both mean no filtering in GetSortedList.
            /// </summary>
            NONE = NOATTRIBUTE
        }
    }

    public void Init(GameObject rootObj, PageProperty pageProp)
    {
        _pool = new Semaphore(1, 1);
        _closeFlag = false;
        // Pairs with the unsubscribe in OnDestroy. When AccountManager raises returnTips, the shop
        // destroys itself through ReturnTips.
        AccountManager.returnTips += ReturnTips;

        _rootObject = rootObj;

        // root界面を不表示に
        _rootObject.SetActive(false);
        // The root stays hidden for the whole session; only Close reactivates it.
        _propertyStack = new Stack<PageProperty>();
        _pageProperty = pageProp;
        // The first page is built in a coroutine, which waits one frame before instantiating
        // anything.
        StartCoroutine(CreatePage());
    }
    void ReturnTips()
    {
        Destroy(gameObject);
    }

    void OnEnable()
    {
        // Listens to only one store's purchase event, chosen by PlatformManager. OnDisable removes
        // the same handler, so a disabled or destroyed shop receives no purchase callbacks.
        if (!PlatformManager.IsAmazonStore())
        {
            GoogleIABManager.consumePurchaseSucceededEvent += PaymentFinishCallBack;
        }
        else
        {
            AmazonIAPManager.purchaseSuccessfulEvent += PaymentFinishCallBackFromAmazon;
        }
    }
    void OnDisable()
    {
        if (!PlatformManager.IsAmazonStore())
        {
            GoogleIABManager.consumePurchaseSucceededEvent -= PaymentFinishCallBack;
        }
        else
        {
            AmazonIAPManager.purchaseSuccessfulEvent -= PaymentFinishCallBackFromAmazon;
        }
    }

    void OnDestroy()
    {
        //page切替・Close時にのリソースを削除
        if (_pageProperty._category != PageProperty.Category.MENU)
        {
            switch (_pageProperty._category)
            {
                case PageProperty.Category.EGGS:
                    if (DApiReceiverData.playerData.nowEraId == 1)
                    {
                        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_TRIASSIC_EGGS_ITEM);
                    }
                    else if (DApiReceiverData.playerData.nowEraId == 2)
                    {
                        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_JURASSIC_EGGS_ITEM);
                    }
                    else if (DApiReceiverData.playerData.nowEraId == 3)
                    {
                        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_CRETACEOUS_EGGS_ITEM);
                    }
                    break;
            }
        }
        else
        {
        }
        // removelistener
        AccountManager.returnTips -= ReturnTips;
    }


    /// <summary>
    /// CreatePage()
    /// _pagePropertyを元に表示するページを作る
    /// </summary>
    IEnumerator CreatePage()
    {
        // Delays the rest of the build by one frame.
        yield return 0;
        //必要なリソースをセット
        if (_pageProperty._category != PageProperty.Category.MENU)
        {
            // Egg textures are loaded before the page prefab is created. OnDestroy, InitPage and
            // Back choose which set to release with the same era test, so loading and releasing
            // stay paired while nowEraId is unchanged.
            switch (_pageProperty._category)
            {
                case PageProperty.Category.EGGS:
                    if (DApiReceiverData.playerData.nowEraId == 1)
                    {
                        ResourcesSetting.SetResources(ResourcesSetting.TextureType.SHOP_TRIASSIC_EGGS_ITEM);
                    }
                    else if (DApiReceiverData.playerData.nowEraId == 2)
                    {
                        ResourcesSetting.SetResources(ResourcesSetting.TextureType.SHOP_JURASSIC_EGGS_ITEM);
                    }
                    else if (DApiReceiverData.playerData.nowEraId == 3)
                    {
                        ResourcesSetting.SetResources(ResourcesSetting.TextureType.SHOP_CRETACEOUS_EGGS_ITEM);
                    }
                    break;
            }
        }

        // ページ生成
        string prefabPath = _pageProperty._category == PageProperty.Category.MENU ? PREFAB_PATH_SHOP_MENU : PREFAB_PATH_SHOP_CATEGORY;
        _currentPage = Instantiate(Resources.Load(prefabPath)) as GameObject;
        _currentPage.transform.parent = transform;
        // The new page is parented under the shop, and its local position and scale are reset so
        // it sits at the shop's origin at unit scale.
        _currentPage.transform.localPosition = new Vector3(0, 0, 0);
        _currentPage.transform.localRotation = new Quaternion(0, 0, 0, 0);
        _currentPage.transform.localScale = new Vector3(1, 1, 1);

        // ShopPage receives the shop's GameObject and the current property. Category pages then
        // get InitCategoryPage through SendMessage, which calls any component method with that
        // name on the page object.
        _currentPage.GetComponent<ShopPage>().Init(gameObject, _pageProperty);
        if (_pageProperty._category != PageProperty.Category.MENU)
        {
            _currentPage.SendMessage("InitCategoryPage");
        }
    }

    /// <summary>
    /// InitPage()
    /// 移動先、リソース解放、ページ移動を行う
    /// </summary>
    IEnumerator InitPage(PageProperty pageProp)
    {
        //遷移前のページのリソースを解放するためロード画面を表示する
        // ヌルい読み込みアイコン表示
        yield return StartCoroutine(NowLoading.EnableNowLoading());
        //必要なリソースを外す
        if (_pageProperty._category != PageProperty.Category.MENU)
        {
            // Releases the egg textures of the page being left, before it is destroyed.
            switch (_pageProperty._category)
            {
                case PageProperty.Category.EGGS:
                    if (DApiReceiverData.playerData.nowEraId == 1)
                    {
                        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_TRIASSIC_EGGS_ITEM);
                    }
                    else if (DApiReceiverData.playerData.nowEraId == 2)
                    {
                        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_JURASSIC_EGGS_ITEM);
                    }
                    else if (DApiReceiverData.playerData.nowEraId == 3)
                    {
                        ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_CRETACEOUS_EGGS_ITEM);
                    }
                    break;
            }
        }
        // 移動前のページをスタックにつもうとする
        _propertyStack.Push(_pageProperty);
        // ページ消去
        Destroy(_currentPage);

        // The old property is pushed before it is replaced, so Back pops exactly the page that was
        // left. CreatePage is started rather than awaited, so InitPage ends as soon as the new
        // build is scheduled.
        _pageProperty = pageProp;
        // ページ生成
        StartCoroutine(CreatePage());
    }


    /// <summary>
    /// Back()
    /// リソース解放、ページ移動を行う
    ///  前ページへ遷移
    /// </summary>
    IEnumerator Back()
    {
        // With pages on the stack, Back returns to the most recent one. An empty stack means the
        // current page was the first one opened, so Back closes the shop instead.
        if (_propertyStack.Count != 0)
        {
            // ヌルい読み込みアイコン表示
            yield return StartCoroutine(NowLoading.EnableNowLoading());
            //必要なリソースを外す
            if (_pageProperty._category != PageProperty.Category.MENU)
            {
                switch (_pageProperty._category)
                {
                    case PageProperty.Category.EGGS:
                        if (DApiReceiverData.playerData.nowEraId == 1)
                        {
                            ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_TRIASSIC_EGGS_ITEM);
                        }
                        else if (DApiReceiverData.playerData.nowEraId == 2)
                        {
                            ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_JURASSIC_EGGS_ITEM);
                        }
                        else if (DApiReceiverData.playerData.nowEraId == 3)
                        {
                            ResourcesSetting.RemoveResources(ResourcesSetting.TextureType.SHOP_CRETACEOUS_EGGS_ITEM);
                        }
                        break;
                }
            }

            Destroy(_currentPage);

            // The popped page is rebuilt from its saved property, which restores its sort filter.
            // Nothing new is pushed, so repeated Back calls walk down the stack until Close.
            _pageProperty = _propertyStack.Pop();

            // ページ生成
            StartCoroutine(CreatePage());

        }
        else
        {
            // ショップ終了処理
            StartCoroutine(Close());
        }
    }

    /// <summary>
    /// Close()
    /// ショップを終了する。
    /// </summary>
    IEnumerator Close()
    {
        yield return StartCoroutine(NowLoading.EnableNowLoading());
        // Reactivates the root that Init hid and sets the static close flag. Destroying the shop
        // then runs OnDisable and OnDestroy, which drop the event handlers and release egg
        // textures.
        _rootObject.SetActive(true);
        _closeFlag = true;
        Destroy(gameObject);
    }

    /// <summary>
    /// ButtonMessageReceiver()
    /// UIからのメッセージを受け取る
    /// metnod
    /// ・ページ移動
    /// ・終了
    /// </summary>
    void ButtonMessageReceiver(string name)
    {
        // A fresh PageProperty defaults to MENU with no filter; the cases below override only what
        // they need.
        PageProperty pageProp = new PageProperty();
        switch (name)
        {
            case "Values":
            case "Eggs":
            case "Habitats":
            case "Decorations":
            case "Factory":
            case "Expansions":
            case "Coin":
            case "Jewel":
            case "Food":
                // The six category names open their page unfiltered. Coin, Jewel and Food all open
                // the VALUES page with the matching sort filter set.
                switch (name)
                {
                    case "Values":
                        pageProp._category = PageProperty.Category.VALUES;
                        break;
                    case "Eggs":
                        pageProp._category = PageProperty.Category.EGGS;
                        break;
                    case "Habitats":
                        pageProp._category = PageProperty.Category.HABITATS;
                        break;
                    case "Decorations":
                        pageProp._category = PageProperty.Category.DECORATIONS;
                        break;
                    case "Factory":
                        pageProp._category = PageProperty.Category.FACTORY;
                        break;
                    case "Expansions":
                        pageProp._category = PageProperty.Category.EXPANSIONS;
                        break;
                    case "Coin":
                        pageProp._category = PageProperty.Category.VALUES;
                        pageProp._sort = PageProperty.Sort.COIN;
                        break;
                    case "Jewel":
                        pageProp._category = PageProperty.Category.VALUES;
                        pageProp._sort = PageProperty.Sort.JEWEL;
                        break;
                    case "Food":
                        pageProp._category = PageProperty.Category.VALUES;
                        pageProp._sort = PageProperty.Sort.FOOD;
                        break;
                }
                // Every page change goes through InitPage, so the current page is pushed onto the
                // stack before the new one is built.
                StartCoroutine(InitPage(pageProp));
                break;
            case "Back":
                StartCoroutine(Back());
                break;
            case "Close":
                StartCoroutine(Close());
                break;
            // Title and any unrecognised name do nothing.
            case "Title":
                break;
            default:
                break;
        }
    }



    /// <summary>
    /// SetTextSize()
    /// UILabelの横幅のサイズを、ウィジェット(枠)からはみ出さないようにゲームオブジェクトのscaleで調整する
    /// childLabelにUILabelが入ることが多いので汎用的だと思う。
    /// </summary>
    public static void SetTextSize(UILabel text, int textWidth)
    {
        if (text.relativeSize.x * text.transform.localScale.x > textWidth)
        {
            // If the label's scaled width exceeds textWidth, the x scale is divided by the
            // overflow ratio so the width becomes exactly textWidth; y and z stay unchanged.
            // Example: relativeSize.x 10 and scale.x 30 give a width of 300. With textWidth 200
            // the ratio is 1.5, so the new x scale is 20. Labels that already fit are left alone.
            float resize = ((float)text.relativeSize.x * text.transform.localScale.x) / textWidth;
            text.transform.localScale = new Vector3(text.transform.localScale.x / resize, text.transform.localScale.y, text.transform.localScale.z);
        }
    }

    public void StartCharging(ShopItem sItem)
    {
        // Finishes any ActionManager action, then stores the item so the payment callbacks know a
        // purchase began here. It then requests the item's _productID through BillingManager,
        // passing this object's name.
        ActionManager.Finish();
        _purchaseItem = sItem;
        BuyInAppPurchase(_purchaseItem._productID);
    }

    ShopItem _purchaseItem;

    void BuyInAppPurchase(string pro)
    {
        BillingManager.BuyRequest(pro, gameObject.name);
    }

    public void PaymentFinishCallBack(GooglePurchase transaction)
    {
        // Closes the shop on a Google consume success only if StartCharging was called on this
        // shop. The transaction argument is not inspected.
        if (_purchaseItem != null)
        {
            StartCoroutine(Close());
        }
    }

    public void PaymentFinishCallBackFromAmazon(AmazonReceipt transaction)
    {
        Debug.Log("PaymentFinishCallBackFromAmazon");
        // The Amazon success path uses the same rule: the shop closes only if _purchaseItem was
        // set by StartCharging.
        if (_purchaseItem != null)
        {
            StartCoroutine(Close());
        }
    }
    void CheatExpansion()
    {
    }
    public static PageProperty.Sort GetSortAttribute(int id)
    {
        // Maps attribute ids 1 to 8 onto BEAST through EPIC in declaration order. Any other id,
        // including 0 and negatives, maps to NOATTRIBUTE.
        switch (id)
        {
            case 1:
                return PageProperty.Sort.BEAST;
            case 2:
                return PageProperty.Sort.LONGNECK;
            case 3:
                return PageProperty.Sort.SEA;
            case 4:
                return PageProperty.Sort.SKY;
            case 5:
                return PageProperty.Sort.ARMOR;
            case 6:
                return PageProperty.Sort.HORN;
            case 7:
                return PageProperty.Sort.HARDHEAD;
            case 8:
                return PageProperty.Sort.EPIC;
            default:
                return PageProperty.Sort.NOATTRIBUTE;
        }
    }
}
