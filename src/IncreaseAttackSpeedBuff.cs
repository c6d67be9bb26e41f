/*
 * Adds AttackSpeedBase times value to AttackSpeed, untruncated, and removes the same amount: base
 * 1.2 and value 0.25 give 0.3.
 */
using UnityEngine;

/// <summary>
/// 增加攻击速度效果
/// </summary>
public class IncreaseAttackSpeedBuff : Buff
{
    public float value;

    public IncreaseAttackSpeedBuff() 
    { 
    }

    public override void execute(Unit unit)
    {
        unit.AttackSpeed += unit.AttackSpeedBase * value;
    }

    public override void removeFrom(Unit unit)
    {
        unit.AttackSpeed -= unit.AttackSpeedBase * value;
    }
}
