using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero skill button in the battle panel. A click on a ready skill runs an at-once skill
/// straight away; any other skill is selected and waits for its point or target.
/// </summary>
public class BattleSkillPanel : MonoBehaviour
{
    public GameObject iconImage;

    public HeroAbility ability;

    /// <summary>
    /// Shown while the skill is selected.
    /// </summary>
    public GameObject selectedImage;

    void Start()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Ready once CoolingTime has passed since ReleaseTime, which starts at 0.
    /// </summary>
    public void OnClick()
    {
        if (Time.time - ability.ReleaseTime < ability.CoolingTime)
        {
            return;
        }
        if (ability.AbilityCategory.TriggerTarget == TriggerTarget.立即)
        {
            ability.execute();
            ability.ReleaseTime = Time.time;
            return;
        }
        LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController>();
        if (lwc.selectBattleSkillPanel != null)
        {
            lwc.selectBattleSkillPanel.returnOriginal();
        }
        selectedImage.SetActive(true);
        lwc.selectBattleSkillPanel = this;
        lwc.isReleaseSkill = true;
        lwc.cameraManager.NeedCameraMove = false;
    }

    /// <summary>
    /// Clears the selected mark.
    /// </summary>
    public void returnOriginal()
    {
        selectedImage.SetActive(false);
    }
}
