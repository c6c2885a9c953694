/*
 * Reads the logs directory name from the application settings under a fixed key, passing "Logs" as
 * the default value.
 */
using BrataNex;

namespace BrataNex
{
    /// <summary>
    /// 应用程序全局设置扩展的全局路径
    /// </summary>
    public static class AppGlobalSettingsPathExtension
    {
        private const string stringLogsDirectoryName = "DefaultLogsDirectoryName";

        public static string GetLogsDirectoryName(this AppGlobalSettings source)
        {
            return source.TryGetValue<string>(stringLogsDirectoryName, "Logs");
        }
    }
}
