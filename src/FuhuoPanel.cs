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
    /// Uses one revive, restores the castle's life and lets the level go on from the end of the
    /// wave.
    /// </summary>
    public void resurrection()
    {
        LevelWorldController lwc = Camera.main.GetComponent<LevelWorldController>();
        lwc.resurrectionCount--;
        lwc.CastleLife = lwc.castleLifeBase;
        Hide(false);
        lwc.gameState = GameState.出怪结束;
    }

    /// <summary>
    /// Closes the panel for a new run.
    /// </summary>
    public void resurredctionRefresh()
    {
        Hide(false);
    }
}
