/// <summary>
/// 元素所处的造型类型
/// </summary>
public enum BodyCategory
{
    Floor,
    Start,
    Middle,
    End
}
