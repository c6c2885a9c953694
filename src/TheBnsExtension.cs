/*
 * Adds getters for two more business settings on TheBns, passing "DbSource.Geo" and
 * "Business.Default" as the default values for their keys.
 */
using BrataNex;

namespace BrataNex
{
    /// <summary>
    /// 对业务扩展（业务路径）
    /// </summary>
    public static class TheBnsExtension
    {
        private const string stringGeoDataSourceName = "DefaultGeoDataSourceName";
        private const string stringBusinessType = "DefaultBusinessType";

        public static string GetGeoDataSourceName(this TheBns source)
        {
            return source.TryGetValue<string>(stringGeoDataSourceName, "DbSource.Geo");
        }

        public static string GetBusinessType(this TheBns source)
        {
            return source.TryGetValue<string>(stringBusinessType, "Business.Default");
        }
    }
}
