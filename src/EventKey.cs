/// <summary>
/// 事件键
/// </summary>
public enum EventKey
{
}
