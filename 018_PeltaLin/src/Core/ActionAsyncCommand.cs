/*
 * Runs a command's handler in the background through Task.Factory.StartNew, using the same busy
 * flag, parameter checks and exception routing as ActionCommand. Execute returns before the
 * handler runs, and a call made while one is still running is dropped, not queued.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

// ReSharper disable CheckNamespace
// ReSharper disable VariableHidesOuterVariable
namespace PeltaLin.Core {
    /// <summary>
    /// Non-generic form for object parameters; the Action overload wraps a parameterless delegate,
    /// so the command parameter is ignored and no predicate is set.
    /// </summary>
    public class ActionAsyncCommand : ActionAsyncCommand<object> {
        public ActionAsyncCommand(Predicate<object> canExecutePredicate, Action<object> executeAction)
            : base(canExecutePredicate, executeAction) {
        }

        public ActionAsyncCommand(Action<object> executeAction)
            : base(executeAction) {
        }

        /// <summary>
        /// 可异步执行Action调用的命令
        /// </summary>
        /// <param name="action">调用动作</param>
        public ActionAsyncCommand(Action action)
            : base(null, action == null ? null : ActionCommand.ExecuteActionWrapper(action)) {
        }

    }
    /// <summary>
    /// 可异步执行参数调用的Action命令
    /// </summary>
    /// <typeparam name="T">参数的类型</typeparam>
    public class ActionAsyncCommand<T> : ActionCommand<T> {
        /// <summary>
        /// 初始化<see cref="ActionAsyncCommand{T}"/>类的新实例。
        /// </summary>
        /// <param name="canExecutePredicate">命令可执行的判定处理器</param>
        /// <param name="executeAction">执行动作行为</param>
        public ActionAsyncCommand(Predicate<T> canExecutePredicate, Action<T> executeAction)
            : base(canExecutePredicate, executeAction) {
        }

        /// <summary>
        /// 初始化<see cref="ActionAsyncCommand{T}"/>类的新实例。
        /// </summary>
        /// <param name="executeAction">执行动作行为</param>
        public ActionAsyncCommand(Action<T> executeAction)
            : base(executeAction) {
        }

        public override void Execute(object parameter) {
            // Atomically switches the shared busy flag from 0 to 1. If it was already 1, the call
            // returns here, before any task is started, so the running handler keeps the flag and
            // CanExecute still sees the command as busy.
            if(Interlocked.CompareExchange(ref _isProcessing, 1, 0) != 0) {
                return;
            }
            // The exception routing and the flag reset happen inside the task, so CommandException
            // subscribers and the logger are called on the task's thread, not on the caller's.
            Task.Factory.StartNew(() => {
                                      try {
                                          if(parameter == null) {
                                              // A null parameter runs the handler with default(T),
                                              // e.g. 0 when T is int.
                                              ExcuteHandler(default(T));
                                          } else if(parameter is T) {
                                              ExcuteHandler((T)parameter);
                                          } else {
                                              // A parameter of another type is logged and skipped;
                                              // the finally below still clears the flag.
                                              WriteLog(
                                                  $"ActionCommand parameter type mismatch. Expected: {typeof(T).Name}, Actual: {parameter.GetType().Name}",
                                                  null);
                                              return;
                                          }
                                      } catch(Exception ex) {
                                          var args = new CommandExceptionEventArgs(ex);
                                          OnCommandException(args);
                                          // Subscribers set Handled to keep the exception out of
                                          // the log; the exception is never rethrown.
                                          if(!args.Handled) {
                                              WriteLog("ActionCommand Unhandled Exception!", ex);
                                          }
                                      } finally {
                                          // Clearing the flag is what lets the next Execute start;
                                          // without it the command would stay busy for good.
                                          Interlocked.Exchange(ref _isProcessing, 0);
                                      }
                                  });
        }
    }
}
