/*
 * Previews a storage upgrade from its current level to the next: two bar widths, rates, levels,
 * cost and the next level's image, all read from cMaster.masterStorageStatus. upgradeLevel is
 * 1-based, so row upgradeLevel - 1 holds the current level and row upgradeLevel the next;
 * upgradeLevel must therefore be at least 1 and below the table length. Initalize fills every part
 * once; any button press then pays the next row's food cost or opens a food shortage dialog.
 */
using DinosaurLib;
using UnityEngine;

public class StorageUpgradeDialog : Dialog
{
    /// <summary>
    /// Offset added to the after bar so it lines up inside the frame.
    /// </summary>
    private static readonly Vector3 INNER_PROGRESSBAR_LOCALPOSITION = new Vector3(4f, -3f, 0f);

    public enum ValueType
    {
        Coin,
        Jewel,
        food
    }

    public UISlicedSprite beforeBar;

    public UISlicedSprite afterBar;

    public UISprite storageImage;

    public UILabel title;

    public UILabel beforeRate;

    public UILabel afterRate;

    public UILabel beforeLevel;

    public UILabel afterLevel;

    public UILabel cost;

    public UIAtlas[] storageAtlas;

    public UISprite star;

    private Storage storage;

    private ValueType _updateType;

    private const int PROGRESSBAR_WIDTH = 180;

    private const int BEFOREBAR_RIGHT_PADDING = 14;

    private const string LEVEL_FORMAT = "Level {0}";

    private const string RATE_FORMAT = "{0}%";

    /// <summary>
    /// Position and scale of the storage image's parent, indexed by cMaster.id - 1; only the first
    /// two rows are non-zero.
    /// </summary>
    private static readonly Vector3[] STORAGE_IMAGE_POSITION = new Vector3[]
    {
        new Vector3(15f, 34f, 0f),
        new Vector3(27f, 37f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, 0f, 0f)
    };

    private static readonly float[] STORAGE_IMAGE_SIZE = new float[]
    {
        0.39f,
        0.41f,
        0f,
        0f,
        0f,
        0f,
        0f,
        0f
    };

    public void Initalize(Storage storage)
    {
        SetAnchorCamera(Page_Kind.MAIN);
        this.storage = storage;
        SetBeforeBar();
        SetAfterBar();
        SetStorageImage();
        SetWord();
        // Stars show the level being upgraded to, hence upgradeLevel + 1.
        MakeStorageLevelStar(this.storage.cMaster, this.storage.cData.upgradeLevel + 1, star, false);
    }

    /// <summary>
    /// Any button name triggers the purchase check. Food is read for the current era (nowEraId - 1
    /// as index) and compared with the next row's cost; enough food, including an equal amount,
    /// upgrades and closes.
    /// </summary>
    private void ButtonMessageReceiver(string buttonName)
    {
        var num = storage.cMaster.masterStorageStatus[storage.cData.upgradeLevel].cost;
        if (DApiReceiverData.playerData.statusInfo.foods[DApiReceiverData.playerData.nowEraId - 1] >= num)
        {
            storage.Upgrade();
            CloseDialog();
            return;
        }

        // Passes this gameObject so the shortage dialog can close this one too when the player
        // goes to the shop.
        MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.food, num, gameObject);
    }

    /// <summary>
    /// Integer math, so the width truncates: rate 20 gives 180 * 20 / 100 + 14 = 50, rate 15 gives
    /// 27 + 14 = 41.
    /// </summary>
    private int GetBeforeBarSize(int before)
    {
        return PROGRESSBAR_WIDTH * before / 100 + BEFOREBAR_RIGHT_PADDING;
    }

    /// <summary>
    /// Width of the gain alone: rates 20 to 30 give 180 * 10 / 100 = 18.
    /// </summary>
    private int GetAfterBarSize(int before, int after)
    {
        return PROGRESSBAR_WIDTH * (after - before) / 100;
    }

    private void SetBeforeBar()
    {
        var boostRate = storage.cMaster.masterStorageStatus[storage.cData.upgradeLevel - 1].boostRate;
        var beforeBarSize = GetBeforeBarSize(boostRate);
        beforeBar.transform.localScale = new Vector3(beforeBarSize, beforeBar.transform.localScale.y, 0f);
    }

    private void SetAfterBar()
    {
        var boostRate = storage.cMaster.masterStorageStatus[storage.cData.upgradeLevel - 1].boostRate;
        var boostRate2 = storage.cMaster.masterStorageStatus[storage.cData.upgradeLevel].boostRate;
        var afterBarSize = GetAfterBarSize(boostRate, boostRate2);
        afterBar.transform.localScale = new Vector3(afterBarSize, afterBar.transform.localScale.y, 0f);
        // Starts the after bar where the current rate's fill ends, without the padding: for rate
        // 20 that is 50 - 14 = 36, plus the offset, giving (40, -3, 0).
        afterBar.transform.localPosition = new Vector3(GetBeforeBarSize(boostRate) - BEFOREBAR_RIGHT_PADDING, 0f, 0f) +
                                           INNER_PROGRESSBAR_LOCALPOSITION;
    }

    private void SetStorageImage()
    {
        // Atlas, position and scale all use cMaster.id - 1, so id 1 reads the first entry of each
        // array.
        storageImage.atlas = storageAtlas[storage.cMaster.id - 1];
        storageImage.spriteName = Storage.GetStorageSpriteName(storage.cMaster, storage.cData.upgradeLevel + 1);
        storageImage.MakePixelPerfect();
        storageImage.transform.parent.localPosition = STORAGE_IMAGE_POSITION[storage.cMaster.id - 1];
        storageImage.transform.parent.localScale = Vector3.one * STORAGE_IMAGE_SIZE[storage.cMaster.id - 1];
    }

    private void SetWord()
    {
        title.text = string.Format(Localization.instance.Get("StorageUpgradeTitle"),
            storage.cData.upgradeLevel + 1);
        beforeRate.text = string.Format("{0}%",
            storage.cMaster.masterStorageStatus[storage.cData.upgradeLevel - 1].boostRate);
        beforeLevel.text = string.Format("Level {0}", storage.cData.upgradeLevel);
        afterRate.text = string.Format("{0}%",
            storage.cMaster.masterStorageStatus[storage.cData.upgradeLevel].boostRate);
        afterLevel.text = string.Format("Level {0}", storage.cData.upgradeLevel + 1);
        // "#,0" adds group separators, e.g. 12345 becomes "12,345" under an English culture.
        cost.text = string.Format("{0:#,0}", storage.cMaster.masterStorageStatus[storage.cData.upgradeLevel].cost);
    }
}
