/*
 * Binds the "cacheSettings" configuration section; GetSettings returns null when that section is
 * absent or is of another type.
 */
using System.Configuration;

namespace BrataNex
{
    public class CacheSettings : ConfigurationSection
    {
        private const string stringCacheSettings = "cacheSettings";
        private const string stringCaches = "caches";

        /// <summary>
        /// Because this is the default collection, cache entries sit directly inside the section
        /// element.
        /// </summary>
        [ConfigurationProperty(stringCaches, IsDefaultCollection = true)]
        public CacheElementCollection Caches
        {
            get { return (CacheElementCollection)this[stringCaches]; }
        }

        public static CacheSettings GetSettings()
        {
            return ConfigurationManager.GetSection(stringCacheSettings) as CacheSettings;
        }

    }
}
