/*
 * Lets a configuration section contain repeated cache child elements, each parsed into a
 * CacheElement and keyed by its Name.
 */
using System.Configuration;

namespace BrataNex
{
	public class CacheElementCollection : ConfigurationElementCollection
	{
		const string stringCache = "cache";


		public CacheElement this[int index]
		{
			get { return (CacheElement)BaseGet(index); }
		}


		public override ConfigurationElementCollectionType CollectionType
		{
			// BasicMap lets entries appear directly as cache elements, without add, remove or
			// clear wrappers.
			get { return ConfigurationElementCollectionType.BasicMap; }
		}

		protected override string ElementName
		{
			get { return stringCache; }
		}

		protected override ConfigurationElement CreateNewElement()
		{
			return new CacheElement();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			// Entries are keyed by the name attribute.
			return (element as CacheElement).Name;
		}
	}
}
