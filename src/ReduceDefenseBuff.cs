using UnityEngine;

/// <summary>
/// 减防效果
/// </summary>
public class ReduceDefenseBuff:Buff
{
    public int value;
    public ReduceDefenseBuff() 
    { 
    
    }

    /// <summary>
    /// Defense can go negative; nothing here limits it.
    /// </summary>
    public override void execute(Unit unit)
    {
        //Add reduce defense effect
        unit.Defense -= value;
    }

    public override void removeFrom(Unit unit)
    {
        unit.Defense += value;
    }
}
