/*
 * Tracks one reflection-emit assembly and module, together with every type defined through it.
 * Callers must assign Module before calling CreateDynamicType. That method defines the type in the
 * module and records its builder, so HasType can later check which names are already taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace BrataNex
{
    class DynamicAssembly
    {
        /// <summary>
        /// 动态程序集
        /// </summary>
        public AssemblyBuilder Assembly
        {
            get;
            set;
        }

        /// <summary>
        /// 动态模块
        /// </summary>
        public ModuleBuilder Module
        {
            get;
            set;
        }

        /// <summary>
        /// 类型队列
        /// </summary>
        public List<TypeBuilder> Types
        {
            get;
            private set;
        }

        public DynamicAssembly()
        {
            Types = new List<TypeBuilder>();
        }

        /// <summary>
        /// 创建动态类型
        /// </summary>
        /// <param name="name"></param>
        /// <param name="attr"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public TypeBuilder CreateDynamicType(string name, TypeAttributes attr, Type parent)
        {
            TypeBuilder builder = Module.DefineType(name, attr, parent);
            Types.Add(builder);
            return builder;
        }

        /// <summary>
        /// 是否包含指定类型
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public bool HasType(string typeName)
        {
            // Compares against TypeBuilder.Name, which is the simple name without the namespace,
            // so "A.Item" and "B.Item" both match "Item".
            return Types.Any(c => c.Name == typeName);
        }
    }
}
