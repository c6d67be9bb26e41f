using System.Collections.Generic;

/// <summary>
/// A hero; Abilitys holds ability category IDs of its skills.
/// </summary>
public class HeroData
{
    public HeroData()
    {
    }

    public int ID { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public List<int> Abilitys { get; set; }
}
