/*
 * Message severity levels, declared from informational up to exception.
 */
namespace BrataNex
{
    /// <summary>
    /// 消息级别
    /// </summary>
    public enum eMessageGrade
    {
        Infomation,
        Warn,
        Error,
        Exception,
    }
}
