/*
 * Slows the monster in targets[0] by Params[0] of its base speed for Params[1] seconds through a
 * single-shot DecelerateBuff, then tints it blue and calls its slowdown.
 */
using System;
using UnityEngine;

/// <summary>
/// 单体减速：单体减速x%，持续y秒
/// 参数：
///     0：降低移动速度比例
///     1：持续时间
/// </summary>
public class SingleDecelerate : Ability
{
    public SingleDecelerate()
    { 
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="targets">目标单位</param>
    public override void execute(object[] targets)
    {
        Gem gem = ReleaseUnit as Gem;
        Monster monster = targets[0] as Monster;
        float rate = Convert.ToSingle(Params[0]);
        float time = Convert.ToSingle(Params[1]);

        DecelerateBuff db = new DecelerateBuff();
        db.EndTime = Time.time + time;
        db.value = rate;
        db.ExecuteCategory = ExecuteCategory.单次;
        db.ParentUnit = gem;
        db.Ability = this;
        // Each call adds a separate buff, even when the monster is already slowed by this ability.
        monster.addBuff(db);

        monster.addBuffEffect(new Color32(114, 121, 255, 255));

        monster.slowdown();
    }
}
