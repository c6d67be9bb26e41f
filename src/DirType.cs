/// <summary>
/// Direction between two cells; the names are part of the arrow sprite names ("jt-East").
/// </summary>
public enum DirType
{
    East,
    South,
    West,
    North,
    EastSouth,
    WestSouth,
    WestNorth,
    EastNorth
}
