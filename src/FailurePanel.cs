using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the castle falls and no revive is left.
/// </summary>
public class FailurePanel : UIPanelBase
{
    public Text txtWave;

    public void levelFailure()
    {
        LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController>();
        txtWave.text = string.Format(GameData.getText("79"), lwc.Wave);
    }
}
