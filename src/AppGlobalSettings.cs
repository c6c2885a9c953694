/*
 * Provides one process-wide settings instance, built in the static constructor from the type named
 * by AppGlobalSettingsParameter.AppGlobalSettingsType. That type must therefore be set before
 * AppGlobalSettings is first touched, and it must derive from AppGlobalSettings. Each instance
 * records the managed id of the thread that constructed it, which for Current is the first thread
 * to touch the class, and owns its own MessageQueue.
 */
using System;
using System.Threading;
using System.Xml.Serialization;

namespace BrataNex
{
    /// <summary>
    /// 全局设置
    /// </summary>
    public class AppGlobalSettings : GlobalSettings
    {
        protected static AppGlobalSettings theApp;
        /// <summary>
        /// 静态实例
        /// </summary>
        public static AppGlobalSettings Current
        {
            get { return theApp; }
        }

        /// <summary>
        /// 主线程Id
        /// </summary>
        public int MainThreadId { get; private set; }

        /// <summary>
        /// 设置类型注册表
        /// </summary>
        public static SettingsTypeCollection SettingsTypes { get; private set; }

        /// <summary>
        /// 消息队列
        /// </summary>
        public MessageQueue Message { get; private set; }

        static AppGlobalSettings()
        {
            SettingsTypes = new SettingsTypeCollection();
            SettingsTypes.Add(typeof(GlobalSettingsSection));
            // The cast throws if the configured type does not derive from AppGlobalSettings, and
            // that surfaces as a type initialization failure.
            theApp = (AppGlobalSettings)Activator.CreateInstance(AppGlobalSettingsParameter.AppGlobalSettingsType);
        }

        public AppGlobalSettings()
        {
            MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            Message = new MessageQueue();
        }

        public static string GetApplicationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
