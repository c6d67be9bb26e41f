using UnityEngine;

/// <summary>
/// Buff基类
/// </summary>
public class Buff
{
    public Buff()
    { 
    }

    public int ID { get; set; }
    /// <summary>
    /// 启动时间
    /// </summary>
    public float StartTime { get; set; }
    /// <summary>
    /// 结束时间
    /// </summary>
    public float EndTime { get; set; }
    /// <summary>
    /// 最近一次执行时间
    /// </summary>
    public float LastExecuteTime { get; set; }
    /// <summary>
    /// 间隔时间
    /// </summary>
    public double IntervalTime { get; set; }
    /// <summary>
    /// 宿主
    /// </summary>
    public Unit ParentUnit { get; set; }
    /// <summary>
    /// 执行类别
    /// </summary>
    public ExecuteCategory ExecuteCategory { get; set; }
    /// <summary>
    /// 所对应的技能
    /// </summary>
    public Ability Ability { get; set; }

    /// <summary>
    /// Marks whether the first execute has happened.
    /// </summary>
    public bool isFirstExecute = false;

    public virtual void execute(Unit unit)
    {
    }
    public virtual void executeInterval(Unit unit)
    {
        
    }
    public virtual void removeFrom(Unit unit)
    { 
    
    }
}
