/*
 * Builds a class at run time by filling the ClassTemplate resource with a namespace, class name,
 * base type, attribute lines and property code, then compiling that text in memory with the C#
 * compiler. Compiled types are cached in a static dictionary keyed by the complete source text and
 * guarded by a lock, so an identical definition compiles once per process. The static helpers
 * infer property types from name/value pairs; CreateInstance also copies the values into a new
 * instance.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.CSharp;

namespace BrataNex
{
    /// <summary>
    /// 动态构建器
    /// </summary>
    public class DynamicClassBuilder
    {
        private const string ATTRIBUTES = "#ATTRIBUTES#";
        private const string CLASSNAME = "#CLASSNAME#";
        private const string PARENTNAME = "#PARENTNAME#";
        private const string PROPERTIES = "#PROPERTIES#";
        private const string USINGS = "#USINGS#";
        private const string NAMESPACE = "#NAMESPACE#";

        /// <summary>
        /// Shared by all builders; because the key is the generated source, any change to name,
        /// namespace, parent, properties or attributes creates a separate entry.
        /// </summary>
        private static Dictionary<string, Type> dicTypes = new Dictionary<string, Type>();

        /// <summary>
        /// 获取类全名
        /// </summary>
        public string FullName { get => string.Format("{0}.{1}", Namespace, Name); }

        /// <summary>
        /// 获取或设置类名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置类的命名空间
        /// </summary>
        public string Namespace { get; set; }

        /// <summary>
        /// 获取或设置类的父类
        /// </summary>
        public Type Parent { get; set; }

        /// <summary>
        /// 获取动态类的属性
        /// </summary>
        public List<DynamicClassProperty> Properties { get; private set; }

        /// <summary>
        /// 获取动态类的特性
        /// </summary>
        public List<DynamicClassAttribute> Attributes { get; private set; }

        /// <summary>
        /// 实例化<see cref="DynamicClassBuilder"/>
        /// </summary>
        public DynamicClassBuilder()
        {
            this.Properties = new List<DynamicClassProperty>();
            Attributes = new List<DynamicClassAttribute>();
            // Generated classes derive from CDObject unless Parent is changed before Create.
            Parent = typeof(CDObject);
        }

        /// <summary>
        /// 创建类的实例
        /// </summary>
        /// <param name="values">成员数据</param>
        /// <returns></returns>
        public static object CreateInstance(KeyValueList<string, object> values, KeyValueList<string, Type> nullValueTypes = null)
        {
            DynamicClassBuilder builder = new DynamicClassBuilder();

            foreach (var item in values)
            {
                // A non-null value sets the property type to the value's runtime type. A null
                // value takes its type from nullValueTypes when that list has the key, and object
                // otherwise; ("Age", 3) gives Int32, and ("Note", null) with no entry gives
                // object.
                DynamicClassProperty p = new DynamicClassProperty()
                {
                    Name = item.Key,
                    Type = item.Value != null ? item.Value.GetType() :
                    nullValueTypes == null ? typeof(object) :
                    nullValueTypes.ContainsKey(item.Key) ? nullValueTypes[item.Key] : typeof(object)
                };
                builder.Properties.Add(p);
            }

            // Create compiles or reuses the type, and the values are assigned after instantiation,
            // one property per key.
            var instance = Activator.CreateInstance(builder.Create());
            foreach (var item in values)
            {
                instance.SetPropertyValue(item.Key, item.Value);
            }

            return instance;
        }

        /// <summary>
        /// 动态构建类型
        /// </summary>
        /// <param name="values">成员数据</param>
        /// <param name="nullValueTypes">null值类型</param>
        /// <returns></returns>
        public static Type BuildType(KeyValueList<string, object> values, KeyValueList<string, Type> nullValueTypes = null)
        {
            DynamicClassBuilder builder = new DynamicClassBuilder();

            // Uses the same type inference as CreateInstance, but returns only the type and
            // creates no instance.
            foreach (var item in values)
            {
                DynamicClassProperty p = new DynamicClassProperty()
                {
                    Name = item.Key,
                    Type = item.Value != null ? item.Value.GetType() :
                           nullValueTypes == null ? typeof(object) :
                           nullValueTypes.ContainsKey(item.Key) ? nullValueTypes[item.Key] : typeof(object)
                };
                builder.Properties.Add(p);
            }

            return builder.Create();
        }

        /// <summary>
        /// 创建类
        /// 创建的类均由<see cref="CDObject"/>派生
        /// </summary>
        /// <returns></returns>
        public Type Create()
        {
            // Generating the source first also applies the default name and namespace, which the
            // private Create needs in order to find the compiled type by FullName.
            string cls = GenerateClassString();
            return Create(cls);
        }

        private Type Create(string cls)
        {
            // The lock covers both the lookup and the compile, so concurrent requests for the same
            // source compile it only once.
            lock (dicTypes)
            {
                if (!dicTypes.ContainsKey(cls))
                {
                    // The references passed are the loaded, non-dynamic assemblies whose path ends
                    // with BrataNex.dll or BrataNex.Data.dll.
                    CompilerParameters parameter = new CompilerParameters(
                        AppDomain.CurrentDomain.GetAssemblies()
                        .Where(c => !c.IsDynamic && (c.Location.EndsWith("BrataNex.dll") || c.Location.EndsWith("BrataNex.Data.dll")))
                        .Select(c => c.Location).ToArray()
                        );

                    parameter.GenerateExecutable = false;//指示是否要将编译器自动编译成内存链接库
                    parameter.GenerateInMemory = true;//是否应该编译到内存中

                    CompilerResults results = null;
                    try
                    {
                        using (CSharpCodeProvider codeProvider = new CSharpCodeProvider())
                        {
                            results = codeProvider.CompileAssemblyFromSource(parameter, cls);//cls是个string 类型的变量 里面存储定义好的类模板
                            // The type is looked up by FullName in the compiled assembly and
                            // cached under the source text.
                            dicTypes[cls] = results.CompiledAssembly.GetType(this.FullName);
                        }
                    }
                    catch
                    {
                        // The report is the generated source followed by one line per compiler
                        // error. It is written to Error.txt in the application base directory,
                        // overwriting any earlier file, and then thrown as the exception message.
                        StringBuilder sb = new StringBuilder(cls);
                        foreach (var item in results.Errors)
                            sb.AppendLine(item.ToString());
                        File.WriteAllText(Path.Combine(AppGlobalSettings.GetApplicationPath(), "Error.txt"), sb.ToString());
                        throw new Exception(sb.ToString());
                    }
                }
                return dicTypes[cls];
            }
        }

        /// <summary>
        /// 生成类字符串
        /// </summary>
        /// <returns></returns>
        private string GenerateClassString()
        {
            StringBuilder sbProp = new StringBuilder();
            // Each property and attribute supplies its own source fragment through ToString, with
            // attributes placed one per line.
            foreach (var item in this.Properties)
            {
                sbProp.Append(item.ToString());
            }

            StringBuilder sbAttributes = new StringBuilder();
            foreach (var item in Attributes)
            {
                sbAttributes.AppendFormat("{0}\n", item.ToString());
            }

            // Defaults are written back to the builder, so with neither value set FullName
            // afterwards reads BrataNex.DynamicModels.DynamicModelDefault.
            if (this.Name.IsNullOrBlank())
                this.Name = "DynamicModelDefault";

            if (this.Namespace.IsNullOrBlank())
                this.Namespace = "BrataNex.DynamicModels";

            return BrataNex.Properties.Resources.ClassTemplate.Replace(CLASSNAME, this.Name)
                                        .Replace(PROPERTIES, sbProp.ToString())
                                        .Replace(ATTRIBUTES, sbAttributes.ToString())
                                        .Replace(PARENTNAME, this.Parent.FullName)
                                        .Replace(NAMESPACE, this.Namespace);

        }

    }
}
