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

    /// <summary>
    /// Its fill is the part of the cooling time still to run.
    /// </summary>
    public Image coolingImage;

    void Start()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    void Update()
    {
        if (ability != null && coolingImage != null)
        {
            float remain = ability.CoolingTime - (Time.time - ability.ReleaseTime);
            coolingImage.fillAmount = ability.CoolingTime > 0 ? Mathf.Clamp01(remain / ability.CoolingTime) : 0f;
        }
    }

    /// <summary>
    /// Ready once CoolingTime has passed since ReleaseTime, which starts at 0.
    /// </summary>
    public void OnClick()
    {
        if (ability == null || Time.time - ability.ReleaseTime < ability.CoolingTime)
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
