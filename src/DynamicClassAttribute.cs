/*
 * Produces the C# source text of one attribute usage by filling the AttributeTemplate resource
 * with the attribute type's full name and an argument list. Type must be set before ToString is
 * called. Argument values are inserted verbatim as source code, so a string argument has to carry
 * its own quotes.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Text;

namespace BrataNex
{
    public class DynamicClassAttribute
    {
        private const string ATTRIBUTENAME = "#ATTRIBUTENAME#";
        private const string ATTRIBUTEPARAMETERS = "#ATTRIBUTEPARAMETERS#";

        /// <summary>
        /// 类型
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// 构造参数
        /// </summary>
        public List<string> ConstructorParameters { get; private set; }

        /// <summary>
        /// 属性参数
        /// </summary>
        public Dictionary<string, string> PropertyParameters { get; private set; }

        public DynamicClassAttribute()
        {
            ConstructorParameters = new List<string>();
            PropertyParameters = new Dictionary<string, string>();
        }

        /// <summary>
        ///  返回类代码
        /// </summary>
        /// <returns>类代码</returns>
        public override string ToString()
        {
            return Properties.Resources.AttributeTemplate.Replace(ATTRIBUTENAME, Type.FullName)
                            .Replace(ATTRIBUTEPARAMETERS, OnGettingParameters());
        }

        protected virtual string OnGettingParameters()
        {
            StringBuilder values = new StringBuilder();

            //构造参数
            if (ConstructorParameters.Count > 0)
                values.Append(ConstructorParameters[0]);
            // Positional constructor arguments are written first, since C# requires them before
            // named ones, with ", " only between items.
            for (int i = 1; i < ConstructorParameters.Count; i++)
            {
                values.AppendFormat(", {0}", ConstructorParameters[i]);
            }

            foreach (var item in PropertyParameters)
            {
                // A comma is prefixed only if something is already written; constructor ["1"] plus
                // property {Name: "\"x\""} gives: 1, Name = "x".
                values.AppendFormat(values.Length > 0 ? ", {0} = {1}" : "{0} = {1}", item.Key, item.Value);
            }
            return values.ToString();
        }
    }
}
