/*
 * Tests the dynamic type tools. It checks mapping eDataType values to .NET types and back,
 * compiling classes from name-value lists or from builder descriptions with attributes, and
 * emitting types through a fluent factory. Results are checked by reflection on the produced
 * instances and types.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace BrataNex.Tests
{
    public class DynamicTypeTests
    {
        public class Animal
        {
        }

        [Fact]
        public void DataTypesMapToDotNetTypesAndBack()
        {
            Assert.Equal(typeof(string), DotNetTypeAttribute.GetType(eDataType.String));
            Assert.Equal(typeof(object), DotNetTypeAttribute.GetType(eDataType.Object));
            Assert.Equal(eDataType.DateTime, DotNetTypeAttribute.GetType(typeof(DateTime)));
            // Enums are expected to map to Int32, and nullable wrappers to their underlying type.
            Assert.Equal(eDataType.Int32, DotNetTypeAttribute.GetType(typeof(DayOfWeek)));
            Assert.Equal(eDataType.Int32, DotNetTypeAttribute.GetType(typeof(DayOfWeek?)));
            Assert.Equal(eDataType.Double, DotNetTypeAttribute.GetType(typeof(double?)));
            Assert.Equal(eDataType.Object, DotNetTypeAttribute.GetType(typeof(Uri)));
            Assert.Throws<ArgumentNullException>(() => DotNetTypeAttribute.GetType((Type)null));
        }

        [Fact]
        public void ClassBuilderCompilesCDObjectWithGivenValues()
        {
            // Mixes a string, a boxed int, two nulls, a generic list and an enum, so property
            // types must be inferred from the values.
            KeyValueList<string, object> values = new KeyValueList<string, object>
            {
                new KeyValue<string, object>("Name", "Lily"),
                new KeyValue<string, object>("Age", 7),
                new KeyValue<string, object>("Nick", null),
                new KeyValue<string, object>("Note", null),
                new KeyValue<string, object>("Tags", new List<string> { "a" }),
                new KeyValue<string, object>("Folder", Environment.SpecialFolder.Desktop),
            };
            // Null values carry no type of their own: Nick takes string from this list, while
            // Note, absent here, is expected to become object.
            KeyValueList<string, Type> nullTypes = new KeyValueList<string, Type> { new KeyValue<string, Type>("Nick", typeof(string)) };

            object instance = DynamicClassBuilder.CreateInstance(values, nullTypes);

            Type type = instance.GetType();
            Assert.IsAssignableFrom<CDObject>(instance);
            Assert.Equal("Lily", type.GetProperty("Name").GetValue(instance, null));
            Assert.Equal(7, type.GetProperty("Age").GetValue(instance, null));
            Assert.Equal(typeof(string), type.GetProperty("Nick").PropertyType);
            Assert.Equal(typeof(object), type.GetProperty("Note").PropertyType);
            Assert.Equal(typeof(List<string>), type.GetProperty("Tags").PropertyType);
            Assert.Equal(Environment.SpecialFolder.Desktop, type.GetProperty("Folder").GetValue(instance, null));
            // Building from the same values again must return the very same Type object.
            Assert.Same(type, DynamicClassBuilder.BuildType(values, nullTypes));
        }

        [Fact]
        public void ClassBuilderCarriesAttributesAndReportsCompileErrors()
        {
            DynamicClassBuilder builder = new DynamicClassBuilder { Name = "Tagged", Namespace = "Models" };
            DynamicClassAttribute obsolete = new DynamicClassAttribute { Type = typeof(ObsoleteAttribute) };
            // Constructor arguments are given as source text, hence the quoted literal that yields
            // Message "old".
            obsolete.ConstructorParameters.Add("\"old\"");
            builder.Attributes.Add(obsolete);
            // Nullable on an int property is expected to produce int? in the generated class.
            DynamicClassProperty count = new DynamicClassProperty { Name = "Count", Type = typeof(int), Nullable = true };
            count.Attributes.Add(obsolete);
            builder.Properties.Add(count);

            Type type = builder.Create();

            Assert.Equal("Models.Tagged", type.FullName);
            Assert.Equal("old", ((ObsoleteAttribute)Attribute.GetCustomAttribute(type, typeof(ObsoleteAttribute))).Message);
            Assert.Equal(typeof(int?), type.GetProperty("Count").PropertyType);
            Assert.NotNull(Attribute.GetCustomAttribute(type.GetProperty("Count"), typeof(ObsoleteAttribute)));

            // A name containing a space is not a valid C# identifier, so Create must throw with a
            // message that names the bad property.
            builder.Properties.Add(new DynamicClassProperty { Name = "not valid", Type = typeof(int) });
            Assert.Contains("not valid", Assert.Throws<Exception>(() => builder.Create()).Message);
        }

        [Fact]
        public void TypeFactoryEmitsTypesWithProperties()
        {
            Type type = DynamicTypeFactory.New("Point").AddProperty<int>("X").AddProperty("Label", typeof(string)).Done();
            object point = Activator.CreateInstance(type);
            point.SetPropertyValue("X", 4);
            point.SetPropertyValue("Label", "p");

            Assert.IsAssignableFrom<DynamicClass>(point);
            Assert.Equal(4, type.GetProperty("X").GetValue(point, null));
            Assert.Equal("p", type.GetProperty("Label").GetValue(point, null));

            // Reusing the name Point must give a type in a different assembly rather than a clash,
            // here derived from Animal.
            Type again = DynamicTypeFactory.New("Point", typeof(Animal)).Done();
            Assert.NotSame(type.Assembly, again.Assembly);
            Assert.True(typeof(Animal).IsAssignableFrom(again));
            // With no name given, the factory generates one prefixed DynamicClass_.
            Assert.StartsWith("DynamicClass_", DynamicTypeFactory.New().Done().Name);
        }
    }
}
