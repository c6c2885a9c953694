namespace BrataNex
{
    /// <summary>
    /// 全局设置的扩展
    /// </summary>
    public static class GlobalSettingsExtension
    {
        /// <summary>
        /// 获得节点中的段数据
        /// </summary>
        /// <param name="source">全局设置</param>
        /// <param name="key">节点名称</param>
        /// <returns></returns>
        public static GlobalSettings GetSection(this GlobalSettings source, string key)
        {
            // The fallback passed in is a new empty GlobalSettings on every call.
            return source.TryGetValue<GlobalSettings>(key, new GlobalSettings());
        }

        /// <summary>
        /// 设置段数据
        /// </summary>
        /// <param name="source">全局设置</param>
        /// <param name="key">节点名称</param>
        /// <param name="settings">段数据</param>
        public static void SetSection(this GlobalSettings source, string key, GlobalSettings settings)
        {
            source.SetValue(key, settings);
        }

        /// <summary>
        /// 组合段数据
        /// </summary>
        /// <param name="source">全局设置</param>
        /// <param name="settings">段数据</param>
        public static void Combine(this GlobalSettings source, GlobalSettings settings)
        {
            // Existing keys win. E.g. source {a:1} combined with {a:2, b:3} gives {a:1, b:3}.
            foreach (var item in settings)
            {
                if (!source.ContainsKey(item.Key))
                    source[item.Key] = item.Value;
            }
        }
    }
}
