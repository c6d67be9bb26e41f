/*
 * On each run, every monster inside the gem's attack range gets a fresh five-second FireBurnBuff
 * dealing Params[0] magic damage every Params[1] seconds, a red tint and a jagged line drawn from
 * the gem; monsters outside range lose this gem's line. Lines live in each monster's lines map
 * keyed by the gem's UID, so one gem draws at most one line per monster and reuses it on later
 * runs.
 */
using System;
using UnityEngine;

/// <summary>
/// 火焰灼烧：攻击范围内的敌人持续受到x点魔法伤害，间隔y秒一次，持续5秒
/// 参数：
///     0：伤害值
///     1：间隔时间
/// </summary>
public class FireBurn : Ability
{
    public FireBurn() 
    { 
    
    }

    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        float range = Convert.ToSingle(gem.AttackRange);
        int hurt=Convert.ToInt32(Params[0]);
        float interval=Convert.ToSingle(Params[1]);
        foreach (GameObject go in gem.lwc.monsters)
        {
            bool result=gem.isInRange(go.transform.position.x, go.transform.position.y,range);
            if (result)
            {
                FireBurnBuff fb = new FireBurnBuff();
                fb.EndTime = Time.time + 5;
                fb.value = hurt;
                fb.IntervalTime = interval;
                fb.ExecuteCategory = ExecuteCategory.周期;
                fb.ParentUnit = gem;
                fb.Ability = this;
                Monster monster=go.GetComponent<Monster>();
                monster.addBuff(fb);
                monster.addBuffEffect(new Color32(255, 126, 126, 255));

                showLine(go);
            }
            else
            {
                Monster monster = go.GetComponent<Monster>();
                monster.removeLine(gem.UID);
            }
        }
    }

    private void showLine(GameObject target)
    {
        if (target==null)
        {
            return;
        }
        Gem gem = ReleaseUnit as Gem;
        LineRenderer lr=null;
        Monster monster = target.GetComponent<Monster>();
        var lines=monster.lines;
        // An existing line for this gem is reused; otherwise the laser prefab is instantiated
        // under the monster and recorded under the gem's UID.
        if (lines.ContainsKey(gem.UID))
        {
            lr = lines[gem.UID].GetComponent<LineRenderer>();
        }
        else
        {
            GameObject line=GameObject.Instantiate(gem.lwc.lazerPerfabs);
            line.transform.SetParent(target.transform, false);
            line.transform.position = new Vector3(0, 0, -1);
            lr = line.GetComponent<LineRenderer>();
            
            lines.Add(gem.UID, line);
        }
        lr.SetWidth(0.1f, 0.13f);

        int count = 10; float random = .5f;//放电次数为长度的10倍，随机取值范围为0.5倍
        // The line has 11 vertices: the gem's position, nine points at 10% to 90% of the way to
        // the target, and the target at z -10. Each inner point is shifted by one random amount
        // within ±0.05 on both x and y, so the line jitters anew on each run.
        lr.SetVertexCount(count + 1);
        lr.SetPosition(0, ReleaseUnit.transform.position);
        for (int i = 1; i < count; i++)
        {
            Vector3 posOnLine = Vector3.Lerp(ReleaseUnit.transform.position, target.transform.position, 0.1f * i);
            float offset = (UnityEngine.Random.Range(-random, random)) * 0.1f;//随即与线差距的值
            Vector3 pos = new Vector3(offset + posOnLine.x, offset + posOnLine.y, posOnLine.z);
            lr.SetPosition(i, pos);
        }
        lr.SetPosition(count, new Vector3(target.transform.position.x,target.transform.position.y,-10));
    }
}
