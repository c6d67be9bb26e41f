using UnityEngine;

/// <summary>
/// 减速效果，效果为降低移动速度，减少后的移动速度不小于基础值的20%，以次数计算
/// </summary>
public class DecelerateBuff : Buff
{
    /// <summary>
    /// 降低比例
    /// </summary>
    public float value;

    private float maxReduceSpeedRate=0.8f;

    /// <summary>
    /// 实际降低的速度（下限截断之后），移除时加回
    /// </summary>
    private int taken;

    public DecelerateBuff()
    { 
    }

    /// <summary>
    /// The slow is value times MoveSpeedBase, truncated. Speed is clamped to at least 20% of base:
    /// with base 10, speed cannot go below 2. The amount actually taken is kept for removeFrom.
    /// </summary>
    public override void execute(Unit unit)
    {
        taken = unit.MoveSpeed;
        //增加减速比例
        unit.MoveSpeed -= (int)(value * unit.MoveSpeedBase);
        if (unit.MoveSpeed < (1 - maxReduceSpeedRate) * unit.MoveSpeedBase)//不能让速度比基础速度的百分之二十低
        {
            unit.MoveSpeed = Mathf.RoundToInt((1 - maxReduceSpeedRate) * unit.MoveSpeedBase);
        }
        taken -= unit.MoveSpeed;
    }

    public override void removeFrom(Unit unit)
    {
        // Adds back what the slow took after the clamp, then caps the speed at base.
        unit.MoveSpeed += taken;
        if (unit.MoveSpeed > unit.MoveSpeedBase)
        {
            unit.MoveSpeed = unit.MoveSpeedBase;
        }
        Monster monster = unit as Monster;
        if (monster)
        {
            monster.removeBuffEffect();
            monster.resetAnimationSpeed();
        }
    }
}
