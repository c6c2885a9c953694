/*
 * Tests global settings. It covers the application-wide instance with defaults and sections, typed
 * reads that fall back on a type mismatch, merging that keeps existing keys, swapping the settings
 * class before first use, and the business settings defaults.
 */
using System;
using Xunit;

namespace BrataNex.Tests
{
    public class SettingsTests
    {
        public class CustomSettings : AppGlobalSettings
        {
        }

        [Fact]
        public void AppGlobalSettingsGivesDefaultsStoredValuesAndSections()
        {
            AppGlobalSettings app = AppGlobalSettings.Current;
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, AppGlobalSettings.GetApplicationPath());
            Assert.Contains(typeof(GlobalSettingsSection), AppGlobalSettings.SettingsTypes);
            Assert.Equal("Logs", app.GetLogsDirectoryName());

            // A stored value overrides the built-in default. It is removed afterwards because
            // Current is shared with other tests.
            app.SetValue("DefaultLogsDirectoryName", "Journal");
            Assert.Equal("Journal", app.GetLogsDirectoryName());
            app.Remove("DefaultLogsDirectoryName");

            // A missing section yields an empty collection rather than null.
            Assert.Empty(app.GetSection("absent"));
            GlobalSettings section = new GlobalSettingsSection();
            app.SetSection("db", section);
            Assert.Same(section, app.GetSection("db"));
            app.Remove("db");
        }

        [Fact]
        public void StoredValueOfAnotherTypeGivesDefault()
        {
            GlobalSettings settings = new GlobalSettings();
            settings.SetValue("count", "seven");
            // The stored string is not an int, so the default 3 comes back, while reading the same
            // key as a string succeeds.
            Assert.Equal(3, settings.TryGetValue<int>("count", 3));
            Assert.Equal("seven", settings.TryGetValue<string>("count", null));
        }

        [Fact]
        public void CombineAddsMissingKeysAndKeepsExistingOnes()
        {
            GlobalSettings source = new GlobalSettings();
            source.SetValue("a", 1);
            GlobalSettings other = new GlobalSettings();
            other.SetValue("a", 2);
            other.SetValue("b", 3);

            // Combine only adds b; a keeps its value 1 from the source.
            source.Combine(other);

            Assert.Equal(1, source["a"]);
            Assert.Equal(3, source["b"]);
        }

        [Fact]
        public void SettingsTypeIsReplacedBeforeFirstUse()
        {
            // A separate AppDomain gives a fresh Current, so an earlier test that already created
            // one there cannot interfere.
            AppDomain domain = AppDomain.CreateDomain("settings", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(ReplaceSettingsType);
                Assert.Equal(typeof(CustomSettings).FullName, domain.GetData("type"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void ReplaceSettingsType()
        {
            AppGlobalSettingsParameter.AppGlobalSettingsType = typeof(CustomSettings);
            // The type name travels back through domain data because this callback runs inside the
            // other domain.
            AppDomain.CurrentDomain.SetData("type", AppGlobalSettings.Current.GetType().FullName);
        }

        [Fact]
        public void TheBnsGivesBusinessDefaultsAndKeepsDataSourceName()
        {
            Assert.NotNull(TheBns.Current);
            TheBns bns = new TheBns();
            Assert.Equal("DbSource", bns.GetDataSourceName());
            // Business event IDs are expected to default to the range 1073741824 to int.MaxValue.
            Assert.Equal(1073741824, bns.GetBusinessEventIDMinimum());
            Assert.Equal(int.MaxValue, bns.GetBusinessEventIDMaximum());
            Assert.Equal("DbSource.Geo", bns.GetGeoDataSourceName());
            Assert.Equal("Business.Default", bns.GetBusinessType());

            bns.SetDataSourceName("Orders");
            Assert.Equal("Orders", bns.GetDataSourceName());
        }
    }
}
