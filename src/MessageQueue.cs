namespace BrataNex
{
    /// <summary>
    /// Delivery and listeners live in the base MessageSender; this class only adds Post.
    /// </summary>
    public class MessageQueue : MessageSender
    {
        /// <summary>
        /// 消息分发器
        /// </summary>
        public MessageQueue()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息主题内容</param>
        public void Post(object sender, MsgEventArgs e)
        {
            // Nothing is buffered here; each message goes straight to the base Send.
            Send(sender, e);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose() { base.Dispose(); }
    }
}
