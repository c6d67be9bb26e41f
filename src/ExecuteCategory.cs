/// <summary>
/// Buff执行类别: 单次 once when applied, 周期 again every IntervalTime.
/// </summary>
public enum ExecuteCategory
{
    单次 = 0,
    周期 = 1
}
