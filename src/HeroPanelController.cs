using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the hero of the list item that was clicked.
/// </summary>
public class HeroPanelController : MonoBehaviour
{
    public Text txtTitle;

    public Text txtLevel;

    public void OnHeroSelected(GameObject item)
    {
        Hero hero = item.GetComponent<HeroItemData>().data;
        txtTitle.text = hero.Title;
        txtLevel.text = "Lv" + hero.Level;
    }
}
