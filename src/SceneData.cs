/// <summary>
/// One world; Sort names its art folder, BackgroundColor is 0 to 255 RGB and Rate scales monster life.
/// </summary>
public class SceneData
{
    public SceneData()
    {
    }

    public int ID { get; set; }

    public int Sort { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public int[] BackgroundColor { get; set; }

    public double Rate { get; set; }
}
