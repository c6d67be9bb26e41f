/*
 * Adds value times AttackSpeedBase to AttackSpeed and subtracts it on removal: base 1.0 and value
 * 0.3 give +0.3.
 */
using UnityEngine;

/// <summary>
/// 嗜血效果增加，速度增加比例
/// </summary>
public class BloodthirstyBuff:Buff
{
    public float value;

    public BloodthirstyBuff() 
    { 
    }

    public override void execute(Unit unit)
    {
        //增加攻击速度
        unit.AttackSpeed += unit.AttackSpeedBase*value;
    }

    public override void removeFrom(Unit unit)
    {
        unit.AttackSpeed -= unit.AttackSpeedBase * value;
    }

}
