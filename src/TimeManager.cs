/// <summary>
/// 时间管理
/// </summary>
public static class TimeManager
{
    /// <summary>
    /// 时间缩放：1 游戏进行，0 游戏暂停
    /// </summary>
    public static float scale = 1f;
}
