namespace BrataNex
{
    /// <summary>
    /// 动态编译类的基类
    /// </summary>
    public class CDObject
    {
    }
}
