/*
 * Loads textures from Resources onto shared materials, or detaches and unloads them to free
 * memory. Screen textures are picked by TextureType, which indexes the texture and material path
 * arrays in parallel. Dinosaur textures are picked by mapping a dinosaur number to one of eight
 * atlas groups, and that group indexes dinosaurFileName to build both paths. Each Set call pairs
 * with the matching Remove call, which clears the material's texture before unloading it.
 */
using UnityEngine;
public class ResourcesSetting : MonoBehaviour
{

		public enum TextureType
		{
			TRIASSIC_MAP,
			JURASSIC_MAP,
			CRETACEOUS_MAP,
			SHOP_TRIASSIC_EGGS_ITEM,
			SHOP_JURASSIC_EGGS_ITEM,
			SHOP_CRETACEOUS_EGGS_ITEM,
			HISTORY,
			COLLECITON,
			PAGE1

		}

		
		public const string DINOSAUR_RGBA_TEXTURE_PATH_FORMAT = "Image/DinosaurRGBA/{0}_RGBA";
		public const string DINOSAUR_PVRTC_TEXTURE_PATH_FORMAT = "Image/DinosaurPVRTC/{0}_PVRTC";
		public const string DINOSAUR_MATERIAL_PATH_FORMAT = "Material/{0}_Mat_NonColorMixAlpha";

		/// <summary>
		/// Ordered to match TextureType member by member, as is materialPath; the Triassic and
		/// Jurassic shop entries share one texture and one material.
		/// </summary>
		private static readonly string[] resourcesPath   = {
			"Image/Map/MapTriassicCompressed",
			"Image/Map/MapJurassicCompressed",
			"Image/Map/MapCretaceousCompressed",
			"Image/Shop/Era1_2EggsItemCompressed",
			"Image/Shop/Era1_2EggsItemCompressed",
			"Image/Shop/CretaceousEggsItemCompressed",
			"Image/History/HistoryAtlasCompressed",
			"Image/Collection/CollectionCompressed",
			"Image/Page/Page1Compressed"
		};



		public enum DinosaurTextureType
		{
				CHR001_022,
				CHR023_045,
				CHR046_061,
				CHR062_082,
				CHR083_095,
				CHR096_105,
				CHR106_114,
				CHR115_120
		}
		/// <summary>
		/// Ordered to match DinosaurTextureType, whose integer value is used as the index.
		/// </summary>
		private static readonly string[] dinosaurFileName = {
				"chr001_022",
				"chr023_045",
				"chr046_061",
				"chr062_082",
				"chr083_095",
				"chr096_105",
				"chr106_114",
				"chr115_120"
		};



		private static readonly string[] materialPath = {
				"Atlas/Map/TriassicMapMaterial",
				"Atlas/Map/JurassicMapMaterial",
				"Atlas/Map/CretaceousMapMaterial",
				"Atlas/Shop/TriassicEggsItemMaterial",
				"Atlas/Shop/TriassicEggsItemMaterial",
				"Atlas/Shop/CretaceousEggsItemMaterial",
				"Atlas/History/HistoryAtlasMaterial",
				"Atlas/Collection/CollectionMaterial",
				"Atlas/Page/Page1Material",
		};


		/// <summary>
		/// Maps a dinosaur number to its atlas group by inclusive range, e.g. 50 falls in 46–61 and
		/// gives CHR046_061. Any number outside 1–114, including 0 and negatives, lands in the last
		/// group, CHR115_120.
		/// </summary>
		static DinosaurTextureType GetDinosaurTextureType(int dinosaurNo)
		{
				if(1<=dinosaurNo && dinosaurNo<=22)
				{
						return DinosaurTextureType.CHR001_022;
				}
				else if(23<=dinosaurNo && dinosaurNo<=45)
				{
						return DinosaurTextureType.CHR023_045;
				}
				else if(46<=dinosaurNo && dinosaurNo<=61)
				{
						return DinosaurTextureType.CHR046_061;
				}
				else if(62<=dinosaurNo && dinosaurNo<=82)
				{
						return DinosaurTextureType.CHR062_082;
				}
				else if(83<=dinosaurNo && dinosaurNo<=95)
				{
						return DinosaurTextureType.CHR083_095;
				}
				else if(96<=dinosaurNo && dinosaurNo<=105)
				{
						return DinosaurTextureType.CHR096_105;
				}
				else if(106<=dinosaurNo && dinosaurNo<=114)
				{
						return DinosaurTextureType.CHR106_114;
				}
				else
				{
						return DinosaurTextureType.CHR115_120;
				}
		}




		public static void SetResources(TextureType type)
		{
				Texture2D texture =  Resources.Load(resourcesPath[(int)type]) as Texture2D;
				Material material = Resources.Load(materialPath[(int)type]) as Material;
				material.mainTexture = texture;
		}
		
		/// <summary>
		/// True when both numbers share one atlas, e.g. 20 and 22 give true, while 22 and 23 give
		/// false.
		/// </summary>
		public static bool DinosaurIdSameTextureCheck(int id1, int id2)
		{
				var type1 = GetDinosaurTextureType(id1);
				var type2 = GetDinosaurTextureType(id2);

				return type1 == type2;
		}


		public static void RemoveResources(TextureType type)
		{
				Material material = Resources.Load(materialPath[(int)type]) as Material;
				// The texture is read before the field is cleared so that it can still be passed
				// to UnloadAsset.
				Texture tempTexture = material.mainTexture;
				material.mainTexture = null;
				Resources.UnloadAsset(tempTexture);
		}
		


		public static void SetDinosaurResources( int no, bool rgba)
		{

				string formatString = rgba ? DINOSAUR_RGBA_TEXTURE_PATH_FORMAT : DINOSAUR_PVRTC_TEXTURE_PATH_FORMAT;
				// For number 50 with rgba false this gives "Image/DinosaurPVRTC/chr046_061_PVRTC",
				// and the material path below becomes "Material/chr046_061_Mat_NonColorMixAlpha".
				formatString = string.Format(formatString, dinosaurFileName[(int)GetDinosaurTextureType(no)]);

				Texture2D texture =  Resources.Load(formatString) as Texture2D;

				Material material = Resources.Load(string.Format(DINOSAUR_MATERIAL_PATH_FORMAT, dinosaurFileName[(int)GetDinosaurTextureType(no)])) as Material;


				DebugPlayMode.Log("No."+no+":"+texture+":"+material);
				material.mainTexture = texture;
		}
		
		public static void RemoveDinosaurResources(int no)
		{
			
				Material material = Resources.Load(string.Format(DINOSAUR_MATERIAL_PATH_FORMAT, dinosaurFileName[(int)GetDinosaurTextureType(no)])) as Material;
				Texture tempTexture = material.mainTexture;
				material.mainTexture = null;
				Resources.UnloadAsset(tempTexture);
		
	
		}


		
		/// <summary>
		/// Unloads the map texture for era 1, 2 or 3; any other id does nothing.
		/// </summary>
		public static void MapResourcesDelete(int eraId)
		{
				switch(eraId)
				{
						case 1:
								RemoveResources(TextureType.TRIASSIC_MAP);
								break;
				case 2:
								RemoveResources(TextureType.JURASSIC_MAP);				
								break;
				case 3:
								RemoveResources(TextureType.CRETACEOUS_MAP);
								break;
			
				}
		}
   
}
