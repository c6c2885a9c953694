/*
 * Produces C# source text for one property by filling the placeholders of the PropertyTemplate
 * resource with the joined attribute text, the C# type name and the property name.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Text;
using Microsoft.CSharp;

namespace BrataNex
{
    public class DynamicClassProperty
    {
        private const string ATTRIBUTES = "#ATTRIBUTES#";
        private const string PROPERTYTYPE = "#PROPERTYTYPE#";
        private const string PROPERTYNAME = "#PROPERTYNAME#";

        public string Name { get; set; }

        public Type Type { get; set; }

        public bool Nullable { get; set; }

        public List<DynamicClassAttribute> Attributes { get; private set; }

        public DynamicClassProperty()
        {
            Attributes = new List<DynamicClassAttribute>();
        }

        /// <summary>
        /// 获取成员代码
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder buildAttributeString = new StringBuilder();
            // With an empty Attributes list, the attribute placeholder is replaced by nothing.
            foreach (var item in Attributes)
            {
                buildAttributeString.Append(item.ToString());
            }
            // GetTypeOutput gives the C# spelling, so typeof(int) yields int and a list of strings
            // yields System.Collections.Generic.List<string>.
            string typeName = new CSharpCodeProvider().GetTypeOutput(new CodeTypeReference(Type));

            // Only value types are wrapped: with Type int and Nullable true, the type text becomes
            // System.Nullable<int>. A string property ignores Nullable because reference types
            // already accept null.
            if (Nullable && Type.IsValueType)
                return Properties.Resources.PropertyTemplate
                                           .Replace(ATTRIBUTES, buildAttributeString.ToString())
                                           .Replace(PROPERTYTYPE, string.Format("System.Nullable<{0}>", typeName))
                                           .Replace(PROPERTYNAME, Name);

            return Properties.Resources.PropertyTemplate
                                       .Replace(ATTRIBUTES, buildAttributeString.ToString())
                                       .Replace(PROPERTYTYPE, typeName)
                                       .Replace(PROPERTYNAME, Name);

        }

    }
}
