/*
 * Builds an ability category from a game data record: getSingle fetches the AbilityCategoryData
 * for an ID through GameData, copies its ID, texts and picture name, and casts its three stored
 * numbers to the TriggerScene, TriggerTarget and TargetCategory enums.
 */
using System;

/// <summary>
/// 技能类别，主要描述技能所需数据和触发场景
/// </summary>
public class AbilityCategory
{
    public int ID;
    public String Title;
    public String Description;
    public String PicName;

    public AbilityCategory()
    { 
    }

    /// <summary>
    /// 触发场景
    /// </summary>
    public TriggerScene TriggerScene { get; set; }

    /// <summary>
    /// 触发目标
    /// </summary>
    public TriggerTarget TriggerTarget { get; set; }

    /// <summary>
    /// Each call returns a new instance, and the enum casts do not check that the stored number is
    /// a defined member.
    /// </summary>
    public static AbilityCategory getSingle(int ID)
    {
        AbilityCategoryData ad =GameData.getSingleData<AbilityCategoryData>(ID);
        AbilityCategory ac = new AbilityCategory()
        {
            ID = ad.ID,
            Title = ad.Title,
            Description = ad.Description,
            PicName = ad.PicName,
            TriggerScene = (TriggerScene)ad.TriggerScene,
            TriggerTarget = (TriggerTarget)ad.TriggerTarget,
            TargetCategory = (TargetCategory)ad.TargetCategory
        };
        return ac;
    }

    /// <summary>
    /// 技能释放对象类型
    /// </summary>
    public TargetCategory TargetCategory { get; set; }
}
