/// <summary>
/// 触发目标: released at a tapped point, on a target unit, or at once.
/// </summary>
public enum TriggerTarget
{
    位置 = 0,
    目标 = 1,
    立即 = 2
}
