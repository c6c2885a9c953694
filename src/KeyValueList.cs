using System.Collections.Generic;
using System.Linq;

namespace BrataNex
{
    /// <summary>
    /// 键值对列表
    /// </summary>
    public class KeyValueList<TKey, TValue> : List<KeyValue<TKey, TValue>>
    {
        /// <summary>
        /// 获取键对应的值
        /// </summary>
        /// <param name="key">键</param>
        /// <returns></returns>
        public TValue this[TKey key]
        {
            get { return this.First(c => Equals(c.Key, key)).Value; }
        }

        /// <summary>
        /// 是否包含键
        /// </summary>
        /// <param name="key">键</param>
        /// <returns></returns>
        public bool ContainsKey(TKey key)
        {
            return this.Any(c => Equals(c.Key, key));
        }
    }
}
