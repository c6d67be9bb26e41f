/*
 * Against a target whose MoveCategory is Fly, replaces the bullet's AttackForce with AttackForce
 * times Params[0], truncated: 50 with 1.2 becomes 60.
 */
using UnityEngine;
using System;

/// <summary>
/// 制空：对空中单位的伤害增加X%
/// 参数：
///     0：对空中单位的伤害增加比例
/// </summary>
public class ControlAir : Ability
{
    public ControlAir()
    { 
    
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="targets">0：目标单位；1：子弹</param>
    public override void execute(object[] targets)
    {
        // targets must hold the monster at index 0 and the bullet at index 1.
        Monster monster=targets[0] as Monster;
        Bullet bullet=targets[1] as Bullet;
        float f=Convert.ToSingle(Params[0]);
        if (monster.MoveCategory == MoveCategory.Fly)
        {
            bullet.AttackForce = (int)(bullet.AttackForce * f);
        }
    }
}
