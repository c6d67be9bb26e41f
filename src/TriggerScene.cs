/// <summary>
/// 触发场景: 被动触发 runs every frame with execute(); 发射子弹触发 on shooting with
/// execute({monster, bullet}); 子弹击中触发 on hit with execute({monster}).
/// </summary>
public enum TriggerScene
{
    被动触发 = 0,
    发射子弹触发 = 1,
    子弹击中触发 = 2
}
