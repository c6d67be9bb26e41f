/*
 * Fires an area stun pulse no more often than every Params[0] seconds: each monster in the gem's
 * attack range takes Params[1] magic damage and a SwoonBuff lasting Params[2] seconds.
 */
using System;
using UnityEngine;

/// <summary>
/// 电磁脉冲：每隔x秒对攻击范围内的怪物造成y点魔法伤害，并眩晕z秒。
/// 参数：
///     0：间隔时间
///     1：伤害
///     2：眩晕时间
/// </summary>
public class MultipleSwoon:Ability
{
    public MultipleSwoon() 
    { 
    }

    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        int interval = Convert.ToInt32( Params[0]);//间隔时间
        float range = Convert.ToSingle(gem.AttackRange);
        int hurt = Convert.ToInt32(Params[1]);
        float swoonTime = Convert.ToSingle(Params[2]);

        //判断是否已经到达间隔时间
        if (Time.time - ReleaseTime > interval)
        {
            int n = 0;//记录满足条件的怪物数量
            foreach (GameObject go in gem.lwc.monsters)
            {
                bool result = gem.isInRange(go.transform.position.x, go.transform.position.y, range);
                if (result)//在范围内
                {
                    Monster monster = go.GetComponent<Monster>();
                    monster.magicAttack(hurt, gem);

                    SwoonBuff sb = new SwoonBuff();
                    sb.EndTime = Time.time + swoonTime;
                    sb.ExecuteCategory = ExecuteCategory.单次;
                    sb.ParentUnit = gem;
                    sb.Ability = this;
                    monster.addBuff(sb);
                    n++;
                }
            }
            // ReleaseTime moves only when something was hit, so with no monster in range the pulse
            // stays armed and fires as soon as one enters; with interval 3 and a last pulse at
            // time 10, the next can come only after time 13.
            if (n>0)
            {
                ReleaseTime = Time.time;
            }
        }
    }
}
