using System;
using UnityEngine;

/// <summary>
/// 多重箭：攻击目标上限设为x
/// 参数：
///     0：攻击目标上限
/// </summary>
public class MultipleAttacks:Ability
{
    public MultipleAttacks()
    { 
    
    }

    /// <summary>
    /// 执行
    /// </summary>
    public override void execute()
    {
        // Replaces the gem's base target count; it does not add to it.
        Gem gem = ReleaseUnit as Gem;
        int count = Convert.ToInt32(Params[0]);
        gem.AttackCountBase = count;
    }
}
