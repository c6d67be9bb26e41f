/// <summary>
/// Ability record with an added cooling time, inheriting AbilityData's fields.
/// </summary>
public class HeroAbilityData : AbilityData
{
    public HeroAbilityData()
    {
    }

    public float CoolingTime { get; set; }
}
