/*
 * Lowers the Defense of the monster in targets[0] by Params[0] for Params[1] seconds with a
 * single-shot ReduceDefenseBuff, which adds the same value back when removed.
 */
using System;
using UnityEngine;

/// <summary>
/// 单体减防：单体减少x防御，持续y秒
/// 参数：
///     0：防御值
///     1：持续时间
/// </summary>
public class SingleReduceDefense: Ability
{
    public SingleReduceDefense()
    { 
    
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="targets">0：目标单位；1：子弹</param>
    public override void execute(object[] targets)
    {
        Gem gem = ReleaseUnit as Gem;
        Monster monster=targets[0] as Monster;
        // Params[0] goes through Convert.ToInt32 to match the buff's int value.
        int value=Convert.ToInt32(Params[0]);
        float t=Convert.ToSingle(Params[1]);
        ReduceDefenseBuff rd = new ReduceDefenseBuff();
        rd.EndTime = Time.time + t;
        rd.value = value;
        rd.ExecuteCategory = ExecuteCategory.单次;
        rd.ParentUnit = gem;
        rd.Ability = this;
        monster.addBuff(rd);
    }
}
