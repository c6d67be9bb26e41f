using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero of the hero screen, with its selected, in-battle and locked marks.
/// </summary>
public class HeroAvatar : MonoBehaviour
{
    public Image avatarImage;

    public int Id;

    public GameObject selectedImage;

    public GameObject inBattleImage;

    public GameObject lockImage;

    private Sprite avatar;

    /// <summary>
    /// Shown on avatarImage.
    /// </summary>
    public Sprite Avatar
    {
        get
        {
            return avatar;
        }
        set
        {
            avatar = value;
            avatarImage.sprite = value;
        }
    }
}
