/*
 * Static entry points that pass a blocking progress-dialog run, a WPF variant and a polling worker
 * on to delegates, which must be assigned before any call or invoking them throws.
 */
using System;
using System.Threading;

namespace PosTouch
{
	/// <summary>
	/// 等待执行线程的可进行线程管理的线程类
	/// </summary>
	internal class WaitingWorkerThread
	{
		/// <summary>
		/// 锁定界面，在一个锁定进度框中执行指定的线程方法
		/// </summary>
		/// <param name="title">标题</param>
		/// <param name="messageText">提示信息</param>
		/// <param name="threadAction">线程方法</param>
		/// <param name="timeout">毫秒单位</param>
		/// <returns>线程是否正常完成工作，如果出现异常等状态,或者线程超时</returns>
		public static bool Lock(string title, string messageText, Func<bool> threadAction, int timeout = 0, bool isShowCloseBtn = false, bool isShowWaitPic = true)
		{
            // Passes all arguments straight to LockFunc and returns its result.
            return LockFunc.Invoke(title, messageText, threadAction, timeout, isShowCloseBtn, isShowWaitPic);
		}

        public static bool LockForWPF(string messageText, Func<bool> threadAction, int timeout = 0)
		{
            return LockForWPFFunc.Invoke(messageText, threadAction, timeout);
        }

        /// <summary>
        /// Set from outside this class; the last bool in the type parameters is the result.
        /// </summary>
        internal static Func<string, string, Func<bool>, int, bool, bool, bool> LockFunc;

        internal static Func<string, Func<bool>, int, bool> LockForWPFFunc;

        internal static Action<Func<bool>, Action, int> WorkAction;

        /// <summary>
        /// Passes the condition, action and polling timeout to WorkAction, with a default of 160
        /// milliseconds.
        /// </summary>
        public static void Work(Func<bool> condition, Action doAction, int millisecondsTimeout = 160)
        {
            WorkAction.Invoke(condition, doAction, millisecondsTimeout);
        }
    }
}
