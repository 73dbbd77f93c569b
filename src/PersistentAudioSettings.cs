/// <summary>
/// 保存的声音设置
/// </summary>
public static class PersistentAudioSettings
{
    /// <summary>
    /// 混音器音量：1 默认，0 关闭声音
    /// </summary>
    public static float MixerVolume = 1f;
}
