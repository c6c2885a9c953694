/*
 * Holds business settings in a process-wide instance that the static constructor creates and that
 * can be replaced through Current. Typed getters read fixed keys with defaults. Each instance owns
 * its own MessageQueue, so subscribers on a replaced instance's queue are not carried over.
 */
namespace BrataNex
{
    /// <summary>
    /// 业务
    /// </summary>
    public class TheBns : GlobalSettings
    {
        public const string stringDataSourceNameChangedMessageKey = "TheBns.Current.DataSourceName";

        private const string stringDataSourceName = "DefaultDataSourceName";
        private const string stringBusinessEventIDMinimum = "DefaultBusinessEventIDMinimum";
        private const string stringBusinessEventIDMaximum = "DefaultBusinessEventIDMaximum";

        private static TheBns theBns;
        public static TheBns Current
        {
            get { return theBns; }
            set { theBns = value; }
        }

        public MessageQueue Message { get; private set; }

        static TheBns()
        {
            theBns = new TheBns();
        }

        public TheBns()
        {
            Message = new MessageQueue();
        }

        public string GetDataSourceName()
        {
            return TryGetValue<string>(stringDataSourceName, "DbSource");
        }

        public void SetDataSourceName(string dsName)
        {
            // Writes the same key that GetDataSourceName reads.
            SetValue(stringDataSourceName, dsName);
        }

        public int GetBusinessEventIDMinimum()
        {
            // The default lower bound is 2^30, which makes the default ID range 1073741824 through
            // int.MaxValue.
            return TryGetValue<int>(stringBusinessEventIDMinimum, 1073741824);
        }

        public int GetBusinessEventIDMaximum()
        {
            return TryGetValue<int>(stringBusinessEventIDMaximum, int.MaxValue);
        }
    }
}
