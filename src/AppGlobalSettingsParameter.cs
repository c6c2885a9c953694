/*
 * Holds the type that AppGlobalSettings instantiates for Current, defaulting to AppGlobalSettings
 * itself; change it before first use.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 全局设置的参数
    /// </summary>
    public class AppGlobalSettingsParameter
    {
        /// <summary>
        /// 类型
        /// </summary>
        public static Type AppGlobalSettingsType { get; set; }

        static AppGlobalSettingsParameter()
        {
            AppGlobalSettingsType = typeof(AppGlobalSettings);
        }
    }
}
