/// <summary>
/// 移动类别
/// </summary>
public enum MoveCategory
{
    Land = 0,
    Fly = 1,
    Ground = Land
}
