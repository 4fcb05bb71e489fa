/// <summary>
/// 恐竜の属性（恐竜アトリビュートマスタのID）
/// </summary>
public enum DinosaurAttribute
{
	BEAST = 1,
	LONGNECK = 2,
	/// <summary>
	/// MoveLineRoot repeats SEA (3) and SKY (4) as its own constants.
	/// </summary>
	SEA = 3,
	SKY = 4,
	ARMOR = 5,
	HORN = 6,
	HARDHEAD = 7,
	EPIC = 8,
}
