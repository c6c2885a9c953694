using System;
using System.Reflection;

namespace BrataNex
{
    /// <summary>
    /// 动态类型工厂
    /// </summary>
    public class DynamicTypeFactory
    {
        /// <summary>
        /// Shared by all calls. It decides which dynamic assembly receives each new type.
        /// </summary>
        private static readonly DynamicAssemblyCenter center = new DynamicAssemblyCenter();
        private static readonly object objSync = new object();

        /// <summary>
        /// Source of generated names, incremented under objSync so concurrent calls get distinct
        /// names.
        /// </summary>
        private static int currentIndex = 0;

        /// <summary>
        /// 新建一个<see cref="DynamicClass"/>
        /// </summary>
        /// <returns></returns>
        public static DynamicTypeBuilder New()
        {
            return New(GetDynamicClassName());
        }

        /// <summary>
        /// 新建一个<see cref="DynamicClass"/>
        /// </summary>
        /// <param name="name">类名称</param>
        /// <returns></returns>
        public static DynamicTypeBuilder New(string name)
        {
            return New(name, TypeAttributes.Public);
        }

        /// <summary>
        /// 新建一个<see cref="DynamicClass"/>
        /// </summary>
        /// <param name="name">类名称</param>
        /// <param name="parent">基类类型</param>
        /// <returns></returns>
        public static DynamicTypeBuilder New(string name, Type parent)
        {
            return New(name, TypeAttributes.Public, parent);
        }

        /// <summary>
        /// 新建一个<see cref="DynamicClass"/>
        /// </summary>
        /// <param name="name">类名称</param>
        /// <param name="attr">类型属性</param>
        /// <returns></returns>
        public static DynamicTypeBuilder New(string name, TypeAttributes attr)
        {
            // Types with no explicit parent derive from DynamicClass.
            return New(name, attr, typeof(DynamicClass));
        }

        /// <summary>
        /// 新建一个<see cref="DynamicClass"/>
        /// </summary>
        /// <param name="name">类名称</param>
        /// <param name="attr">类型属性</param>
        /// <param name="parent">基类类型</param>
        /// <returns></returns>
        public static DynamicTypeBuilder New(string name, TypeAttributes attr, Type parent)
        {
            // The returned builder's type cannot be instantiated until Done is called.
            return new DynamicTypeBuilder(center.GetAvailableAssembly(name).CreateDynamicType(name, attr, parent));
        }

        private static string GetDynamicClassName()
        {
            lock (objSync)
            {
                // Post-increment, so names run DynamicClass_0, DynamicClass_1, and so on.
                return string.Format("{0}_{1}", typeof(DynamicClass).Name, currentIndex++);
            }
        }
    }
}
