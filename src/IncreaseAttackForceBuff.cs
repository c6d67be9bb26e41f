/*
 * Adds the truncated product of AttackForceBase and value to AttackForce and subtracts the same
 * recomputed amount on removal: base 45 and value 0.1 give 4.
 */
using UnityEngine;

/// <summary>
/// 增加攻击力效果
/// </summary>
public class IncreaseAttackForceBuff:Buff
{
    public float value;
    
    public IncreaseAttackForceBuff()
    { 
    }

    public override void execute(Unit unit)
    {
        unit.AttackForce += (int)(unit.AttackForceBase * value);
    }

    public override void removeFrom(Unit unit)
    {
        unit.AttackForce -= (int)(unit.AttackForceBase * value);
    }
}
