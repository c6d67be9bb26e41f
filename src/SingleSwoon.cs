/*
 * With chance Params[0], stuns the monster in targets[0] for Params[1] seconds through a
 * SwoonBuff.
 */
using System;
using UnityEngine;

/// <summary>
/// 单体眩晕：触发后眩晕目标x秒
/// 参数：
///     0：触发概率
///     1：眩晕时间
/// </summary>
public class SingleSwoon:Ability
{
    public SingleSwoon()
    { 
    
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="targets">目标单位</param>
    public override void execute(object[] targets)
    {
        Gem gem = ReleaseUnit as Gem;
        Monster monster=targets[0] as Monster;
        float probability=Convert.ToSingle(Params[0]);
        float swoonTime=Convert.ToSingle(Params[1]);
        int r = UnityEngine.Random.Range(1, 1001);
        // r runs from 1 to 1000, so probability 0.25 passes for r up to 250, a 25% chance; 0 never
        // passes and 1 always does.
        if (r <= probability*1000)
        {
            SwoonBuff sb = new SwoonBuff();
            sb.EndTime = Time.time + swoonTime;
            sb.ExecuteCategory = ExecuteCategory.单次;
            sb.ParentUnit = gem;
            sb.Ability = this;
            monster.addBuff(sb);
        }
    }
}
