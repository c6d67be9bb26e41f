/*
 * On each run, every monster inside the gem's attack range gets a fresh five-second PoisonBuff
 * that deals Params[0] magic damage every Params[1] seconds and slows it by Params[2] of its base
 * speed, plus a green tint and a straight line from the gem; monsters outside range lose this
 * gem's line.
 */
using System;
using UnityEngine;

/// <summary>
/// 毒连术：攻击范围内的单位每隔一段时间受到x点伤害，并降低y%的移动速度，持续5秒。
/// 参数：
///     0：伤害值
///     1：间隔时间
///     2：移动速度降低比例
/// </summary>
public class MutiplePoison:Ability
{
    public MutiplePoison() 
    { 
    }

    public override void execute()
    {
        Gem gem = ReleaseUnit as Gem;
        float range = Convert.ToSingle(gem.AttackRange);
        int hurt=Convert.ToInt32(Params[0]);
        float interval=Convert.ToSingle(Params[1]);
        float reduceSpeedRate=Convert.ToSingle(Params[2]);
        foreach (GameObject go in gem.lwc.monsters)
        {
            bool result = gem.isInRange(go.transform.position.x, go.transform.position.y, range);
            if (result)
            {
                PoisonBuff pb = new PoisonBuff();
                pb.EndTime = Time.time + 5;
                pb.hurt = hurt;
                pb.reduceSpeedRate = reduceSpeedRate;
                pb.ExecuteCategory = ExecuteCategory.周期;
                pb.IntervalTime = interval;
                pb.ParentUnit = gem;
                pb.Ability = this;
                Monster monster = go.GetComponent<Monster>();
                monster.addBuff(pb);
                monster.addBuffEffect(new Color32(120, 255, 138, 255));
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
        if (target == null)
        {
            return;
        }
        Gem gem = ReleaseUnit as Gem;
        LineRenderer lr = null;
        Monster monster = target.GetComponent<Monster>();
        var lines = monster.lines;
        // Lines are stored in the monster's lines map under the gem's UID, so each gem keeps one
        // line per monster, made from positionLinePerfabs on first use and reused afterwards.
        if (lines.ContainsKey(gem.UID))
        {
            lr = lines[gem.UID].GetComponent<LineRenderer>();
        }
        else
        {
            GameObject line = GameObject.Instantiate(gem.lwc.positionLinePerfabs);
            line.transform.SetParent(target.transform, false);
            line.transform.position = new Vector3(0, 0, -1);
            lr = line.GetComponent<LineRenderer>();

            lines.Add(gem.UID, line);
        }
        lr.SetWidth(.1f, .13f);
        // Only two points are set here: the gem's position and the monster's position at z -10.
        lr.SetPosition(0, ReleaseUnit.transform.position);
        lr.SetPosition(1, new Vector3(target.transform.position.x, target.transform.position.y, -10));
    }
}
