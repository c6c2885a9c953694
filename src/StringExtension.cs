namespace BrataNex
{
    /// <summary>
    /// 字符串的扩展
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 是否为null或空白
        /// </summary>
        /// <param name="source">字符串</param>
        /// <returns></returns>
        public static bool IsNullOrBlank(this string source)
        {
            return string.IsNullOrWhiteSpace(source);
        }
    }
}
