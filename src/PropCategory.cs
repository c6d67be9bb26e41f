/// <summary>
/// 道具类别
/// </summary>
public enum PropCategory
{
    Normal = 0
}
