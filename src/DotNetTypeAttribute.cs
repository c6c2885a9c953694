/*
 * Builds two static lookup tables between eDataType values and .NET types from the
 * DotNetTypeAttribute on each enum field, filled once by the static constructor.
 * GetType(eDataType) reads the forward table; GetType(Type) resolves a .NET type to an eDataType,
 * treating enums as Int32, unwrapping nullables and walking base types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrataNex
{
    /// <summary>
    /// .Net类型特性
    /// </summary>
    /// <remarks>
    /// 通过此特性可以在进程中使用规定枚举值多类枚举类型
    /// </remarks>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class DotNetTypeAttribute : Attribute
    {
        /// <summary>
        /// Every eDataType value seen during Install maps to a type; a later field with the same
        /// value overwrites an earlier one.
        /// </summary>
        static Dictionary<eDataType, Type> dicDataTypeToType;

        /// <summary>
        /// Reverse table; several enum values can share one .NET type, so only the first one
        /// registered is kept.
        /// </summary>
        static Dictionary<Type, eDataType> dicTypeToDataType;

        /// <summary>
        /// 所属类型
        /// </summary>
        public Type Type { get; set; }

        #region Ctor

        /// <summary>
        /// 初始化<see cref="DotNetTypeAttribute"/>的新实例。
        /// </summary>
        static DotNetTypeAttribute()
        {
            dicDataTypeToType = new Dictionary<eDataType, Type>();

            dicTypeToDataType = new Dictionary<Type, eDataType>();

            // The tables must exist before Install writes to them.
            DotNetTypeAttribute.Install();
        }

        /// <summary>
        /// 初始化<see cref="DotNetTypeAttribute"/>的新实例。
        /// </summary>
        /// <param name="type">数据类型定义</param>
        public DotNetTypeAttribute(Type type)
        {
            this.Type = type;
        }

        #endregion Ctor

        #region Methods

        #region Static

        /// <summary>
        /// 安装数据类型翻译。
        /// </summary>
        private static void Install()
        {
            eDataType.Object.TraversalFieldsInfo(delegate(FieldInfo fi, object val)
            {
                if (fi.FieldType.IsEnum == false)
                    return true;

                var att = fi.GetAttribute<DotNetTypeAttribute>();
                if (att == null)
                    att = new DotNetTypeAttribute(typeof(object));

                dicDataTypeToType[(eDataType)val] = att.Type;

                if (dicTypeToDataType.ContainsKey(att.Type) == false)
                    dicTypeToDataType[att.Type] = (eDataType)val;

                return true;
            });
        }

        /// <summary>
        /// 获取.Net类型
        /// </summary>
        /// <param name="type">数据类型</param>
        /// <returns>.Net类型</returns>
        public static Type GetType(eDataType type)
        {
            // Throws KeyNotFoundException for a value Install did not register.
            return dicDataTypeToType[type];
        }

        public static eDataType GetType(Type type)
        {
            while (type != null)
            {
                if (type.IsEnum)
                    return eDataType.Int32;

                if (type.IsNullableGeneric())
                    type = type.GetGenericArguments()[0];

                if (type.IsEnum)
                    return eDataType.Int32;

                if (dicTypeToDataType.ContainsKey(type))
                    return dicTypeToDataType[type];
                else
                    type = type.BaseType;
            }

            // Reached for null input or when no type in the base chain is registered.
            throw new ArgumentNullException("type");
        }
        #endregion Static

        #endregion Methods
    }
}
