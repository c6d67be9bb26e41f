using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skill of the hero screen.
/// </summary>
public class MyHeroSkillItem : MonoBehaviour
{
    public Image SkillIcon;

    public GameObject SelectedImage;
}
