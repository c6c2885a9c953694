using System;
using System.Collections.Generic;

namespace BrataNex
{
    /// <summary>
    /// 设置类型注册表
    /// </summary>
    public class SettingsTypeCollection : List<Type>
    {
    }
}
