using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every fighting unit. The stats are properties, so Instantiate does not copy them: a
/// copy gets its values from setData or from its creator.
/// </summary>
public class Unit : MonoBehaviour
{
    public int ID { get; set; }

    public string Code { get; set; }

    public string Title { get; set; }

    public string PicName { get; set; }

    public int Level { get; set; }

    public UnitCategory UnitCategory { get; set; }

    public AttackCategory AttackCategory { get; set; }

    public MoveCategory MoveCategory { get; set; }

    public int AttackForce { get; set; }

    public int AttackForceBase { get; set; }

    public double AttackSpeed { get; set; }

    public double AttackSpeedBase { get; set; }

    /// <summary>
    /// In hundredths of a world unit.
    /// </summary>
    public int AttackRange { get; set; }

    public int AttackCount { get; set; }

    public int AttackCountBase { get; set; }

    /// <summary>
    /// A monster's is in hundredths of a world unit per second; a bullet's is in world units per
    /// second.
    /// </summary>
    public int MoveSpeed { get; set; }

    public int MoveSpeedBase { get; set; }

    public int Defense { get; set; }

    public int DefenseBase { get; set; }

    public int Life { get; set; }

    public int LifeBase { get; set; }

    /// <summary>
    /// Damage this unit has dealt.
    /// </summary>
    public int TotalHurt { get; set; }

    private bool isWalk = true;

    public bool IsWalk
    {
        get
        {
            return isWalk;
        }
        set
        {
            isWalk = value;
        }
    }

    public GameObject target;

    private List<Ability> abilitys = new List<Ability>();

    public List<Ability> Abilitys
    {
        get
        {
            return abilitys;
        }
        set
        {
            abilitys = value;
        }
    }

    private List<Buff> buffs = new List<Buff>();

    public List<Buff> Buffs
    {
        get
        {
            return buffs;
        }
        set
        {
            buffs = value;
        }
    }

    private string uid = Guid.NewGuid().ToString();

    /// <summary>
    /// Unique per unit; keys the lines a gem draws on monsters.
    /// </summary>
    public string UID
    {
        get
        {
            return uid;
        }
    }

    /// <summary>
    /// Runs the abilities triggered in this scene: passive ones with execute(), the others with the
    /// targets.
    /// </summary>
    public void executeAbility(TriggerScene scene, object[] targets = null)
    {
        foreach (Ability ability in Abilitys)
        {
            if (ability.AbilityCategory.TriggerScene != scene)
            {
                continue;
            }
            if (scene == TriggerScene.被动触发)
            {
                ability.execute();
            }
            else
            {
                ability.execute(targets);
            }
        }
    }

    /// <summary>
    /// Applies the buff at once. A buff of the same type from the same ability only gets the new
    /// EndTime.
    /// </summary>
    public void addBuff(Buff buff)
    {
        foreach (Buff one in Buffs)
        {
            if (one.GetType() == buff.GetType() && one.Ability == buff.Ability)
            {
                one.EndTime = buff.EndTime;
                return;
            }
        }
        buff.StartTime = Time.time;
        buff.LastExecuteTime = Time.time;
        buff.execute(this);
        buff.isFirstExecute = true;
        Buffs.Add(buff);
    }

    /// <summary>
    /// Removes expired buffs and runs periodic ones every IntervalTime.
    /// </summary>
    public void buffUpdate()
    {
        for (int i = Buffs.Count - 1; i >= 0; i--)
        {
            Buff buff = Buffs[i];
            if (Time.time >= buff.EndTime)
            {
                buff.removeFrom(this);
                Buffs.RemoveAt(i);
            }
            else if (buff.ExecuteCategory == ExecuteCategory.周期 && Time.time - buff.LastExecuteTime >= buff.IntervalTime)
            {
                buff.executeInterval(this);
                buff.LastExecuteTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Magic damage ignores defense. The source may be null.
    /// </summary>
    public void magicAttack(int hurt, Unit source)
    {
        Life -= hurt;
        if (source != null)
        {
            source.TotalHurt += hurt;
        }
    }

    /// <summary>
    /// Physical damage is reduced by defense, never below 0. The source may be null.
    /// </summary>
    public void physicsAttack(int hurt, Unit source)
    {
        int damage = Mathf.Max(hurt - Defense, 0);
        Life -= damage;
        if (source != null)
        {
            source.TotalHurt += damage;
        }
    }
}
