using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a monster's "lifeBar" child: follows the monster's Life and shows current/max as the bar's
/// fill, through its Image if it has one, else through the x scale.
/// </summary>
public class LifeBar : MonoBehaviour
{
    public int currentHealth;

    public int maxHealth;

    private float scaleX;

    void Start()
    {
        scaleX = transform.localScale.x;
    }

    void Update()
    {
        Monster monster = transform.parent.GetComponent<Monster>();
        if (monster != null)
        {
            currentHealth = monster.Life;
        }

        float fill = maxHealth > 0 ? Mathf.Clamp01((float)currentHealth / maxHealth) : 0f;
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.fillAmount = fill;
        }
        else
        {
            transform.localScale = new Vector3(scaleX * fill, transform.localScale.y, transform.localScale.z);
        }
    }
}
