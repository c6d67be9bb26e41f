using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when a level is won: gives the rewards and shows them.
/// </summary>
public class SuccessPanel : UIPanelBase
{
    public Button btnNext;

    public Button btnAgain;

    public Text txtGold;

    public Text txtExperience;

    public Text txtHeroExperience;

    /// <summary>
    /// Raises PassLevel to the level's Sort, gives the battle hero its experience, then the gold and
    /// castle experience through getReward, which saves and reports.
    /// </summary>
    public void levelSuccess()
    {
        LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController>();
        LevelData levelData = lwc.levelData;
        UserData userData = GlobalManager.getUserData();
        if (levelData.Sort > userData.PassLevel)
        {
            userData.PassLevel = levelData.Sort;
        }
        lwc.addHeroExperience(userData, levelData.HeroExperience);
        lwc.getReward(levelData.Gold, levelData.Experience);

        txtGold.text = string.Format(GameData.getText("76"), levelData.Gold);
        txtExperience.text = string.Format(GameData.getText("77"), levelData.Experience);
        txtHeroExperience.text = string.Format(GameData.getText("78"), levelData.HeroExperience);
    }
}
