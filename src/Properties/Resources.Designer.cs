namespace BrataNex.Properties
{
    using System.Resources;

    /// <summary>
    /// 强类型资源类
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// 资源管理器
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("BrataNex.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// 特性代码模板
        /// </summary>
        internal static string AttributeTemplate
        {
            get { return ResourceManager.GetString("AttributeTemplate"); }
        }

        /// <summary>
        /// 类代码模板
        /// </summary>
        internal static string ClassTemplate
        {
            get { return ResourceManager.GetString("ClassTemplate"); }
        }

        /// <summary>
        /// 属性代码模板
        /// </summary>
        internal static string PropertyTemplate
        {
            get { return ResourceManager.GetString("PropertyTemplate"); }
        }
    }
}
