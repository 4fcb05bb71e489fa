namespace DinosaurLib
{
	/// <summary>
	/// 恐竜APIのバージョン情報（getDinosaurApiVersionの受信データ）
	/// </summary>
	public class DinosaurApiVersion
	{
		//強制ダウンロードが必要なアプリバージョン
		public string forceDlVersion { get; set; }
		//最新のアプリバージョン
		public string dinosaurVersion { get; set; }
		//マスターデータのバージョン
		public int masterDataVersion { get; set; }
	}
}
