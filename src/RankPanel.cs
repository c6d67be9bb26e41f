using System;
using UnityEngine.UI;

/// <summary>
/// Damage ranking from the game server.
/// </summary>
public class RankPanel : UIPanelBase
{
    public Text txtRank;

    /// <summary>
    /// One line per player, highest damage first; says so when the server can't be reached.
    /// </summary>
    public void showDamageRank()
    {
        try
        {
            string text = string.Empty;
            int rank = 1;
            foreach (UserData user in ApiManager.GetDamageRank())
            {
                text += rank + ". " + user.DeviceID + "  " + user.Damage + "\n";
                rank++;
            }
            txtRank.text = text;
        }
        catch (Exception)
        {
            txtRank.text = GameData.getText("81");
        }
    }
}
