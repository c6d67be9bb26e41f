/// <summary>
/// 道具目标
/// </summary>
public enum PropTarget
{
    立即 = 0,
    单位 = 1,
    位置 = 2
}
