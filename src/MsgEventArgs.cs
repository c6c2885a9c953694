using System;

namespace BrataNex
{
    /// <summary>
    /// 消息参数
    /// </summary>
    public class MsgEventArgs : EventArgs
    {
        /// <summary>
        /// 消息名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 消息编号
        /// </summary>
        public int ID { get; set; }
    }
}
