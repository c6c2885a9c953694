/*
 * Runs each callback on the synchronization context captured when the queue object is created.
 * Each call blocks the calling thread until the posted callback has finished, so callbacks run one
 * at a time.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace BrataNex
{
    /// <summary>
    /// 把回调发送到创建者同步上下文的任务队列
    /// </summary>
    public class TaskQueueAsyncOperation : TaskQueue
    {
        /// <summary>
        /// Captured at construction, so the SynchronizationContext current on the creating thread
        /// decides where callbacks run.
        /// </summary>
        private readonly AsyncOperation operation = AsyncOperationManager.CreateOperation(null);

        /// <summary>
        /// 发送回调并等待其执行完毕
        /// </summary>
        /// <param name="callback">回调</param>
        /// <param name="e">参数</param>
        protected override void Invoke<T>(Action<T> callback, T e)
        {
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                operation.Post(state =>
                {
                    try
                    {
                        callback(e);
                    }
                    finally
                    {
                        // Set in finally, so a callback that throws still releases the wait below
                        // instead of hanging the caller.
                        done.Set();
                    }
                }, null);
                done.WaitOne();
            }
        }
    }
}
