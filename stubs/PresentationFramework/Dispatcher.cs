// Stands in for WPF's System.Windows.Threading.Dispatcher: Invoke runs the action on the loop's thread and waits for it.
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    public delegate void DispatcherUnhandledExceptionEventHandler(object sender, DispatcherUnhandledExceptionEventArgs e);

    public class DispatcherUnhandledExceptionEventArgs : EventArgs
    {
        internal DispatcherUnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public sealed class Dispatcher
    {
        private class Operation
        {
            public Action Action;
            public Exception Error;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
        }

        private readonly Queue<Operation> _queue = new Queue<Operation>();
        private Thread _thread = Thread.CurrentThread;
        private bool _stopping;
        private bool _finished;

        internal Dispatcher()
        {
        }

        /// <summary>
        /// On the loop's thread the action runs at once; from another thread it is queued and the
        /// caller waits, getting the action's exception back. After the loop has ended nothing runs.
        /// </summary>
        public void Invoke(Action callback)
        {
            if (Thread.CurrentThread == _thread)
            {
                callback();
                return;
            }
            var operation = new Operation { Action = callback };
            lock (_queue)
            {
                if (_finished)
                    return;
                _queue.Enqueue(operation);
                Monitor.Pulse(_queue);
            }
            operation.Done.Wait();
            if (operation.Error != null)
                ExceptionDispatchInfo.Capture(operation.Error).Throw();
        }

        /// <summary>
        /// Runs startup, then the queued actions on the calling thread until Stop.
        /// </summary>
        internal void Run(Action startup, Action<Exception> unhandled)
        {
            lock (_queue)
            {
                _thread = Thread.CurrentThread;
                _stopping = false;
                _finished = false;
            }
            try
            {
                startup();
            }
            catch (Exception exception)
            {
                unhandled(exception);
            }
            while (true)
            {
                Operation operation;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_stopping)
                        Monitor.Wait(_queue);
                    if (_stopping)
                    {
                        // Callers still waiting are released without running their actions.
                        _finished = true;
                        foreach (var pending in _queue)
                            pending.Done.Set();
                        _queue.Clear();
                        return;
                    }
                    operation = _queue.Dequeue();
                }
                try
                {
                    operation.Action();
                }
                catch (Exception exception)
                {
                    operation.Error = exception;
                }
                operation.Done.Set();
            }
        }

        internal void Stop()
        {
            lock (_queue)
            {
                _stopping = true;
                Monitor.Pulse(_queue);
            }
        }
    }
}
