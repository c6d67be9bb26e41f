/*
 * Rolls a critical hit and, on success, sets the bullet's AttackForce to the releasing unit's
 * AttackForce times Params[1], showing the number on the gem.
 */
using UnityEngine;
using System;

/// <summary>
/// 暴击：x%概率额外造成y%的伤害
/// 参数：
///     0：触发概率基础值（0.03表示3%的概率触发技能）
///     1：攻击力放大倍数（大于1.2）
/// </summary>
public class CritsAttack : Ability
{
    public CritsAttack() 
    { 
    
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="targets">0：目标单位；1：子弹</param>
    public override void execute(object[] targets)
    {
        Gem gem = ReleaseUnit as Gem;
        Bullet bullet = targets[1] as Bullet;
        float probability = Convert.ToSingle(Params[0]);
        float multiple = Convert.ToSingle(Params[1]);
        int r = UnityEngine.Random.Range(1, 1001);
        // r runs from 1 to 1000, so probability 0.03 passes for r up to 30, a 3% chance; a
        // releaser with force 100 and multiple 1.5 then gives a bullet force of 150.
        if (r <=probability * 1000)
        {
            bullet.AttackForce =(int)( ReleaseUnit.AttackForce * multiple);
            if (gem != null)
            {
                gem.showCritText(bullet.AttackForce.ToString());
            }
        }
    }
}
