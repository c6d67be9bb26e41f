/// <summary>
/// First-time guide of the level.
/// </summary>
public class GuidePanel : UIPanelBase
{
    public event System.Action onGuideFinish;

    /// <summary>
    /// Saves that the guide was seen, closes it and raises onGuideFinish.
    /// </summary>
    public void finishGuide()
    {
        UserData userData = GlobalManager.getUserData();
        userData.IsGuided = 1;
        GlobalManager.saveUserData(userData);
        Hide(false);
        if (onGuideFinish != null)
        {
            onGuideFinish();
        }
    }
}
