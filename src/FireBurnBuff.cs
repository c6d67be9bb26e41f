/*
 * Burn effect: both the first execution and each interval execution apply value as magic damage to
 * the host, and removal clears a Monster's tint.
 */
using UnityEngine;

/// <summary>
/// 火焰灼烧效果
/// </summary>
public class FireBurnBuff:Buff
{
    public int value;
    
    public FireBurnBuff()
    { 
    }

    public override void execute(Unit unit)
    {
        unit.magicAttack(value, unit);
    }
    public override void executeInterval(Unit unit)
    {
        unit.magicAttack(value, unit);
    }

    public override void removeFrom(Unit unit)
    {
        Monster monster = unit as Monster;
        if (monster)
        {
            monster.removeBuffEffect();
        }
    }
}
