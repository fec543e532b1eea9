/// <summary>
/// 统计事件名
/// </summary>
public static class UMEvent
{
    /// <summary>
    /// Event names are plain public static strings, so they can be reassigned at runtime.
    /// </summary>
    public static string StartGame = "cishu1";
    public static string StartLv = "guanka1";
    public static string FailedLv = "guanka2";
    public static string WinLv = "guanka3";
}
