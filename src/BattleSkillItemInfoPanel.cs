using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the battle hero's skill info list.
/// </summary>
public class BattleSkillItemInfoPanel : MonoBehaviour
{
    public GameObject imgHero;

    public Text txtDes;

    public Text txtTitle;

    public Text txtLevel;
}
