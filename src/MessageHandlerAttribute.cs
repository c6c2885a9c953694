/*
 * Marks methods as handlers for a message chosen by name or by number, and finds them by
 * reflection. CreateMessageHandlers returns one attribute per mark on each instance method, and
 * each attribute carries the method it was found on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrataNex
{
    /// <summary>
    /// 消息处理方法特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class MessageHandlerAttribute : Attribute
    {
        /// <summary>
        /// 消息名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 消息编号
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// 处理方法
        /// </summary>
        public MethodInfo Method { get; private set; }

        /// <summary>
        /// Only Name is set here, so ID stays 0; the int constructor likewise leaves Name null.
        /// </summary>
        public MessageHandlerAttribute(string name)
        {
            Name = name;
        }

        public MessageHandlerAttribute(int id)
        {
            ID = id;
        }

        /// <summary>
        /// 查找处理类的消息处理方法
        /// </summary>
        /// <param name="type">处理类</param>
        /// <returns></returns>
        public static List<MessageHandlerAttribute> CreateMessageHandlers(Type type)
        {
            List<MessageHandlerAttribute> handlers = new List<MessageHandlerAttribute>();
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // A method marked twice yields two entries that share one Method. The binding
                // flags include non-public instance methods but no static ones.
                foreach (MessageHandlerAttribute att in method.GetCustomAttributes(typeof(MessageHandlerAttribute), true))
                {
                    att.Method = method;
                    handlers.Add(att);
                }
            }
            return handlers;
        }
    }
}
