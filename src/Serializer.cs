/*
 * Writes an object as an XML element that carries its type name, and reads it back into an
 * existing instance. Values a TypeConverter can parse from strings become text, lists become Item
 * children, nested IXmlSerializable values write themselves, and other objects become one child
 * per public read-write property. Reading rebuilds each child from its type attribute and matches
 * children to properties by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace BrataNex
{
    /// <summary>
    /// 以XML节点保存和读取对象的属性
    /// </summary>
    public static class Serializer
    {
        private const string stringType = "type";
        private const string stringItem = "Item";

        /// <summary>
        /// 把对象写为一个带类型的节点
        /// </summary>
        /// <param name="writer">写入对象</param>
        /// <param name="obj">对象</param>
        public static void Serialize(XmlWriter writer, object obj)
        {
            // With ownContent true, the root always takes the converter, list or property path, so
            // Task.WriteXml, which calls back into this method, does not recurse into itself.
            WriteElement(writer, XmlConvert.EncodeLocalName(obj.GetType().Name), obj, true);
        }

        /// <summary>
        /// 把一个节点读入对象
        /// </summary>
        /// <param name="reader">读取对象</param>
        /// <param name="obj">对象</param>
        public static void Deserialize(XmlReader reader, object obj)
        {
            reader.MoveToContent();
            ReadContent(reader, obj);
        }

        private static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            // Only public instance properties with a public getter and setter, no index parameters
            // and no XmlIgnore are kept; a protected setter, like the one on Task.Result, excludes
            // a property.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                    && !Attribute.IsDefined(p, typeof(XmlIgnoreAttribute)));
        }

        private static void WriteElement(XmlWriter writer, string name, object value, bool ownContent)
        {
            writer.WriteStartElement(name);
            if (value != null)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
                // Every non-null value carries its assembly-qualified type name, which ReadElement
                // needs to rebuild it; a null value becomes an empty element without this
                // attribute.
                writer.WriteAttributeString(stringType, value.GetType().AssemblyQualifiedName);
                // Order matters. Nested IXmlSerializable values come first, then anything a
                // converter parses from string (an int 5 becomes "5"), then lists, and only then
                // properties.
                if (value is IXmlSerializable && !ownContent)
                    ((IXmlSerializable)value).WriteXml(writer);
                else if (converter.CanConvertFrom(typeof(string)))
                    writer.WriteString(converter.ConvertToInvariantString(value));
                else if (value is IList)
                {
                    foreach (object item in (IList)value)
                        WriteElement(writer, stringItem, item, false);
                }
                else
                {
                    foreach (PropertyInfo property in GetProperties(value.GetType()))
                        WriteElement(writer, property.Name, property.GetValue(value, null), false);
                }
            }
            writer.WriteEndElement();
        }

        private static object ReadElement(XmlReader reader)
        {
            string typeName = reader.GetAttribute(stringType);
            // A missing type attribute, as written for null, skips the element and yields null.
            if (typeName == null)
            {
                reader.Skip();
                return null;
            }
            // A type name that cannot be loaded throws instead of returning null.
            Type type = Type.GetType(typeName, true);
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            // Tests the same cases in the same order as WriteElement, so each value is read back
            // by the path that wrote it.
            if (!typeof(IXmlSerializable).IsAssignableFrom(type) && converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromInvariantString(reader.ReadElementContentAsString());
            // Needs a public parameterless constructor.
            object value = Activator.CreateInstance(type);
            if (value is IXmlSerializable)
                ((IXmlSerializable)value).ReadXml(reader);
            else
                ReadContent(reader, value);
            return value;
        }

        private static void ReadContent(XmlReader reader, object obj)
        {
            // Read moves past the start tag, so emptiness must be recorded first; an empty element
            // leaves obj unchanged.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (!isEmpty)
            {
                List<PropertyInfo> properties = GetProperties(obj.GetType()).ToList();
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    // List items are read whatever their element name. For other objects, children
                    // that match no kept property are skipped, so extra elements do not stop
                    // reading.
                    if (obj is IList)
                    {
                        ((IList)obj).Add(ReadElement(reader));
                        continue;
                    }
                    string name = reader.LocalName;
                    PropertyInfo property = properties.FirstOrDefault(p => p.Name == name);
                    if (property != null)
                        property.SetValue(obj, ReadElement(reader), null);
                    else
                        reader.Skip();
                }
                reader.ReadEndElement();
            }
            reader.MoveToContent();
        }
    }
}
