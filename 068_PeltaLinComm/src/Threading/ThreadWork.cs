/*
 * Base class for units of work: a subclass supplies Execute, and DirectExecute runs BeforeExecute,
 * Execute and AfterExecute, then disposes every object registered through AddHoldingObject. The
 * owner set by SetOwner is exposed as Schedule or Timer depending on its type. The IThreadWorker
 * members let a work act as its own worker, always ready to run.
 */
namespace PeltaLin.Comm.Threading
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// 线程工作任务的基类
    /// </summary>
    public abstract class ThreadWork : IThreadWorker
    {
        private IThreadWorker owner;
        private string groupName;
        private Thread currentThread;
        private List<object> holdingObjects;

        /// <summary>
        /// 执行工作任务
        /// </summary>
        protected abstract void Execute();

        protected virtual void BeforeExecute()
        {
        }

        /// <summary>
        /// 工作执行结束以后的回调函数
        /// </summary>
        /// <param name="ex">异常对象</param>
        /// <returns>
        /// true：忽略ex对象，该任务成功执行；
        /// false: 按正常业务逻辑处理异常对象ex。
        /// </returns>
        protected virtual bool AfterExecute(Exception ex)
        {
            return false;
        }

        /// <summary>
        /// BeforeExecute runs outside the try, so an exception there skips AfterExecute and the
        /// release of held objects. An exception from Execute is passed to AfterExecute and
        /// rethrown unless it returns true. Once the try is entered, held objects are released in
        /// every case.
        /// </summary>
        internal void DirectExecute()
        {
            bool isSuccessed = false;
            this.BeforeExecute();
            try
            {
                this.Execute();
                isSuccessed = true;
                this.AfterExecute(null);
            }
            catch (Exception ex)
            {
                // isSuccessed is true only when the exception came from AfterExecute(null); such
                // an exception is not passed to AfterExecute again and is not rethrown.
                if (!isSuccessed && !this.AfterExecute(ex))
                {
                    throw;
                }
            }
            finally
            {
                this.ReleaseHoldingObjects();
            }
        }

        /// <summary>
        /// Copies and clears the list under its lock, then disposes outside the lock, so Dispose
        /// code runs without holding it; Release swallows each dispose error.
        /// </summary>
        private void ReleaseHoldingObjects()
        {
            if (this.holdingObjects != null && this.holdingObjects.Count > 0)
            {
                object[] objs;
                lock (this.holdingObjects)
                {
                    objs = new object[this.holdingObjects.Count];
                    this.holdingObjects.CopyTo(objs);
                    this.holdingObjects.Clear();
                }
                foreach (var obj in objs)
                {
                    SysUtils.Release(obj);
                }
            }
        }

        internal void SetOwner(IThreadWorker owner)
        {
            this.owner = owner;
        }
        /// <summary>
        /// 获取或设置该工作正在执行时的线程对象
        /// </summary>
        public Thread CurrentThread
        {
            get { return this.currentThread; }
            internal set { this.currentThread = value; }
        }

        /// <summary>
        /// Null unless the owner set by SetOwner is a ScheduleWork; Timer below works the same way
        /// for TimerWork.
        /// </summary>
        public ScheduleWork Schedule
        {
            get { return this.owner as ScheduleWork; }
        }

        public TimerWork Timer
        {
            get { return this.owner as TimerWork; }
        }

        /// <summary>
        /// Registers obj to be disposed, if disposable, when DirectExecute finishes.
        /// CompareExchange makes concurrent first calls end up sharing one list.
        /// </summary>
        public void AddHoldingObject(object obj)
        {
            if (this.holdingObjects == null)
            {
                Interlocked.CompareExchange<List<object>>(ref this.holdingObjects, new List<object>(), null);
            }
            lock (this.holdingObjects)
            {
                this.holdingObjects.Add(obj);
            }
        }

        #region IThreadWorker 成员

        ThreadWork IThreadWorker.Work
        {
            get { return this; }
        }

        string IThreadWorker.GroupName
        {
            get
            {
                return this.groupName;
            }
            set
            {
                this.groupName = value;
            }
        }

        /// <summary>
        /// A plain work always reports that it can run and does nothing when it finishes.
        /// </summary>
        bool IThreadWorker.CheckRuning()
        {
            return true;
        }

        void IThreadWorker.FinishRunning()
        {
        }

        protected internal virtual bool DoAgain(ScheduleWork schWork, out DateTime nextTime)
        {
            nextTime = DateTime.MaxValue;
            return false;
        }

        protected internal virtual string GetGroupInfo(out int maxCount)
        {
            maxCount = 0;
            return null;
        }

        #endregion
    }
}
