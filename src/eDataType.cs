/*
 * Lists the data types the library handles. Each member carries a DotNetType attribute naming its
 * matching .NET type, so lookups can translate between this enum and runtime types.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum eDataType
    {
        /// <summary>
        /// The tests expect an unmapped class such as Uri to resolve to Object.
        /// </summary>
        [DotNetType(typeof(object))]
        Object,
        [DotNetType(typeof(bool))]
        Boolean,
        [DotNetType(typeof(byte))]
        Byte,
        [DotNetType(typeof(short))]
        Int16,
        [DotNetType(typeof(int))]
        Int32,
        [DotNetType(typeof(long))]
        Int64,
        [DotNetType(typeof(float))]
        Single,
        [DotNetType(typeof(double))]
        Double,
        [DotNetType(typeof(decimal))]
        Decimal,
        [DotNetType(typeof(DateTime))]
        DateTime,
        [DotNetType(typeof(string))]
        String,
        [DotNetType(typeof(Guid))]
        Guid,
        [DotNetType(typeof(byte[]))]
        Binary,
    }
}
