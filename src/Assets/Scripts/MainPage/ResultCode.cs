using DinosaurLib;

/// <summary>
/// 通信結果コード（DApiAccessResult.EnumResultの別名）
/// </summary>
public static class ResultCode
{
	/// <summary>HTTPレスポンス成功</summary>
	public const DApiAccessResult.EnumResult SUCCEEDED_HTTP_RESPONSE = DApiAccessResult.EnumResult.RECEV_OK;
}
