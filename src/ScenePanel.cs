using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One world of the castle menu. Its start button opens the sub-panel, whose buttons lead to
/// level selection or the hero screen.
/// </summary>
public class ScenePanel : MonoBehaviour
{
    public GameObject floor;

    public GameObject tree;

    public GameObject stone;

    public GameObject cloudBig;

    public GameObject cloudSmall;

    public Text txtTitle;

    public Text txtDescription;

    public int sceneID;

    public GameObject subPanel;

    public GameObject btnStart;

    public void startClick()
    {
        btnStart.SetActive(false);
        subPanel.SetActive(true);
    }

    public void goToSelectLevel()
    {
        GlobalManager.loadScene("SelectLevel");
    }

    public void goToMyHero()
    {
        GlobalManager.loadScene("MyHero");
    }
}
