/// <summary>
/// 底部面板类别
/// </summary>
public enum BottomPanelCategory
{
    卡牌界面 = 0,
    战斗界面 = 1
}
