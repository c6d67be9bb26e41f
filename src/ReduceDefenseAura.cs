using UnityEngine;
using System;
/// <summary>
/// 减防光环
/// </summary>
public class ReduceDefenseAura : Ability
{
    public ReduceDefenseAura()
    { 
    
    }

    /// <summary>
    /// Gives every monster in range a fresh 5-second defence cut each time this runs.
    /// </summary>
    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        float range = Convert.ToSingle(gem.AttackRange);
        int value = Convert.ToInt32(Params[0]);
        foreach (GameObject go in gem.lwc.monsters)
        {
            if (gem.isInRange(go.transform.position.x, go.transform.position.y, range))//在范围内
            {
                ReduceDefenseBuff rd = new ReduceDefenseBuff();
                rd.EndTime = Time.time + 5;
                rd.value = value;
                rd.ExecuteCategory = ExecuteCategory.单次;
                rd.ParentUnit = gem;
                rd.Ability = this;
                go.GetComponent<Monster>().addBuff(rd);
            }
        }
    }
}
