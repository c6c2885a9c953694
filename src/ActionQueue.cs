/*
 * Builds a chain of steps on a TaskQueue through fluent calls, each returning this. Do and DoAsync
 * queue through tq.Do, and the Immediately variants queue through tq.DoImmediately. Async variants
 * run the method in the first callback, and sync variants run it in the second callback inside a
 * try. Error steps are queued the same way and install the handler used by the steps that run
 * after them.
 */
using System;

namespace BrataNex
{
    public class ActionQueue : IDisposable
    {
        private TaskQueue tq;

        private Action<Exception> error;
        /// <summary>
        /// Set once a failure has been passed to the handler. While it is true, queued steps return
        /// without running their method. Only a later Error step clears it.
        /// </summary>
        private bool errorHandled;
        #region ctor

        ~ActionQueue()
        {
            Dispose();
        }

        public ActionQueue()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            tq = new TaskQueueAsyncOperation();
        }

        #endregion ctor



        public ActionQueue Do(Action method) { Action(false, false, method); return this; }

        public ActionQueue DoAsync(Action method) { Action(false, true, method); return this; }

        public ActionQueue DoImmediately(Action method) { Action(true, false, method); return this; }

        public ActionQueue DoImmediatelyAsync(Action method) { Action(true, true, method); return this; }

        public ActionQueue Error(Action<Exception> error) { ActionError(false, error); return this; }
       
        public ActionQueue ErrorImmediately(Action<Exception> error) { ActionError(true, error); return this; }



        /// <summary>
        /// im chooses tq.DoImmediately over tq.Do. async chooses which callback runs method, and
        /// only the sync path catches exceptions and wraps them with method.ToString() as the
        /// message.
        /// </summary>
        private void Action(bool im, bool async, Action method)
        {
            if (im)
            {
                tq.DoImmediately(go =>
                {
                    if (errorHandled) return;
                    if (async) method();
                }, completed =>
                {
                    if (errorHandled) return;
                    try
                    {
                        if (!async)
                            method();
                    }
                    catch (Exception ex)
                    {
                        var ex1 = new Exception(method.ToString(), ex);
                        // With no handler set, the wrapped exception is thrown out of the callback
                        // and errorHandled stays false.
                        if (error == null) throw ex1;
                        error?.Invoke(ex1);
                        errorHandled = true;
                    }
                }, terminated =>
                {
                    // The third callback forwards terminated.Exception following the same rule: it
                    // is thrown when there is no handler, and otherwise handled and flagged.
                    if (error == null) throw terminated.Exception;
                    error?.Invoke(terminated.Exception);
                    errorHandled = true;
                }, null, null, null, null, null, null);
                return;
            }
            tq.Do(go =>
            {
                if (errorHandled) return;
                if (async) method();
            }, completed =>
            {
                if (errorHandled) return;
                try
                {
                    if (!async)
                        method();
                }
                catch (Exception ex)
                {
                    var ex1 = new Exception(method.ToString(), ex);
                    if (error == null) throw ex1;
                    error?.Invoke(ex1);
                    errorHandled = true;
                }
            }, terminated =>
            {
                if (error == null) throw terminated.Exception;
                error?.Invoke(terminated.Exception);
                errorHandled = true;
            }, null, null, null, null, null, null);
        }

        /// <summary>
        /// The handler is assigned when the queued step runs, not when Error is called.
        /// </summary>
        private void ActionError(bool im, Action<Exception> method)
        {
            if (im)
            {
                tq.DoImmediately(go =>
                {
                    error = method;
                    errorHandled = false;
                }, null, null, null, null, null, null, null, null);
                return;
            }
            tq.Do(go =>
            {
                error = method;
                errorHandled = false;
            }, null, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Disposes tq only when it implements IDisposable. The finalizer also calls this method.
        /// </summary>
        public void Dispose()
        {
            if (tq is IDisposable)
                (tq as IDisposable).Dispose();
        }
    }
}
