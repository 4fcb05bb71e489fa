/*
 * Creates and describes dinosaur objects. Static helpers turn experience into a level, a level
 * into one of three generations, and a master id plus a generation into a Resources prefab path or
 * icon name. MakeDinosaur instantiates that prefab, adds this component and fills it from
 * DApiReceiverData.dinosaurMasters, which is indexed by id minus one. Instance methods read the
 * level from cData.exp to change the animation and the scale.
 */
using UnityEngine;
using DinosaurLib;

public class Dinosaur : MonoBehaviour
{
	private const string 	DINOSAUR_PREFAB_PATH			= "Prefab/SpriteStudioPrefabs/";
	/// <summary>
	/// {0:d3} pads the master id to three digits after a suffix is appended, so id 7 with
	/// DINOSAUR_1ST gives Prefab/SpriteStudioPrefabs/chr007_1st_ssa.
	/// </summary>
	private const string 	DINOSAUR_CHRACHTER_PATH			= "Prefab/SpriteStudioPrefabs/chr{0:d3}_";
	/// <summary>
	/// Level 4 starts the second generation and level 7 starts the third. DINOSAUR_LV_2ND is also
	/// the experience divisor in CalcDinosaurLv.
	/// </summary>
	public	 const int		DINOSAUR_LV_2ND					= 4;
	public   const int  	DINOSAUR_LV_3RD 				= 7;
	private const string	DINOSAUR_1ST					= "1st_ssa";
	private const string	DINOSAUR_2ND					= "2nd_ssa";
	private const string	ATTRIBUTE_ICON_PREFIX			= "card_icon_" ;
	private	const string	ICON_NORMAL_FORMAT				= "icon_chr_{0:d3}_{1}" ;

	public enum Direction{
		DIRECTION_LEFT,
		DIRECTION_RIGHT,
	}


	public enum Generation{
		GENERATION_1ST,
		GENERATION_2ND,
		GENERATION_3RD,
	}

	public	DinosaurData	cData;
	public	MasterDinosaur	cMaster;
	public	Direction		eDirection;
	public	int				iLineNum;
	DinosaurAnimation		cAnimation;
	DinosaurLineMove		cMove;
	public	Generation		eGeneration;

	public uint GetLevel()
	{
		return (uint)CalcDinosaurLv(cData.exp);
	}

	public void ChangeGeneration() {
		// The second-generation prefab's animation is copied in and the PECULIAR motion is set
		// only at exactly level 4. At any other level, only the scale below is refreshed.
		if (GetLevel() == 4) {
			SsSprite ssSp = gameObject.GetComponent<SsSprite>();
			string fileName = string.Format(DINOSAUR_CHRACHTER_PATH+DINOSAUR_2ND, cMaster.id);
			GameObject data = Resources.Load(fileName) as GameObject;
			ssSp.Animation = data.GetComponent<SsSprite>().Animation;
			ssSp.GetComponent<DinosaurAnimation> ().SetMotionData (DinosaurAnimation.MotionType.PECULIAR);
		}
		// Runs at every level, so reaching level 7 enlarges the dinosaur without swapping its
		// animation again.
		transform.localScale = CheckGenerationSize (cData);
	}

	public void SetAnimation(DinosaurAnimation.MotionType motion) {
		cAnimation.SetMotionData (motion);
	}


	/// <summary>
	/// Returns null only when DinosaurPath finds no path. This overload leaves cData unset, so
	/// GetLevel and ChangeGeneration need cData to be assigned afterwards.
	/// </summary>
	public static Dinosaur MakeDinosaur(int id, int lv)
	{
		Generation generationRank = CalcGeneration(lv);

		string path = DinosaurPath(id, generationRank);
		if (null == path) {
			return null;
		}

		GameObject	obj = Instantiate(Resources.Load(path)) as GameObject;
		Dinosaur	dinosaur = obj.AddComponent<Dinosaur>();
		dinosaur.eGeneration = generationRank;
		// Master ids start at 1, so id 1 reads element 0.
		dinosaur.cMaster = DApiReceiverData.dinosaurMasters[id - 1];
		dinosaur.cAnimation = dinosaur.GetComponent<DinosaurAnimation>();
		return dinosaur;
	}

	public static Dinosaur MakeDinosaur(DinosaurData dinosaurData) 
	{
		// The generation follows the stored experience. For example, exp 26 gives level 7, which
		// selects the third generation and the shared second-generation prefab.
		Dinosaur	dinosaur = MakeDinosaur(dinosaurData.dinosaurMasId, CalcDinosaurLv(dinosaurData.exp));
		dinosaur.cData = dinosaurData;
		return dinosaur;
	}



	public static int CalcDinosaurLv(int exp)
	{
		// Integer division gives four experience per level, starting at 1. exp 0 to 3 is level 1,
		// exp 12 is level 4 and exp 24 is level 7.
		return exp / DINOSAUR_LV_2ND + 1;
	}


	public static Generation CalcGeneration(int lv)
	{
		// Levels below 4, including zero or negative levels, are first generation. Levels 4 to 6
		// are second generation, and 7 and up are third.
		if (lv < DINOSAUR_LV_2ND) return Generation.GENERATION_1ST;
		if (lv < DINOSAUR_LV_3RD) return Generation.GENERATION_2ND;
		return Generation.GENERATION_3RD;
	}


	public static string DinosaurPath(int id, Generation generation)
	{
		switch (generation)
		{
		case Generation.GENERATION_1ST:
			return string.Format(DINOSAUR_CHRACHTER_PATH + DINOSAUR_1ST, id);
		case Generation.GENERATION_2ND:
		// Both later generations load the same prefab. The third generation differs only by the
		// scale from CheckGenerationSize.
		case Generation.GENERATION_3RD:
			return string.Format(DINOSAUR_CHRACHTER_PATH + DINOSAUR_2ND, id);
		default:
			DebugPlayMode.LogError("NON GENERATION");
			return null;
		}
	}

	/// <summary>
	/// Attribute ids 1 to 8 map to icon names, for example 3 gives card_icon_sea. Any other id
	/// returns null.
	/// </summary>
	public static string AttributeIconName(int attributeId) {
		switch(attributeId) {
		case 1:
			return ATTRIBUTE_ICON_PREFIX + "beast";
		case 2:
			return ATTRIBUTE_ICON_PREFIX + "longneck";
		case 3:
			return ATTRIBUTE_ICON_PREFIX + "sea";
		case 4:
			return ATTRIBUTE_ICON_PREFIX + "sky";
		case 5:
			return ATTRIBUTE_ICON_PREFIX + "armor";
		case 6:
			return ATTRIBUTE_ICON_PREFIX + "horn";
		case 7:
			return ATTRIBUTE_ICON_PREFIX + "hardhead";
		case 8:
			return ATTRIBUTE_ICON_PREFIX + "epic";

		default:
			return null;
		}
	}

	public static string DinosaurIconName(int dinosaurId, Generation generation) {
		// Only GENERATION_1ST (value 0) uses the 1st icon. For example, id 5 at the third
		// generation gives icon_chr_005_2nd.
		return string.Format(ICON_NORMAL_FORMAT, dinosaurId, (0==(int)generation)? "1st":"2nd");
	}

	public static Vector3 CheckGenerationSize(DinosaurData dino) {
		MasterDinosaur dinoM = DApiReceiverData.dinosaurMasters[dino.dinosaurMasId - 1];
		float size = 0.0f;

		//属性3は1.3倍、それ以外は1.5倍
		if( dinoM.dinosaurAttributeId == 3){
			size = 1.3f;
		}else{
			size = 1.5f;
		}

		//3世代のみ拡大、それ以外は1
		return (CalcGeneration (CalcDinosaurLv(dino.exp)) == Generation.GENERATION_3RD)? Vector3.one * size : Vector3.one;
	}
	
	/// <summary>
	/// Rewrites dino in place under three conditions: the master table does not hold exactly 100
	/// entries, the master's eraId is 1, and neo is 2. Master ids 4, 12 and 17 then become 101, 102
	/// and 103, and neo becomes 1. Other ids are left unchanged.
	/// </summary>
	public static void NeoDinosaurTransformNormal(DinosaurData dino) {
		MasterDinosaur dinoM = DApiReceiverData.dinosaurMasters [dino.dinosaurMasId - 1];
		
		//100種限定と新進化がまだかどうか
		if(DApiReceiverData.dinosaurMasters.Length!=100 && dinoM.eraId==1 && dino.neo == 2){
			switch(dinoM.id){
			case 4:
				dino.dinosaurMasId = 101;
				dino.neo = 1;
				// Indexed by the old master id, read from dinoM before the change. The entry is
				// only ever raised to the current level. For example, exp 12 with a stored 2
				// stores 4.
				if(CalcDinosaurLv(dino.exp) > DApiReceiverData.playerData.dinosaurCollections[dinoM.id - 1] )DApiReceiverData.playerData.dinosaurCollections[dinoM.id - 1] = CalcDinosaurLv(dino.exp);
				break;
			case 12:
				dino.dinosaurMasId = 102;
				dino.neo = 1;
				if(CalcDinosaurLv(dino.exp) > DApiReceiverData.playerData.dinosaurCollections[dinoM.id - 1] )DApiReceiverData.playerData.dinosaurCollections[dinoM.id - 1] =  CalcDinosaurLv(dino.exp) ;
				break;
			case 17:
				dino.dinosaurMasId = 103;
				dino.neo = 1;
				if(CalcDinosaurLv(dino.exp) > DApiReceiverData.playerData.dinosaurCollections[dinoM.id - 1] )DApiReceiverData.playerData.dinosaurCollections[dinoM.id - 1] = CalcDinosaurLv(dino.exp) ;
				break;
			}
		}
	}






}
