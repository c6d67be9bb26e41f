/*
 * Picks one gem at random from those near the releasing gem and gives it a single-shot
 * BloodthirstyBuff that raises attack speed by Params[0] of its base for Params[1] seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 嗜血：随机一个周围单位的攻击速度提高x%，持续y秒
/// 参数：
///     0：攻速提高比例
///     1：持续时间
/// </summary>
public class Bloodthirsty : Ability
{
    public Bloodthirsty()
    { 
    
    }

    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        List<GameObject> gems = new List<GameObject>();
        int range = ReleaseUnit.AttackRange;
        float rate =Convert.ToSingle(Params[0]);
        int duration = Convert.ToInt32(Params[1]);
        //获取满足条件的单位
        foreach (GameObject go in gem.lwc.gems)
        {
            float d = Vector3.Distance(gem.transform.position, go.transform.position);
            // AttackRange is read as hundredths of a world unit here, so a range of 150 accepts
            // gems up to 1.5 units away.
            if (d<=(range/100f))
            { 
                gems.Add(go);
            }
        }
        if (gems.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so index runs from 0 to
            // Count - 1.
            int index = UnityEngine.Random.Range(0, gems.Count);
            Gem targetGem =gems[index].GetComponent<Gem>();
            BloodthirstyBuff ib = new BloodthirstyBuff();
            ib.EndTime = Time.time + duration;
            ib.value = rate;
            ib.ExecuteCategory = ExecuteCategory.单次;
            ib.ParentUnit = gem;
            ib.Ability = this;
            targetGem.addBuff(ib);
        }
    }
}
