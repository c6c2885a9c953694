using System;

namespace BrataNex
{
    /// <summary>
    /// 类型的扩展
    /// </summary>
    public static class TypeExtension
    {
        /// <summary>
        /// 是否为可空泛型
        /// </summary>
        /// <param name="source">类型</param>
        /// <returns></returns>
        public static bool IsNullableGeneric(this Type source)
        {
            return source.IsGenericType && source.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
    }
}
