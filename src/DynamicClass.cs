namespace BrataNex
{
    /// <summary>
    /// 动态类型的基类
    /// </summary>
    public class DynamicClass
    {
    }
}
