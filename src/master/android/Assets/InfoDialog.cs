/*
 * Fills an information card for one selected map object. Initalize sets the name and description,
 * then branches on the object's exact runtime type (habitat, coin pot, jewel mine, storage,
 * decoration, anything else). Each branch fills the two stat boxes and the card-top and attribute
 * sprites, and destroys the widgets that type does not use. MakeObject then builds a scaled
 * preview model under the spawn point. Storage takes its own early-return path, which keeps the
 * star template for level stars. Both paths end in InitializeSlideSetting, which records the
 * description panel's baseline and enables Update, so CheckSlideLimit clamps the scrolling text
 * every frame after that.
 */
using UnityEngine;

public class InfoDialog : Dialog
{
  /// <summary>
  /// Tint for the habitat coin capacity when a boost above the base rate applies.
  /// </summary>
  static readonly Color BOOST_RATE_COLOR = new Color(13.0f / 255.0f, 181.0f / 255.0f, 9.0f / 255.0f);

  [SerializeField] UILabel _infoWord;
  [SerializeField] UILabel _objectName;
  DinosaurLib.MasterMapObject _select;
  [SerializeField] UISprite _attributeIcon;
  [SerializeField] UISprite _cardTop;
  [SerializeField] GameObject _capacity;
  [SerializeField] GameObject _cash;
  [SerializeField] GameObject _info;
  [SerializeField] UILabel _leftBoxTitle;
  [SerializeField] UILabel _rightBoxTitle;

  [SerializeField] UILabel _capacityLabel;
  [SerializeField] UILabel _cashLabel;
  [SerializeField] UILabel boostPlus;
  public UISprite star;
  [SerializeField] Transform _spownPoint;
  [SerializeField] UILabel _word;
  [SerializeField] UIPanel _word_uipanel;
  [SerializeField] UIDraggablePanel _word_uidraggablepanel;
  /// <summary>
  /// Position and clip range of the description panel, captured by InitializeSlideSetting; every
  /// clamp in CheckSlideLimit is measured against these two values.
  /// </summary>
  Vector3 _uipanel_initial_position;
  Vector4 _uipanel_initial_cliprange;
  /// <summary>
  /// Slack allowed past each end of the scroll. It is the whole downward limit, and it is added to
  /// the text overflow to give the upward limit.
  /// </summary>
  const float _SLIDE_LIMIT = 30f;
  float _SLIDE_LIMIT_UP;
  float _SLIDE_LIMIT_DOWN;
  /// <summary>
  /// Stays false until InitializeSlideSetting has captured the baselines, so Update never clamps
  /// against zeroed vectors.
  /// </summary>
  bool _bUpdateFlag = false;

  const int CARD_TOP_NAME_SPACE = 205;

  void Update()
  {
    if (_bUpdateFlag)
    {
      CheckSlideLimit();
    }
  }

  /// <summary>
  /// The type tests below use exact GetType() equality, so a subclass of any of these master types
  /// falls through to the generic branch. objectLevel matters only for storage and for MakeObject.
  /// </summary>
  public void Initalize(DinosaurLib.MasterMapObject select, int objectLevel)
  {
    SetAnchorCamera(Page_Kind.MAIN);

    _select = select;
    _infoWord.text = select.info;
    _objectName.text = select.name;
    DinosaurDetailDialog.SetTextSize(_objectName, CARD_TOP_NAME_SPACE);

    // Only habitats use the boost-plus box; for every other type its parent container is removed.
    if(select.GetType() != typeof(DinosaurLib.MasterHabitat))
    {
      Destroy(boostPlus.transform.parent.gameObject);
    }

    if (select.GetType() == typeof(DinosaurLib.MasterHabitat))
    {
      DinosaurLib.MasterHabitat master = select as DinosaurLib.MasterHabitat;

      // A boost rate of 100 means no bonus: the raw coin capacity and plain titles are shown, and
      // the boost box is removed.
      if(Storage.GetBoostRate(master.allowDinosaurAttributeId) == 100)
      {
        _cashLabel.text = string.Format("{0:#,0}", master.coinCapacity);

        _leftBoxTitle.text = Localization.instance.Get("MaxCapacity");
        _rightBoxTitle.text = Localization.instance.Get("MaxCoin");

        Destroy(boostPlus.transform.parent.gameObject);
      }
      else
      {
        // Boosted capacity is capacity times rate over 100. For example, 5,000 at rate 120 shows
        // 6,000 in the boost color, and the plus label shows 20.
        _cashLabel.text = string.Format("{0:#,0}", master.coinCapacity * Storage.GetBoostRate(master.allowDinosaurAttributeId) / 100);
        _cashLabel.color = BOOST_RATE_COLOR;
        boostPlus.text = (Storage.GetBoostRate(master.allowDinosaurAttributeId) - 100).ToString();
      }

      _capacityLabel.text = "" + master.dinosaurCapacity;
      _cardTop.spriteName = "card_tops_" + CheckAttribute(master.allowDinosaurAttributeId);
      _attributeIcon.spriteName = "card_icon_" + CheckAttribute(master.allowDinosaurAttributeId);
    }
    else if (select.GetType() == typeof(DinosaurLib.MasterCoinPot))
    {
      DinosaurLib.MasterCoinPot master = select as DinosaurLib.MasterCoinPot;

      _leftBoxTitle.text = Localization.instance.Get("Rate");
      _rightBoxTitle.text = Localization.instance.Get("MaxCoin");
      _capacityLabel.text = master.rate + Localization.instance.Get("/min");
      _cashLabel.text = "" + master.coinCapacity;
      _cardTop.spriteName = "card_tops_noattribute";

      // Types without an attribute drop the icon and null the field, so later code does not touch
      // the destroyed widget.
      GameObject.Destroy(_attributeIcon.gameObject);
      _attributeIcon = null;
    }
    else if (select.GetType() == typeof(DinosaurLib.MasterJewelMine))
    {
      DinosaurLib.MasterJewelMine master = select as DinosaurLib.MasterJewelMine;

      _leftBoxTitle.text = Localization.instance.Get("Rate");
      _rightBoxTitle.text = Localization.instance.Get("MaxJewel");
      _capacityLabel.text = master.rate + Localization.instance.Get("/day");
      _cashLabel.text = "" + master.jewelCapacity;
      _cardTop.spriteName = "card_tops_noattribute";

      GameObject.Destroy(_attributeIcon.gameObject);
      _attributeIcon = null;
    }
    else
    {
      if (select.GetType() == typeof(DinosaurLib.MasterStorage))
      {
        DinosaurLib.MasterStorage master = select as DinosaurLib.MasterStorage;

        _leftBoxTitle.text = Localization.instance.Get("Level");
        _rightBoxTitle.text = Localization.instance.Get("Boost");
        // Levels are 1-based here: level 1 reads masterStorageStatus[0], so objectLevel must be at
        // least 1 for storage.
        _cashLabel.text = string.Format("{0}%", master.masterStorageStatus[objectLevel - 1].boostRate);
        GameObject.Destroy(_capacityLabel.gameObject);
        _cardTop.spriteName = "card_tops_" + CheckAttribute(master.id);
        _attributeIcon.spriteName = "card_icon_" + CheckAttribute(master.id);

        // Storage passes its level to MakeObject, which takes the StorageUpgrader path for that
        // level. It keeps the star template for MakeStorageLevelStar and returns before the shared
        // star removal below.
        MakeObject(master, objectLevel);
        MakeStorageLevelStar(master, objectLevel, star, true);

        InitializeSlideSetting();
        return;
      }

      if (select.GetType() == typeof(DinosaurLib.MasterDecoration))
      {
        DinosaurLib.MasterDecoration master = select as DinosaurLib.MasterDecoration;

        // Attribute id 0 hides the icon, but the card top still calls CheckAttribute(0), which
        // gives the no-attribute sprite.
        if (master.dinosaurAttributeId != 0)
        {
          _attributeIcon.spriteName = "card_icon_" + CheckAttribute(master.dinosaurAttributeId);
        }
        else
        {
          GameObject.Destroy(_attributeIcon.gameObject);
          _attributeIcon = null;
        }
        _cardTop.spriteName = "card_tops_" + CheckAttribute(master.dinosaurAttributeId);
      }
      else
      {
        _cardTop.spriteName = "card_tops_noattribute";

        GameObject.Destroy(_attributeIcon.gameObject);
        _attributeIcon = null;
      }

      // Decorations and other objects have no stat boxes: the info block moves into the capacity
      // box's spot, and both boxes are destroyed.
      _info.transform.localPosition = _capacity.transform.localPosition;
      GameObject.Destroy(_cash);
      GameObject.Destroy(_capacity);
      _cash = null;
      _capacity = null;
    }

    // Habitats, coin pots, jewel mines, decorations and the generic branch all reach here; storage
    // returned earlier.
    GameObject mine = MakeObject(select, objectLevel);

    // A nest shows the first master nest's description. It calls SetEggs(i, 0) for each index
    // below the nest id, sets the stand to the id, and hides every progress bar on the preview.
    if(select.GetType() == typeof(DinosaurLib.MasterNest))
    {
      _infoWord.text = DinosaurLib.DApiReceiverData.masterNestLists[0].info;
      NestEggPoint nep = mine.GetComponent<NestEggPoint>();

      for(int i = 0; i < select.id; i++)
      {
        nep.SetEggs(i, 0);
      }

      nep.SetStand(select.id);

      foreach (DinosaurProgressBar bar in nep.progressBar)
      {
        bar.gameObject.SetActive(false);
      }
    }

    // The star template is used only for storage levels, so it is removed for everything that
    // reaches here.
    Destroy(star.gameObject);

    InitializeSlideSetting();
  }

  /// <summary>
  /// Maps attribute ids 0 to 8 to sprite-name suffixes. Any other id returns null, and
  /// concatenating null yields just the prefix, such as card_tops_.
  /// </summary>
  string CheckAttribute(int id)
  {
    switch (id)
    {
      case 0:
        return "noattribute";
      case 1:
        return "beast";
      case 2:
        return "longneck";
      case 3:
        return "sea";
      case 4:
        return "sky";
      case 5:
        return "armor";
      case 6:
        return "horn";
      case 7:
        return "hardhead";
      case 8:
        return "epic";
      default:
        return null;
    }
  }

  /// <summary>
  /// Instantiates the preview prefab under the spawn point and scales it by the inverse of the
  /// object's square size. For example, squareSize 2 gives scale 0.5, so larger footprints fit the
  /// same area.
  /// </summary>
  GameObject MakeObject(DinosaurLib.MasterMapObject master, int level = 0)
  {
    GameObject objectModel;

    if (master.GetType() == typeof(DinosaurLib.MasterFoodHouse))
    {
      // A food house whose research check passes gets graphics built for that research level;
      // otherwise the plain prefab is loaded.
      if (!FoodHouse.CheckResearch(new DinosaurLib.FoodHouseData()
      {
        masterId = master.id,
        research = level
      }))
      {
        objectModel = Instantiate(Resources.Load(master.prefabPath)) as GameObject;
      }
      else
      {
        objectModel = FoodHouse.MakeFoodHouseGraphics(master as DinosaurLib.MasterFoodHouse, level);
      }

      objectModel.transform.parent = _spownPoint.transform;
      objectModel.transform.localRotation = new Quaternion(0, 0, 0, 0);
      objectModel.transform.localPosition = new Vector3(0f, 0f, 0f);
      var scale = 1f / master.squareSize;
      objectModel.transform.localScale = new Vector3(scale, scale, scale);
    }
    else
    {
      objectModel = Instantiate(Resources.Load(master.prefabPath)) as GameObject;
      objectModel.transform.parent = _spownPoint.transform;
      objectModel.transform.localRotation = new Quaternion(0, 0, 0, 0);

      // Level 0 is the default. Any positive level assumes the prefab has a StorageUpgrader and
      // the master is a MasterStorage.
      if (level == 0)
      {
        objectModel.transform.localPosition = new Vector3(0f, 0f, 0f);
        var scale = 1f / master.squareSize;
        objectModel.transform.localScale = new Vector3(scale, scale, scale);
      }
      else
      {
        StorageUpgrader upgrader = objectModel.GetComponent<StorageUpgrader>();
        upgrader.SetStorageImage(Storage.GetStorageSpriteName(master as DinosaurLib.MasterStorage, level));
        // Above level 4 the model is lowered by 10 and scaled one size step smaller. For example,
        // squareSize 3 gives 0.25 instead of about 0.33.
        if(level > 4)
        {
          objectModel.transform.localPosition = new Vector3(0, -10, 0);
          var scale = 1f / (master.squareSize + 1);
          objectModel.transform.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
          objectModel.transform.localPosition = new Vector3(0, 0, 0);
          var scale = 1f / master.squareSize;
          objectModel.transform.localScale = new Vector3(scale, scale, scale);
        }
      }
    }
    return objectModel;
  }

  void InitializeSlideSetting()
  {
    _uipanel_initial_position = _word_uipanel.transform.localPosition;
    _uipanel_initial_cliprange = _word_uipanel.clipRange;

    _SLIDE_LIMIT_DOWN = _SLIDE_LIMIT;

    // The upward limit is the text height in panel units, minus the visible clip height, plus the
    // slack, floored at 0. Text 400 tall in a 300 clip gives 130; text 200 tall gives -70, which
    // is clamped to 0.
    _SLIDE_LIMIT_UP = Mathf.Max(0f, _word.relativeSize.y * _word.transform.localScale.y - _word_uipanel.clipRange.w + _SLIDE_LIMIT);

    _bUpdateFlag = true;
  }

  /// <summary>
  /// Dragging moves the panel transform and shifts its clip range the opposite way, so both are
  /// clamped. The position may drop by at most the down limit and rise by at most the up limit from
  /// its baseline, and the clip center mirrors that. Each clamp zeroes the drag momentum so the
  /// panel stops at the limit.
  /// </summary>
  void CheckSlideLimit()
  {
    if (_word_uipanel.transform.localPosition.y < _uipanel_initial_position.y - _SLIDE_LIMIT_DOWN)
    {
      _word_uidraggablepanel.currentMomentum = Vector3.zero;

      Vector3 position = _uipanel_initial_position;
      position.y -= _SLIDE_LIMIT_DOWN;

      _word_uipanel.transform.localPosition = position;
    }

    if ((_uipanel_initial_cliprange.y + _SLIDE_LIMIT_DOWN) < _word_uipanel.clipRange.y)
    {
      _word_uidraggablepanel.currentMomentum = Vector3.zero;

      Vector4 cliprange = _uipanel_initial_cliprange;
      cliprange.y += _SLIDE_LIMIT_DOWN;

      _word_uipanel.clipRange = cliprange;
    }


    if ((_uipanel_initial_position.y + _SLIDE_LIMIT_UP) < _word_uipanel.transform.localPosition.y)
    {
      _word_uidraggablepanel.currentMomentum = Vector3.zero;

      Vector3 position = _uipanel_initial_position;
      position.y += _SLIDE_LIMIT_UP;

      _word_uipanel.transform.localPosition = position;
    }


    if (_word_uipanel.clipRange.y < (_uipanel_initial_cliprange.y - _SLIDE_LIMIT_UP))
    {
      _word_uidraggablepanel.currentMomentum = Vector3.zero;

      Vector4 cliprange = _uipanel_initial_cliprange;
      cliprange.y -= _SLIDE_LIMIT_UP;

      _word_uipanel.clipRange = cliprange;
    }
  }
}
