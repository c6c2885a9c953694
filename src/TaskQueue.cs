/*
 * Runs delegate steps one at a time on a background thread started by the constructor. Each Do or
 * DoImmediately call wraps the delegate in a DelegateTask, hooks the given callbacks to its events
 * through Invoke, and adds it under a lock to a shared list. An AutoResetEvent wakes the worker.
 * Immediate steps go before all normal ones but after earlier immediate ones, and Dispose stops
 * the loop after the current step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace BrataNex
{
    /// <summary>
    /// 任务队列，由自己的后台线程逐个执行
    /// </summary>
    public class TaskQueue : IDisposable
    {
        private readonly object objSync = new object();
        private readonly List<ITask> listTask = new List<ITask>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        /// <summary>
        /// Immediate steps sit at the front in the order they were added, and this counts them so a
        /// new one goes after them. With [A, B], DoImmediately X gives [X, A, B] and a count of 1;
        /// Y is then inserted at 1, giving [X, Y, A, B] and a count of 2. Run decrements the count
        /// as each front step is taken.
        /// </summary>
        private int immediateCount; //队首立即执行的任务数
        private volatile bool isDisposed;

        public TaskQueue()
        {
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            // A background thread, so it does not keep the process alive.
            thread.Start();
        }

        /// <summary>
        /// 在队尾加入一步
        /// </summary>
        public void Do(Action<ITask> go, Action<TaskCompletedEventArgs> completed, Action<TaskTerminatedEventArgs> terminated,
            Action<TaskStartedEventArgs> started, Action<TaskEndedEventArgs> ended, Action<TaskStoppedEventArgs> stopped,
            Action<TaskAlertEventArgs> alert, Action<TaskProgressChangedEventArgs> progressChanged, Action<PropertyChangedEventArgs> propertyChanged)
        {
            Enqueue(false, CreateTask(go, completed, terminated, started, ended, stopped, alert, progressChanged, propertyChanged));
        }

        /// <summary>
        /// 在所有等待的步骤之前加入一步
        /// </summary>
        public void DoImmediately(Action<ITask> go, Action<TaskCompletedEventArgs> completed, Action<TaskTerminatedEventArgs> terminated,
            Action<TaskStartedEventArgs> started, Action<TaskEndedEventArgs> ended, Action<TaskStoppedEventArgs> stopped,
            Action<TaskAlertEventArgs> alert, Action<TaskProgressChangedEventArgs> progressChanged, Action<PropertyChangedEventArgs> propertyChanged)
        {
            Enqueue(true, CreateTask(go, completed, terminated, started, ended, stopped, alert, progressChanged, propertyChanged));
        }

        /// <summary>
        /// 执行步骤的回调
        /// </summary>
        /// <param name="callback">回调</param>
        /// <param name="e">参数</param>
        protected virtual void Invoke<T>(Action<T> callback, T e)
        {
            // Every step callback passes through here on the worker thread, inside the task's
            // event, so an override can change how callbacks run.
            callback(e);
        }

        /// <summary>
        /// 当前步骤结束后停止线程，并丢弃等待的步骤
        /// </summary>
        public virtual void Dispose()
        {
            isDisposed = true;
            // Wakes the worker if it is waiting so that it sees the flag. A running step is not
            // interrupted, and steps still in the list never run.
            signal.Set();
        }

        private ITask CreateTask(Action<ITask> go, Action<TaskCompletedEventArgs> completed, Action<TaskTerminatedEventArgs> terminated,
            Action<TaskStartedEventArgs> started, Action<TaskEndedEventArgs> ended, Action<TaskStoppedEventArgs> stopped,
            Action<TaskAlertEventArgs> alert, Action<TaskProgressChangedEventArgs> progressChanged, Action<PropertyChangedEventArgs> propertyChanged)
        {
            ITask task = new DelegateTask(go);
            // Null callbacks are not subscribed.
            if (completed != null)
                task.Completed += new TaskCompletedEventHandler((s, e) => Invoke(completed, e));
            if (terminated != null)
                task.Terminated += new TaskTerminatedEventHandler((s, e) => Invoke(terminated, e));
            if (started != null)
                task.Started += new TaskStartedEventHandler((s, e) => Invoke(started, e));
            if (ended != null)
                task.Ended += new TaskEndedEventHandler((s, e) => Invoke(ended, e));
            if (stopped != null)
                task.Stopped += new TaskStoppedEventHandler((s, e) => Invoke(stopped, e));
            if (alert != null)
                task.Alert += new TaskAlertEventHandler((s, e) => Invoke(alert, e));
            if (progressChanged != null)
                task.ProgressChanged += new TaskProgressChangedEventHandler((s, e) => Invoke(progressChanged, e));
            if (propertyChanged != null)
                task.PropertyChanged += new PropertyChangedEventHandler((s, e) => Invoke(propertyChanged, e));
            return task;
        }

        private void Enqueue(bool immediately, ITask task)
        {
            lock (objSync)
            {
                if (immediately)
                    listTask.Insert(immediateCount++, task);
                else
                    listTask.Add(task);
            }
            // Signalled outside the lock. An AutoResetEvent set while the worker is not waiting
            // stays set, so its next WaitOne returns at once and the new step is not missed.
            signal.Set();
        }

        private void Run()
        {
            while (!isDisposed)
            {
                ITask task = null;
                lock (objSync)
                {
                    if (listTask.Count > 0)
                    {
                        task = listTask[0];
                        listTask.RemoveAt(0);
                        if (immediateCount > 0)
                            immediateCount--;
                    }
                }
                // The step runs outside the lock, so new steps can be added meanwhile. Task.Start
                // turns exceptions from the delegate into Alert and Terminated events, so a
                // failing step does not end the loop.
                if (task == null)
                    signal.WaitOne();
                else
                    task.Start(false);
            }
        }
    }
}
