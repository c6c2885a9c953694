/*
 * A task whose work is a delegate given at construction; OnGo calls it with the task itself, so
 * the delegate can reach the task it runs in.
 */
using System;

namespace BrataNex
{
    /// <summary>
    /// 执行委托的任务
    /// </summary>
    internal class DelegateTask : Task
    {
        private readonly Action<ITask> go;

        public DelegateTask(Action<ITask> go)
        {
            this.go = go;
        }

        protected override void OnGo()
        {
            go(this);
        }
    }
}
