using UnityEngine;
/// <summary>
/// 减防光环
/// </summary>
public class ReduceDefenseAura : Ability
{
    public ReduceDefenseAura()
    { 
    
    }

    /// <summary>
    /// Empty: this ability has no effect when executed.
    /// </summary>
    public override void execute()
    {
    }
}
