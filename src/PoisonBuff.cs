using UnityEngine;

/// <summary>
/// 中毒效果，效果为扣血并降低移动速度，减少后的移动速度不小于基础值的20%
/// </summary>
public class PoisonBuff:Buff
{
    /// <summary>
    /// 间隔时间扣血的值
    /// </summary>
    public int hurt;
    /// <summary>
    /// 降低速度比例
    /// </summary>
    public float reduceSpeedRate;

    private float maxReduceSpeedRate = 0.8f;

    /// <summary>
    /// 实际降低的速度（下限截断之后），移除时加回
    /// </summary>
    private int taken;

    public PoisonBuff()
    { 
    }

    /// <summary>
    /// 执行可能对宿主进行的操作
    /// </summary>
    /// <param name="unit"></param>
    public override void execute(Unit unit)
    {
        //增加中毒扣血效果
        unit.magicAttack(hurt,unit);

        //增加减速比例
        taken = unit.MoveSpeed;
        unit.MoveSpeed -= (int)(unit.MoveSpeedBase * reduceSpeedRate);
        // With base 10 and a rate of 0.9, speed would drop to 1; the clamp holds it at 2.
        if (unit.MoveSpeed < (1 - maxReduceSpeedRate) * unit.MoveSpeedBase)//不能让速度比基础速度的百分之二十低
        {
            unit.MoveSpeed = Mathf.RoundToInt((1 - maxReduceSpeedRate) * unit.MoveSpeedBase);
        }
        taken -= unit.MoveSpeed;
    }

    public override void executeInterval(Unit unit)
    {
        unit.magicAttack(hurt,unit);
    }

    public override void removeFrom(Unit unit)
    {
        // Adds back what the slow took after the clamp, then caps at base.
        unit.MoveSpeed += taken;
        if (unit.MoveSpeed > unit.MoveSpeedBase)
        {
            unit.MoveSpeed = unit.MoveSpeedBase;
        }
        Monster monster = unit as Monster;
        if (monster)
        {
            monster.removeBuffEffect();
        }
    }
}
