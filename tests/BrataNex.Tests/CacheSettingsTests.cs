/*
 * Reads cache settings from the test project's configuration file and checks both entries. The
 * first has explicit values. The second is expected to show the defaults: no timeout, automatic
 * active time and a 60000 refresh frequency.
 */
using System;
using Xunit;

namespace BrataNex.Tests
{
    public class CacheSettingsTests
    {
        [Fact]
        public void ReadsCachesFromConfigFileWithDefaults()
        {
            CacheElementCollection caches = CacheSettings.GetSettings().Caches;

            Assert.Equal(2, caches.Count);
            Assert.Equal("users", caches[0].Name);
            Assert.Equal(TimeSpan.FromMinutes(10), caches[0].OutTime);
            Assert.False(caches[0].AutoActiveTime);
            Assert.Equal(5000, caches[0].RefreshFrequency);

            Assert.Equal("plain", caches[1].Name);
            Assert.Null(caches[1].OutTime);
            Assert.True(caches[1].AutoActiveTime);
            Assert.Equal(60000, caches[1].RefreshFrequency);
        }
    }
}
