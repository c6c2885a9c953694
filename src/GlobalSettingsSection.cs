namespace BrataNex
{
    /// <summary>
    /// 设置段
    /// </summary>
    public class GlobalSettingsSection : GlobalSettings
    {
    }
}
