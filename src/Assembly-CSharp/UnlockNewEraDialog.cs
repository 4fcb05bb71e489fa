/*
 * Fills the dialog that lists the requirements for the next era, reading the current era id as the
 * index of the next era's name. nowEraId 1 gives "Jurassic", level 10, 10 species and step labels
 * from Lv8; any other id gives level 20, 50 species and labels from Lv18.
 */
using UnityEngine;
using DinosaurLib;

public class UnlockNewEraDialog : Dialog
{
	private const string TITLE_FORMAT = "To Unlock {0} period,\nyou need to meet the 2 following requirements";
	private static readonly string[] ERA_NAME = { "Triassic", "Jurassic", "Cretaceous" };

	public UILabel[] stepLeveles;
	public UILabel title;
	public UILabel needLevel;
	public UILabel needSpecies;

	public void Initalize()
	{
		SetAnchorCamera(Page_Kind.MAIN);
		int nextEraId = DApiReceiverData.playerData.nowEraId;

		title.text = string.Format(TITLE_FORMAT, ERA_NAME[nextEraId]);

		if (nextEraId == 1) { // Jurassic period
			needLevel.text = string.Format(Localization.instance.Get("UnlockNewEraLevelText"), "10");

			// Lv8 ~ Lv17
			for (int i = 0; i < stepLeveles.Length; i++) {
				// One label per level, so ten labels show Lv8 through Lv17.
				stepLeveles[i].text = "Lv" + (i + 8);
			}

			needSpecies.text = string.Format(Localization.instance.Get("UnlockNewEraSpeciesText"), 10.ToString());
		} else {
			// Lv18 ~ Lv27
			for (int i = 0; i < stepLeveles.Length; i++) {
				stepLeveles[i].text = "Lv" + (i + 18);
			}

			needLevel.text = string.Format(Localization.instance.Get("UnlockNewEraLevelText"), "20");
			needSpecies.text = string.Format(Localization.instance.Get("UnlockNewEraSpeciesText"), 50.ToString());
		}
	}
}
