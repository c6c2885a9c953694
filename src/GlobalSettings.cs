using System.Collections.Generic;

namespace BrataNex
{
    /// <summary>
    /// 设置字典
    /// </summary>
    public class GlobalSettings : Dictionary<string, object>
    {
        /// <summary>
        /// 获取设置值，不存在时返回默认值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public T TryGetValue<T>(string key, T defaultValue)
        {
            object value;
            if (TryGetValue(key, out value) && value is T)
                return (T)value;
            return defaultValue;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void SetValue(string key, object value)
        {
            this[key] = value;
        }
    }
}
