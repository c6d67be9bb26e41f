/// <summary>
/// 眩晕效果
/// </summary>
public class SwoonBuff:Buff
{
    public SwoonBuff() 
    { 
    }

    /// <summary>
    /// Stops the host from walking; removal sets IsWalk back to true unconditionally.
    /// </summary>
    public override void execute(Unit unit)
    {
        unit.IsWalk = false;
    }

    public override void removeFrom(Unit unit)
    {
        unit.IsWalk = true;
    }
}
