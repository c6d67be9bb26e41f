/*
 * Poisons the monster in targets[0]: a PoisonBuff lasting Params[3] seconds deals Params[0] magic
 * damage every Params[1] seconds and slows it by Params[2] of its base speed, with a green tint.
 */
using System;
using UnityEngine;

/// <summary>
/// 单体毒素：目标每隔一段时间受到x点伤害，并降低移动速度，持续一段时间
/// 参数：
///     0：伤害值
///     1：间隔时间
///     2：移动速度降低比例
///     3：持续时间
/// </summary>
public class SinglePoison : Ability
{
    public SinglePoison()
    { 
    
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="targets">0：目标单位；1：子弹</param>
    public override void execute(object[] targets)
    {
        Gem gem = ReleaseUnit as Gem;
        Monster monster = targets[0] as Monster;
        int hurt=Convert.ToInt32(Params[0]);
        float interval = Convert.ToSingle(Params[1]);
        float reduceSpeedRate=Convert.ToSingle(Params[2]);
        float duration=Convert.ToSingle(Params[3]);
        // A new buff is made on every call; targets[1] is not read.
        PoisonBuff pb = new PoisonBuff();
        pb.EndTime = Time.time + duration;
        pb.hurt = hurt;
        pb.reduceSpeedRate = reduceSpeedRate;
        pb.ExecuteCategory = ExecuteCategory.周期;
        pb.IntervalTime = interval;
        pb.ParentUnit = gem;
        pb.Ability = this;
        monster.addBuff(pb);
        monster.addBuffEffect(new Color32(120, 255, 138, 255));
    }
}
