/*
 * A property-only attribute holding one boolean flag, set by the constructor and read-only
 * afterwards; MemberInfoExtension.GetAttribute can read it back.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 属性是否可用
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EnabledAttribute : Attribute
    {
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Enabled { get; private set; }

        public EnabledAttribute(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
