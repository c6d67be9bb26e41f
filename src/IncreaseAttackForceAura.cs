/*
 * On each run, gives every gem in gem.lwc.gems that lies within the releasing gem's attack range a
 * new ten-second single-shot IncreaseAttackForceBuff raising attack by Params[0] of its base.
 */
using UnityEngine;
using System;

/// <summary>
/// 出击：增加周围所有宝石单位x%的攻击力，持续10秒
/// 参数：
///     0：攻击力增加比例
/// </summary>
public class IncreaseAttackForceAura : Ability
{
    public IncreaseAttackForceAura() 
    { 
    
    }

    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        float range=Convert.ToSingle(gem.AttackRange);
        float rate=Convert.ToSingle(Params[0]);
        foreach (GameObject go in gem.lwc.gems)
        {
            bool result = gem.isInRange(go.transform.position.x, go.transform.position.y, range);
            if (result)
            {
                IncreaseAttackForceBuff iafb = new IncreaseAttackForceBuff();
                iafb.EndTime = Time.time + 10;
                iafb.value = rate;
                iafb.ExecuteCategory = ExecuteCategory.单次;
                iafb.ParentUnit = gem;
                iafb.Ability = this;
                Gem g = go.GetComponent<Gem>();
                // A separate buff is created for each gem on each run, so no buff object is shared
                // between targets.
                g.addBuff(iafb);
            }
        }
    }
}
