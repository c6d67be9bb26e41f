using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a monster's "lifeBar" child: follows the monster's Life and shows current/max as the fill of
/// the bar's image.
/// </summary>
public class LifeBar : MonoBehaviour
{
    public int currentHealth;

    public int maxHealth;

    void Update()
    {
        Monster monster = transform.parent.GetComponent<Monster>();
        if (monster != null)
        {
            currentHealth = monster.Life;
        }
        GetComponent<Image>().fillAmount = maxHealth > 0 ? Mathf.Clamp01((float)currentHealth / maxHealth) : 0f;
    }
}
