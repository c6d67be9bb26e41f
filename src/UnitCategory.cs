/// <summary>
/// 单位类别
/// </summary>
public enum UnitCategory
{
    Normal = 0,
    Special = 1
}
