/// <summary>
/// 地图元素类别. An empty cell is walkable, so Move is another name for Nothing.
/// </summary>
public enum ElementCategory
{
    Nothing = 0,
    Body = 1,
    Gem = 2,
    Stone = 3,
    Move = Nothing
}
