using System;
using System.Reflection;

namespace BrataNex
{
    /// <summary>
    /// 成员信息的扩展
    /// </summary>
    public static class MemberInfoExtension
    {
        /// <summary>
        /// 获取成员的特性
        /// </summary>
        /// <typeparam name="T">特性类型</typeparam>
        /// <param name="source">成员</param>
        /// <returns></returns>
        public static T GetAttribute<T>(this MemberInfo source) where T : Attribute
        {
            return Attribute.GetCustomAttribute(source, typeof(T)) as T;
        }
    }
}
