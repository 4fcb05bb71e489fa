/// <summary>
/// 拡張用地の建設状態（ExpansionInfo.status 1:建設中 2:建設完了）
/// </summary>
public enum ExpansionProgress
{
	UNDER_CONSTRUCTION = 1,
	COMPLETE = 2,
}
