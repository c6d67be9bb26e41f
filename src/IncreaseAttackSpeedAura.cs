/*
 * On each run, gives every gem in gem.lwc.gems that lies within the releasing gem's attack range a
 * new ten-second single-shot IncreaseAttackSpeedBuff raising attack speed by Params[0] of its
 * base.
 */
using UnityEngine;
using System;

/// <summary>
/// 速射：增加周围宝石单位x%的攻击速度，持续10秒
/// 参数：
///     0：攻击速度增加比例
/// </summary>
public class IncreaseAttackSpeedAura : Ability
{
    public IncreaseAttackSpeedAura() 
    { 
    }

    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        float range = Convert.ToSingle(gem.AttackRange);
        float rate=Convert.ToSingle(Params[0]);
        foreach (GameObject go in gem.lwc.gems)
        {
            bool result = gem.isInRange(go.transform.position.x, go.transform.position.y, range);
            if (result)
            {
                IncreaseAttackSpeedBuff iasb = new IncreaseAttackSpeedBuff();
                iasb.EndTime = Time.time + 10;
                iasb.value = rate;
                iasb.ExecuteCategory = ExecuteCategory.单次;
                iasb.ParentUnit = gem;
                iasb.Ability = this;
                Gem g = go.GetComponent<Gem>();
                // A separate buff is created for each gem on each run, so no buff object is shared
                // between targets.
                g.addBuff(iasb);
            }
        }
    }
}
