/// <summary>
/// 技能释放对象类型
/// </summary>
public enum TargetCategory
{
    友军 = 0,
    敌军 = 1
}
