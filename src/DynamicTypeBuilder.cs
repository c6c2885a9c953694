/*
 * Wraps a reflection-emit TypeBuilder so properties can be added in a chain and the type finished
 * with Done. Each AddProperty call defines a private backing field named with a leading
 * underscore, plus a getter and a setter whose IL reads or writes that field. Done must come after
 * the last AddProperty, because a TypeBuilder accepts no new members once CreateType has run.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace BrataNex
{
    public class DynamicTypeBuilder
    {
        public TypeBuilder Instance { get; private set; }

        internal DynamicTypeBuilder(TypeBuilder builder)
        {
            Instance = builder;
        }

        public Type Done()
        {
          return  Instance.CreateType();
        }

        public DynamicTypeBuilder AddProperty<T>(string name, CustomAttributeBuilder[] attrs = null)
        {
            return AddProperty(name, typeof(T), attrs);
        }

        public DynamicTypeBuilder AddProperty(string name, Type returnType, CustomAttributeBuilder[] attrs = null)
        {
            FieldBuilder pubFldBuilder = Instance.DefineField(string.Format("_{0}", name), returnType, FieldAttributes.Private);
            PropertyBuilder pubPropBuilder = Instance.DefineProperty(name, PropertyAttributes.HasDefault, returnType, null);

            //定义属性get
            MethodAttributes getSetAttr = MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig | MethodAttributes.SpecialName;
            MethodBuilder getAccesser = Instance.DefineMethod(string.Format("get_{0}", name), getSetAttr, returnType, Type.EmptyTypes);
            ILGenerator getterIL = getAccesser.GetILGenerator();
            getterIL.Emit(OpCodes.Ldarg_0);
            getterIL.Emit(OpCodes.Ldfld, pubFldBuilder);
            getterIL.Emit(OpCodes.Ret);

            //定义属性set
            MethodBuilder setPropMthdBldr = Instance.DefineMethod(string.Format("set_{0}", name),
                getSetAttr, null, new Type[] { returnType });
            ILGenerator setterIL = setPropMthdBldr.GetILGenerator();
            setterIL.Emit(OpCodes.Ldarg_0);
            setterIL.Emit(OpCodes.Ldarg_1);
            setterIL.Emit(OpCodes.Stfld, pubFldBuilder);
            setterIL.Emit(OpCodes.Ret);

            pubPropBuilder.SetGetMethod(getAccesser);
            pubPropBuilder.SetSetMethod(setPropMthdBldr);

            // Any attributes given go on the property, not on its field or accessors.
            if (attrs == null)
                return this;
            foreach (var item in attrs)
            {
                pubPropBuilder.SetCustomAttribute(item);
            }
            return this;
        }
    }
}
