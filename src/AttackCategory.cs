/// <summary>
/// 攻击类别: All attacks both ground and air units.
/// </summary>
public enum AttackCategory
{
    All = 0,
    OnlyGround = 1,
    AttackFly = 2
}
