/// <summary>
/// マップオブジェクトの種類（サーバーのマップ種別kind）
/// </summary>
public static class MapManager
{
	/// <summary>
	/// Kinds run from 1 to 10 with no gaps. Each has a matching list in PlayerMapUnifyInfo, listed
	/// there in a different order.
	/// </summary>
	public const int MAP_KIND_HABITAT = 1;
	public const int MAP_KIND_DECO = 2;
	public const int MAP_KIND_NEST = 3;
	public const int MAP_KIND_EXCAMP = 4;
	public const int MAP_KIND_FOODHOUSE = 5;
	public const int MAP_KIND_LAB = 6;
	public const int MAP_KIND_OBSTACLE = 7;
	public const int MAP_KIND_COINPOT = 8;
	public const int MAP_KIND_JEWELMINE = 9;
	public const int MAP_KIND_STORAGE = 10;
}
