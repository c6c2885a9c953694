/*
 * Hands out run-only dynamic assemblies for emitting types. It reuses the first held assembly that
 * does not already report the requested type name, and otherwise defines a new assembly with a
 * single module and keeps it in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace BrataNex
{
    /// <summary>
    /// 动态程序集管理中心
    /// </summary>
    class DynamicAssemblyCenter
    {
        /// <summary>
        /// 定义的程序集
        /// </summary>
        private List<DynamicAssembly> listAssemblies = new List<DynamicAssembly>();

        /// <summary>
        /// 取可用程序集
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public DynamicAssembly GetAvailableAssembly(string typeName)
        {
            foreach (var item in listAssemblies)
            {
                // Returns the first assembly for which HasType is false; a new one is created only
                // when every held assembly reports the name.
                if (!item.HasType(typeName))
                    return item;
            }
            return CreateDynamicAssembly(typeName);
        }

        /// <summary>
        /// 创建程序集
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private DynamicAssembly CreateDynamicAssembly(string typeName)
        {
            // Names are numbered by the list count before the add, so with two assemblies already
            // held the new one is DynamicAssembly_2. Run access means the assembly can be executed
            // but not saved.
            AssemblyBuilder dynamicAssemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(GetDynamicAssemblyName()), AssemblyBuilderAccess.Run);
            ModuleBuilder dynamicModuleBuilder = dynamicAssemblyBuilder.DefineDynamicModule("DynamicTypes");
            DynamicAssembly assembly = new DynamicAssembly()
            {
                 Assembly = dynamicAssemblyBuilder,
                  Module = dynamicModuleBuilder,
            };
            listAssemblies.Add(assembly);
            return assembly;
        }

        /// <summary>
        /// 获取动态程序集名称
        /// </summary>
        /// <returns></returns>
        private string GetDynamicAssemblyName()
        {
            lock (this)
            {
                return string.Format("DynamicAssembly_{0}", listAssemblies.Count);
            }
        }
    }
}
