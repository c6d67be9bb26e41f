using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 复活面板: offered when the castle falls while revives remain.
/// </summary>
public class FuhuoPanel : UIPanelBase
{
    public Text txtCount;

    public void showFuhuo()
    {
        LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController>();
        txtCount.text = string.Format(GameData.getText("80"), lwc.resurrectionCount);
    }

    /// <summary>
    /// Uses one revive, restores the castle's life and lets the level go on by playing again the
    /// wave that broke the castle: its monsters spawn anew from the start.
    /// </summary>
    public void resurrection()
    {
        LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController>();
        lwc.resurrectionCount--;
        lwc.CastleLife = lwc.castleLifeBase;
        Hide(false);
        lwc.enemiesSpawned = 0;
        lwc.showMonsterCount();
        lwc.gameState = GameState.提示出怪;
    }

    /// <summary>
    /// Closes the panel for a new run.
    /// </summary>
    public void resurrectionRefresh()
    {
        Hide(false);
    }
}
