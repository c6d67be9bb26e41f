/// <summary>
/// Table row for an ability category. The three codes are cast to TriggerScene, TriggerTarget and
/// TargetCategory; Library is the name of the ability's class.
/// </summary>
public class AbilityCategoryData
{
    public AbilityCategoryData()
    {
    }

    public int ID { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public string PicName { get; set; }

    public int TriggerScene { get; set; }

    public int TriggerTarget { get; set; }

    public int TargetCategory { get; set; }

    public string Library { get; set; }
}
