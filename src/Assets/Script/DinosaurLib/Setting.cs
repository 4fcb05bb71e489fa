/*
 * Compile-time constants shared by the library: base paths for each group of API requests and for
 * asset bundles, retry settings for server access, tuning values for dinosaur combination, era
 * master ids, an attribute id and the install version code.
 */
namespace DinosaurLib
{
	public class Setting
	{
		public const string DINOSAUR_API_PATH = "http://api.example/dinosaurAPI/";
		public const string DINOSAUR_API_HTTP_PATH = "http://api.example/dinosaurAPI/HttpRequests/";
		public const string DINOSAUR_API_MASTERDATA_PATH = "http://api.example/dinosaurAPI/HttpRequestsMasterdata/";
		public const string DINOSAUR_API_PLAYER_DATA_PATH = "http://api.example/dinosaurAPI/HttpRequestsPlayerdata/";
		public const string DINOSAUR_API_AUTHENTICATION_PATH = "http://api.example/dinosaurAPI/HttpRequestsGameAuthentication/";
		public const string DINOSAUR_API_FRIEND_PATH = "http://api.example/dinosaurAPI/HttpRequestsFriend/";
		public const string ASSETBUNDLE_SERVER_PATH_BASE = "https://cdn.example/dinosaurAssetBundles/";
		/// <summary>
		/// This is the base asset bundle path with an Android/ folder appended.
		/// </summary>
		public const string ASSETBUNDLE_SERVER_PATH = "https://cdn.example/dinosaurAssetBundles/Android/";
		public const int DINOSAUR_ACCESS_RETRY_CNT = 3;
		public const int DINOSAUR_ACCESS_RETRY_SLEEP_TIME = 5;
		public const int COMBINATION_DINOSAUR_RETRY = 1000;
		/// <summary>
		/// BreedSample passes this era id as the last argument of DinosaurBreed.
		/// </summary>
		public const int COMBINATION_DINOSAUR_ERA1_MAS_ID = 1;
		public const int COMBINATION_DINOSAUR_ERA2_MAS_ID = 18;
		public const int COMBINATION_DINOSAUR_ERA3_MAS_ID = 51;
		public const int COMBINATION_ODDS_MAX = 100;
		public const int DINO_ATTRIBUTE_BEAST = 1;
		public const EnumPlayerVersionCode INSTALL_VERSION = EnumPlayerVersionCode.VER_3_2_0;
	}
}
