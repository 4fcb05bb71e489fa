/// <summary>
/// 図鑑の定数（PlayerData.dinosaurCollectionsの図鑑レベル）
/// </summary>
public static class Collection
{
	/// <summary>未捕獲</summary>
	public const int DINOSAUR_COLLECTION_LEVEL_0 = 0;
	public const int DINOSAUR_COLLECTION_LEVEL_1 = 1;
	public const int DINOSAUR_COLLECTION_LEVEL_2 = 2;
	public const int DINOSAUR_COLLECTION_LEVEL_3 = 3;
	/// <summary>
	/// Levels jump from 3 to 10, so code that steps through levels must not assume the values
	/// follow on.
	/// </summary>
	public const int DINOSAUR_COLLECTION_LEVEL_10 = 10;
}
