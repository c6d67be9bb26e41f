/*
 * On each run, gives every monster within the gem's attack range a new five-second single-shot
 * DecelerateBuff slowing it by Params[0] of its base speed, tints the monster blue and calls its
 * slowdown, so each run adds a fresh buff to monsters still in range.
 */
using UnityEngine;
using System;

/// <summary>
/// 减速光环：攻击范围内的敌人移动速度降低x%，持续5秒
/// 参数：
///     0：降低移动速度比例
/// </summary>
public class DecelerateAura : Ability
{
    public DecelerateAura() 
    { 
    }

    public override void execute()
    {
        Gem gem=ReleaseUnit as Gem;
        float range=Convert.ToSingle(gem.AttackRange);
        float f = Convert.ToSingle(Params[0]);
        foreach (GameObject go in gem.lwc.monsters)
        {
            if (gem.isInRange(go.transform.position.x, go.transform.position.y, range))//在范围内
            {
                DecelerateBuff db = new DecelerateBuff();
                db.EndTime = Time.time + 5;
                db.value = f;
                db.ExecuteCategory = ExecuteCategory.单次;
                db.ParentUnit = gem;
                db.Ability = this;
                Monster monster=go.GetComponent<Monster>();
                monster.addBuff(db);
                monster.addBuffEffect(new Color32(114, 121, 255, 255));

                monster.slowdown();
            }
        }
    }
}
