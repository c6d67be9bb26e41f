/*
 * Fills the gem detail panel: SetData puts the caller's sprite on the image, copies the gem's
 * stats into the text fields and lists its abilities one per line.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one gem: picture, title, level, attack, speed, range, damage dealt and abilities.
/// </summary>
public class GemInfoPanel : UIPanelBase
{
    public Image imgGem;

    public Text txtTitle;

    public Text txtLevel;

    public Text txtAttack;

    public Text txtSpeed;

    public Text txtRange;

    public Text txtTotalHurt;

    public Text txtAbilitys;

    public void SetData(Gem gem, Sprite sprite)
    {
        imgGem.sprite = sprite;
        txtTitle.text = gem.Title;
        txtLevel.text = "Lv" + gem.Level;
        txtAttack.text = gem.AttackForce.ToString();
        // Shows up to two decimals with trailing zeros dropped, so 1.5 shows 1.5, 0.333 shows 0.33
        // and 2.0 shows 2.
        txtSpeed.text = gem.AttackSpeed.ToString("0.##");
        txtRange.text = gem.AttackRange.ToString();
        txtTotalHurt.text = gem.TotalHurt.ToString();

        // With no abilities the text stays empty.
        string abilitys = string.Empty;
        foreach (Ability ability in gem.Abilitys)
        {
            abilitys += ability.AbilityCategory.Title + " Lv" + ability.Level + ": " + ability.Description + "\n";
        }
        txtAbilitys.text = abilitys;
    }
}
