/// <summary>
/// 制作团队 (credits) panel.
/// </summary>
public class MakerPanel : UIPanelBase
{
    public void show()
    {
        Show(true);
    }
}
