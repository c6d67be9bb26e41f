/// <summary>
/// 购买宝石需要的条件
/// </summary>
public class BuyCondition
{
    /// <summary>
    /// Plain data holder with no checks; unset values stay 0.
    /// </summary>
    public int CastleLevel { get; set; }
    public int Gold { get; set; }
    public int CurrencyGem { get; set; }
    public int LevelID { get; set; }
}
