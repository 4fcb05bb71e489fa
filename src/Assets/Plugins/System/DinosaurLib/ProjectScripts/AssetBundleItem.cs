/// <summary>
/// ダウンロードするアセットバンドルの情報
/// </summary>
public class AssetBundleItem
{
	/// <summary>
	/// アセットバンドルのバージョン（キャッシュの判定に使う）.
	/// </summary>
	public int version;
	/// <summary>
	/// 差し替えるマテリアルのResourcesパス.
	/// </summary>
	public string materialPath;
}
