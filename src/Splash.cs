/*
 * Hits the area around the gem no more often than every Params[0] seconds: each monster in attack
 * range takes Params[1] physical damage and a DecelerateBuff slowing it by Params[2] of its base
 * speed for Params[3] seconds. Unlike the slow auras, it adds no tint and does not call slowdown.
 */
using System;
using UnityEngine;

/// <summary>
/// 投掷范围物理伤害+范围减速
/// 参数：
///     0：间隔时间
///     1：伤害
///     2：减速比例
///     3：减速持续时间
/// </summary>
public class Splash : Ability
{
    public Splash()
    { 
    
    }

    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        int interval = Convert.ToInt32(Params[0]);
        float range = Convert.ToSingle(gem.AttackRange);
        int hurt = Convert.ToInt32(Params[1]);
        float decelerateRate = Convert.ToSingle(Params[2]);
        float time=Convert.ToSingle(Params[3]);

        //判断是否已经到达间隔时间
        if (Time.time - ReleaseTime > interval) {
            int n = 0;//记录满足条件的怪兽
            foreach (GameObject go in gem.lwc.monsters)
            {
                bool result = gem.isInRange(go.transform.position.x, go.transform.position.y, range);
                if (result)//在范围内
                {
                    Monster monster = go.GetComponent<Monster>();
                    monster.physicsAttack(hurt, gem);

                    DecelerateBuff db = new DecelerateBuff();
                    db.EndTime = Time.time + time;
                    db.ExecuteCategory = ExecuteCategory.单次;
                    db.value = decelerateRate;
                    db.ParentUnit = gem;
                    db.Ability = this;
                    monster.addBuff(db);
                    n++;
                }
            }
            // ReleaseTime advances only after a pulse that hit something, so the gem stays ready
            // until a monster comes into range.
            if (n>0)
            {
                ReleaseTime = Time.time;
            }
        }
    }
}
