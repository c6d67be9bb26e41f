/// <summary>
/// Table row for a gem category.
/// </summary>
public class GemCategoryData
{
    public GemCategoryData()
    {
    }

    public int ID { get; set; }

    public string Title { get; set; }
}
