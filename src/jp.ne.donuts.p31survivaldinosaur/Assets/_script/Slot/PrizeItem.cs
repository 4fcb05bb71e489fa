/*
 * Fills one slot prize entry with a dinosaur's first-generation icon and its name, both taken from
 * the master list.
 */
using UnityEngine;
using DinosaurLib;

/// <summary>
/// スロットの景品ページの1項目（伝説の恐竜）
/// </summary>
public class PrizeItem : MonoBehaviour {
  public UISprite _dinosaurIcon;
  public UILabel _dinosaurName;

  /// <summary>
  /// 恐竜マスターIDの恐竜のアイコンと名前を出す
  /// </summary>
  public void Initalize(int dinosaurMasterId) {
    // Looked up by position id-1, so the list must hold master id n at index n-1.
    MasterDinosaur master = DApiReceiverData.dinosaurMasters[dinosaurMasterId - 1];
    _dinosaurIcon.spriteName = Dinosaur.DinosaurIconName(master.id, Dinosaur.Generation.GENERATION_1ST);
    _dinosaurName.text = master.name;
  }
}
