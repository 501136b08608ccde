/*
 * Runs a caller-supplied work item on a background thread and records its outcome. Callers set
 * Args, subscribe to ProcessWorkItem for the work and to ProcessWorkCompleted for the result, then
 * call RunTask. RunTask marks the task running, records the start time and starts a thread on
 * ThreadFunc. ThreadFunc invokes the work handler, captures any exception, stores the finish time
 * and clears the running flag.
 */
using System;
using System.Threading;
using FASTER.Application.Common;

namespace FASTER.Application.Utility
{
    public class AsyncTaskItem<T>
    {
        public delegate void ProcessWorkCompletedHandler(Exception ex);
        public delegate void ProcessWorkItemHandler(T args);
        public event ProcessWorkItemHandler ProcessWorkItem;
        public event ProcessWorkCompletedHandler ProcessWorkCompleted;

        private T _args;
        private bool _isImportProcessRunning;
        private Exception _exceptionOccured;
        private bool _isImportProcessComplete;

        public T Args
        {
            get
            {
                return _args;
            }
            set
            {
                _args = value;
            }
        }

        public bool IsImportProcessRunning
        {
            get
            {
                return _isImportProcessRunning;
            }
        }


        /// <summary>
        /// The public field behind this property starts as true, so reading the field directly
        /// before any run gives true.
        /// </summary>
        public bool IsImportedSuccessFully
        {
            get
            {
                if (_lastFinishTime == DateTime.MinValue)
                {
                    throw new InvalidOperationException("The task has never completed.");
                }

                return _isImportedSuccessFully;
            }
        }

        public Exception ExceptionOccured
        {
            get
            {
                return _exceptionOccured;
            }
        }

        public DateTime LastStartTime
        {
            get
            {
                if (_lastStartTime == DateTime.MinValue)
                {
                    throw new InvalidOperationException("The task has never started.");
                }
                return _lastStartTime;
            }
        }

        public DateTime LastFinishTime
        {
            get
            {
                if (_lastFinishTime == DateTime.MinValue)
                {
                    throw new InvalidOperationException("The task has never completed.");
                }
                return _lastFinishTime;
            }
        }

        /// <summary>
        /// This property has no guard. Before any run, both times are MinValue and the result is
        /// zero. While a run is in progress, the finish time is still MinValue, so the span comes
        /// out negative.
        /// </summary>
        public TimeSpan LastRunTime
        {
            get
            {
                _lastRunTime = _lastFinishTime - _lastStartTime;
                return _lastRunTime;
            }

        }

        /// <summary>
        /// Set by the first run that finishes and never cleared in this class, so it stays true
        /// after that.
        /// </summary>
        public bool IsImportProcessComplete
        {
            get
            {
                return _isImportProcessComplete;
            }
        }

        public bool _isImportedSuccessFully = true;
        /// <summary>
        /// MinValue marks a time that was never set; LastStartTime, LastFinishTime and
        /// IsImportedSuccessFully check for it.
        /// </summary>
        DateTime _lastStartTime = DateTime.MinValue;
        DateTime _lastFinishTime = DateTime.MinValue;
        TimeSpan _lastRunTime = TimeSpan.MinValue;

        public virtual void RunTask()
        {
            // The lock and the flag check make a second RunTask throw while a run is still active.
            // The flag is cleared in the finally block of ThreadFunc.
            lock (this)
            {
                if (_isImportProcessRunning)
                {
                    throw new InvalidOperationException("The task is already isImportProcessRunning!");
                }

                _isImportProcessRunning = true;
 
                _lastStartTime = DateTime.Now;

                Common.Logger.Info(string.Format("Started Async Item @{0}",_lastStartTime));

                Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadFunc));
                // Assigns the CSLA user as the principal of the calling thread, before the new
                // thread starts.
                Thread.CurrentPrincipal = Csla.ApplicationContext.User;
                t.Start();
            }
        }

        /// <summary>
        /// Failures are caught twice. OnProcessWorkItem records exceptions from the handler and
        /// rethrows them, so ThreadFunc marks the run as failed after a handler failure.
        /// </summary>
        public void ThreadFunc()
        {
            try
            {
                OnProcessWorkItem();
                _isImportedSuccessFully = true;
            }
            catch (Exception ex)
            {
                _isImportedSuccessFully = false;
                _exceptionOccured = ex;
                Logger.Error(ex);
            }
            finally
            {
                _isImportProcessRunning = false;
                _lastFinishTime = DateTime.Now;

                // Because this flag is never reset, ProcessWorkCompleted is raised only after the
                // first run that finishes, not after later runs.
                if (!_isImportProcessComplete)
                {
                    _isImportProcessComplete = true;

                    if (ProcessWorkCompleted != null)
                    {
                        // Passes the stored exception, which is null if no run has failed. An
                        // exception stored by an earlier failed run is not cleared by a later run.
                        ProcessWorkCompleted(_exceptionOccured);
                    }
                }
            }
        }

        private void OnProcessWorkItem()
        {
            try
            {
                // With no subscriber, the run does nothing and counts as successful.
                if (ProcessWorkItem != null)
                {
                    ProcessWorkItem(_args);
                }
            }
            catch (Exception ex)
            {
                _isImportedSuccessFully = false;
                _exceptionOccured = ex;
                throw;
            }
        }
    }
}
