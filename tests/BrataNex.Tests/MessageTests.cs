/*
 * Tests message dispatch. A handler registers with a queue, and its methods marked with a name or
 * a numeric ID receive matching posted messages. Both private and protected handler methods are
 * expected to be found.
 */
using System.Collections.Generic;
using Xunit;

namespace BrataNex.Tests
{
    public class MessageTests
    {
        private class Listener : MessageHandler
        {
            public readonly List<string> Received = new List<string>();

            public Listener(MessageQueue queue)
            {
                Register(queue);
            }

            [MessageHandler("greet")]
            private void OnGreet(object sender, MsgEventArgs e)
            {
                Received.Add(string.Format("greet from {0}", sender));
            }

            [MessageHandler(7)]
            protected void OnSeven(object sender, MsgEventArgs e)
            {
                Received.Add(string.Format("7 from {0}", sender));
            }
        }

        [Fact]
        public void PostedMessagesReachHandlersByNameOrId()
        {
            MessageQueue queue = new MessageQueue();
            Listener listener = new Listener(queue);

            queue.Post("a", new MsgEventArgs { Name = "greet" });
            queue.Post("b", new MsgEventArgs { ID = 7 });
            // A name that matches no handler is expected to block delivery even though ID 7 has a
            // handler; an unhandled ID alone is simply dropped.
            queue.Post("c", new MsgEventArgs { Name = "unknown", ID = 7 });
            queue.Post("d", new MsgEventArgs { ID = 8 });

            Assert.Equal(new[] { "greet from a", "7 from b" }, listener.Received);
        }

        [Fact]
        public void DisposedQueueDeliversNothing()
        {
            MessageQueue queue = new MessageQueue();
            Listener listener = new Listener(queue);

            // After Dispose, Post must quietly deliver nothing rather than throw.
            queue.Dispose();
            queue.Post("a", new MsgEventArgs { Name = "greet" });

            Assert.Empty(listener.Received);
        }
    }
}
