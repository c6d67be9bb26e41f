/// <summary>
/// 怪物类别
/// </summary>
public enum MonsterCategory
{
    普通 = 0,
    首领 = 1,
    伤害测试 = 2
}
