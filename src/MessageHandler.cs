/*
 * Base class for types that receive messages from a MessageQueue and route each one to an
 * attributed method of the derived class. The constructor builds two lookups for the runtime type,
 * one by name and one by positive ID. Register subscribes to a queue's Received event,
 * NeedHandleMessage can veto each message, and InvokeMessageHandler picks the target method.
 */
using System.Collections.Generic;

namespace BrataNex
{
    /// <summary>
    /// 消息处理基类
    /// </summary>
    public abstract class MessageHandler
    {
        private List<MessageHandlerAttribute> listHandlers;
        private Dictionary<string, MessageHandlerAttribute> dicNameHandlers;
        private Dictionary<int, MessageHandlerAttribute> dicIDHandlers;

        public MessageHandler()
        {
            listHandlers = MessageHandlerAttribute.CreateMessageHandlers(GetType());
            dicNameHandlers = new Dictionary<string, MessageHandlerAttribute>();
            // When two entries share a name or an ID, the later one overwrites the earlier one in
            // the lookup.
            foreach (var h in listHandlers)
            {
                if (!h.Name.IsNullOrBlank())
                    dicNameHandlers[h.Name] = h;
            }
            dicIDHandlers = new Dictionary<int, MessageHandlerAttribute>();
            foreach (var h in listHandlers)
            {
                // IDs of zero or below are never indexed, so those handlers can be reached only by
                // name.
                if (h.ID > 0)
                    dicIDHandlers[h.ID] = h;
            }
        }

        public void Startup()
        {
            OnStartup();
        }

        public void Shutdown()
        {
            OnShutdown();
        }

        protected void Register(MessageQueue msg)
        {
            msg.Received += new MessageEventHandler(Message_Received);
        }

        protected void Unregister(MessageQueue msg)
        {
            // Removal works with a new delegate, because delegates with the same target and method
            // compare equal.
            msg.Received -= new MessageEventHandler(Message_Received);
        }

        protected virtual void OnMessageReceived(object sender, MsgEventArgs e)
        {
            InvokeMessageHandler(sender, e);
        }

        protected virtual void OnStartup()
        {
        }

        protected virtual void OnShutdown()
        {
        }

        protected virtual bool NeedHandleMessage()
        {
            return true;
        }

        private void Message_Received(object sender, MsgEventArgs e)
        {
            if (!NeedHandleMessage())
                return;
            OnMessageReceived(sender, e);
        }

        protected void InvokeMessageHandler(object sender, MsgEventArgs e)
        {
            MessageHandlerAttribute handler = null;
            // A non-blank name takes precedence: with Name "Save" and ID 5 only the name lookup is
            // tried, and a name with no match does not fall back to the ID.
            if (e.Name.IsNullOrBlank())
            {
                handler = dicIDHandlers.ContainsKey(e.ID) ? dicIDHandlers[e.ID] : null;
            }
            else
            {
                handler = dicNameHandlers.ContainsKey(e.Name) ? dicNameHandlers[e.Name] : null;
            }
            if (handler == null)
                return;
            // Handler methods must accept the sender and the event arguments, in that order.
            handler.Method.Invoke(this, new object[] { sender, e });
        }
    }
}
