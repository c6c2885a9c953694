/*
 * Reflection helpers for any object. One visits every field of the object's runtime type, with its
 * current value, until the callback returns false; the other assigns a public property by name.
 */
using System;
using System.Reflection;

namespace BrataNex
{
    /// <summary>
    /// 对象的扩展
    /// </summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// 遍历对象类型的字段及其值，回调返回false时停止
        /// </summary>
        /// <param name="source">对象</param>
        /// <param name="method">回调</param>
        public static void TraversalFieldsInfo(this object source, Func<FieldInfo, object, bool> method)
        {
            // Static fields are included, and their values are read the same way as instance
            // fields.
            foreach (FieldInfo fi in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!method(fi, fi.GetValue(source)))
                    break;
            }
        }

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="source">对象</param>
        /// <param name="name">属性名称</param>
        /// <param name="value">值</param>
        public static void SetPropertyValue(this object source, string name, object value)
        {
            // An unknown name makes GetProperty return null, so this call throws
            // NullReferenceException.
            source.GetType().GetProperty(name).SetValue(source, value, null);
        }
    }
}
