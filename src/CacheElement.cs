/*
 * Reads and writes the settings of one cache entry from a .NET configuration file as typed
 * properties. Each property stores its value in the base ConfigurationElement's property bag under
 * an attribute name held in a constant.
 */
using System;
using System.Configuration;
namespace BrataNex
{
	/// <summary>
	/// 定义缓存元素。
	/// </summary>
	public class CacheElement : ConfigurationElement
	{
		/// <summary>
		/// The constants are used both in the ConfigurationProperty attributes and in the indexer
		/// lookups, so the declared attribute name and the stored key stay the same.
		/// </summary>
		const string stringName = "name";
		const string stringOutTime = "outTime";
		const string stringAutoActiveTime = "autoActiveTime";
		const string stringRefreshFrequency = "refreshFrequency";

		/// <summary>
		/// 名称。
		/// </summary>
		[ConfigurationProperty(stringName)]
		public string Name
		{
			get { return (string)base[stringName]; }
			set { base[stringName] = value; }
		}

		/// <summary>
		/// 缓存失效时间。
		/// </summary>
		[ConfigurationProperty(stringOutTime, DefaultValue = null)]
		public TimeSpan? OutTime
		{
			// The default is null, so an entry without an outTime attribute has no expiry value.
			get { return (TimeSpan?)base[stringOutTime]; }
			set { base[stringOutTime] = value; }
		}

		/// <summary>
		/// 访问数据后自动更新时间。
		/// </summary>
		[ConfigurationProperty(stringAutoActiveTime, DefaultValue = true)]
		public bool AutoActiveTime
		{
			get { return (bool)base[stringAutoActiveTime]; }
			set { base[stringAutoActiveTime] = value; }
		}

		/// <summary>
		/// 缓存更新频次（毫秒）。
		/// </summary>
		[ConfigurationProperty(stringRefreshFrequency, DefaultValue = 1 * 60 * 1000)]
		public int RefreshFrequency
		{
			// The default is 1 × 60 × 1000 = 60000 milliseconds, which is one minute.
			get { return (int)base[stringRefreshFrequency]; }
			set { base[stringRefreshFrequency] = value; }
		}
	}
}
