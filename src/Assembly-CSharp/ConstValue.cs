/// <summary>
/// 共通の定数
/// </summary>
public static class ConstValue
{
	/// <summary>マップオブジェクトの状態：建設中</summary>
	public const int STATUS_BUILDING = 1;
	/// <summary>マップオブジェクトの状態：建設完了</summary>
	public const int STATUS_END = 2;
	/// <summary>マップオブジェクトの状態：アップグレード中</summary>
	public const int STATUS_UPGRADE = 3;
	/// <summary>図鑑の表示管理：獲得済み・未閲覧</summary>
	public const int COLLECTION_STANDBY = 1;
}
