using UnityEngine.UI;

/// <summary>
/// The player's profile: name, level, experience, gold, gems, pass level, best maze length and
/// damage.
/// </summary>
public class UserPanel : UIPanelBase
{
    public Text txtName;

    public Text txtLevel;

    public Text txtExperience;

    public Text txtGold;

    public Text txtGem;

    public Text txtPassLevel;

    public Text txtMazeLength;

    public Text txtDamage;

    public void initData()
    {
        UserData user = GlobalManager.getUserData();
        txtName.text = user.Name;
        txtLevel.text = user.Level.ToString();
        txtExperience.text = user.Experience.ToString();
        txtGold.text = user.Gold.ToString();
        txtGem.text = user.CurrencyGem.ToString();
        txtPassLevel.text = user.PassLevel.ToString();
        txtMazeLength.text = user.MazeLength.ToString();
        txtDamage.text = user.Damage.ToString();
    }
}
