/// <summary>
/// 購入に使う通貨の種類（Shop.PageProperty.Sortのコイン・宝石と同じ値）
/// </summary>
public enum BuyKind
{
	COIN = 0,
	JEWEL = 1,
}
