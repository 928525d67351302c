/*
 * Implements a synchronous ICommand over a delegate and an optional predicate. Execute runs the
 * handler on the calling thread, passing default(T) for null and skipping parameters of another
 * type; when idle, CanExecute asks the predicate, or answers true if there is none. A busy flag
 * drops an Execute that arrives while another is running. Exceptions go to the CommandException
 * event and, unless a subscriber marks them handled, to a lazily resolved logger. The non-generic
 * ActionCommand adapts parameterless delegates through wrappers that ignore the parameter, and
 * WPF's CommandManager drives CanExecuteChanged.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

// ReSharper disable CheckNamespace
// ReSharper disable VariableHidesOuterVariable
namespace PeltaLin.Core {
    /// <summary>
    /// Action命令
    /// </summary>
    [Serializable]
    public class ActionCommand : ActionCommand<object>, ICommand, IViewCommand {
        /// <summary>
        /// 无条件Action调用命令
        /// </summary>
        /// <param name="action">调用动作</param>
        public ActionCommand(Action<object> action)
            : base(null, action) {
        }

        /// <summary>
        /// 参数无关Action调用命令
        /// </summary>
        /// <param name="action">调用动作</param>
        public ActionCommand(Action action)
            : base(null, action == null ? null : ExecuteActionWrapper(action)) {
        }

        /// <summary>
        /// 参数无关Action调用命令
        /// </summary>
        /// <param name="canExecute">可执行条件检测方法</param>
        /// <param name="action">调用动作</param>
        public ActionCommand(Func<bool> canExecute, Action action)
            : base(
                canExecute == null ? null : CanExecuteWrapper(canExecute),
                action == null ? null : ExecuteActionWrapper(action)) {
        }

        /// <summary>
        /// Action调用命令
        /// </summary>
        /// <param name="canExecute">可执行条件检测方法</param>
        /// <param name="action">调用动作</param>
        public ActionCommand(Predicate<object> canExecute, Action<object> action)
            : base(canExecute, action) {
        }

        /// <summary>
        /// The constructors never pass a null action here; they pass null on instead, so
        /// ActionCommand&lt;T&gt;'s constructor throws for executeAction.
        /// </summary>
        internal static Action<object> ExecuteActionWrapper(Action action) {
            if(action == null)
                throw new ArgumentNullException(nameof(action));

            return (_) => action();
        }

        /// <summary>
        /// The constructor passes a null canExecute on as no predicate, which leaves the command
        /// executable whenever it is idle.
        /// </summary>
        internal static Predicate<object> CanExecuteWrapper(Func<bool> canExecute) {
            if(canExecute == null)
                throw new ArgumentNullException(nameof(canExecute));

            return (_) => canExecute();
        }

    }
    /// <summary>
    /// 实现Action调用的命令实例
    /// </summary>
    /// <typeparam name="T">参数的类型</typeparam>
    [Serializable]
    public partial class ActionCommand<T> : IViewCommand, ICommand {

        private static readonly object _syncLogState = new object();

        private static readonly Action<object> EmptyAction = (_) => { };

        /// <summary>
        /// A shared no-op command with no predicate; because it is a single instance, every user
        /// shares its busy flag.
        /// </summary>
        public static readonly IViewCommand Empty = new ActionCommand<object>(EmptyAction);



        /// <summary>
        /// Static fields of a generic class exist once per T, so each closed ActionCommand&lt;T&gt;
        /// resolves its own logger.
        /// </summary>
        private static ILogger _logger;

        /// <summary>
        /// 0 when idle and 1 while Execute runs; it is protected so the async subclass uses the
        /// same flag.
        /// </summary>
        protected int _isProcessing;

        /// <summary>
        /// 初始化<see cref="ActionCommand{T}"/>类的新实例。
        /// </summary>
        /// <param name="canExecutePredicate">命令可执行的判定处理器</param>
        /// <param name="executeAction">执行动作行为</param>
        public ActionCommand(Predicate<T> canExecutePredicate, Action<T> executeAction) {
            CanExecuteHandler = canExecutePredicate;
            // The predicate may be null; the action may not.
            ExcuteHandler = executeAction ?? throw new ArgumentNullException(nameof(executeAction));
        }

        /// <summary>
        /// 初始化<see cref="ActionCommand{T}"/>类的新实例。
        /// </summary>
        /// <param name="executeAction">执行动作行为</param>
        public ActionCommand(Action<T> executeAction)
            : this(null, executeAction) {
        }

        /// <summary>
        /// 命令可执行状态改变
        /// </summary>
        public event EventHandler CanExecuteChanged {
            // Subscribers are handed to CommandManager.RequerySuggested, which keeps only weak
            // references, so a handler must be held elsewhere to keep firing.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// 判定命令是否可以执行
        /// </summary>
        /// <param name="parameter">检测参数</param>
        /// <returns>如果处理中返回false, 如果无注入的执行委托返回true, 否则返回委托处理结果</returns>
        public virtual bool CanExecute(object parameter) {
            // CompareExchange with 0 and 0 never changes the flag; it is an atomic read of it.
            if(Interlocked.CompareExchange(ref _isProcessing, 0, 0) == 1) {
                // While the command is running, the answer rests on AllowWhileRunning and on the
                // parameter being null or a T, not on the predicate.
                return AllowWhileRunning && (parameter == null || parameter is T);
            }
            if (CanExecuteHandler != null) {
                if(parameter == null) {
                    // A null parameter is tested as default(T), the same value Execute passes.
                    return CanExecuteHandler(default(T));
                } else if(parameter is T) {
                    return CanExecuteHandler((T)parameter);
                } else {
                    // A parameter of another type is never executable.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 执行命令对应操作
        /// </summary>
        /// <param name="parameter">执行参数</param>
        public virtual void Execute(object parameter)
        {
            // Exchange sets 1 and returns the old value. The early return sits before the try, so
            // the finally does not clear the running call's flag.
            if(Interlocked.Exchange(ref _isProcessing, 1) == 1) {
                return;
            }
            try {
                switch(parameter) {
                    // null is matched first because the type pattern T does not match null.
                    case null:
                        ExcuteHandler(default(T));
                        break;
                    case T:
                        ExcuteHandler((T)parameter);
                        break;
                    default:
                        // The mismatch is logged and the handler skipped; the finally still clears
                        // the flag.
                        WriteLog($"ActionCommand parameter type mismatch. Expected: {typeof(T).Name}, Actual: {parameter.GetType().Name}",null);
                        return;
                }
            } catch(Exception ex) {
                var args = new CommandExceptionEventArgs(ex);
                OnCommandException(args);
                // Exceptions are never rethrown; Handled only decides whether they are logged.
                if (!args.Handled) {
                    WriteLog("ActionCommand Unhandled Exception!", ex);
                }
            } finally {
                Interlocked.Exchange(ref _isProcessing, 0);
            }

        }

        /// <summary>
        /// Get the current state of notification of CommandHandler.
        /// </summary>
        public event EventHandler<CommandExceptionEventArgs> CommandException;

        /// <summary>
        /// Raise the notification CommandHandler.
        /// </summary>
        protected virtual void OnCommandException(CommandExceptionEventArgs args) {
            CommandException?.Invoke(this, args);
        }


        /// <summary>
        /// 命令可执行判定处理器
        /// </summary>
        protected Predicate<T> CanExecuteHandler {
            get;
            private set;
        }

        /// <summary>
        /// 命令执行处理
        /// </summary>
        protected Action<T> ExcuteHandler { get; private set; }

        #region 日志记录
        protected void WriteLog(string msg, Exception ex) {
            if(_logger == null) {
                lock(_syncLogState) {
                    if(_logger == null) {
                        // Double-checked lazy lookup; a null result means errors are not logged.
                        _logger = InstanceFactory.GetObject<ILogger>(null, true);
                    }
                }
            }

            if(_logger != null) {
                if(ex == null) {
                    _logger.Error(msg);
                }
                else {
                    _logger.Error(msg, ex);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 命令异常事件参数
    /// </summary>
    public class CommandExceptionEventArgs : EventArgs {
        public CommandExceptionEventArgs(Exception exception) {
            this.Exception = exception;
            // Starts unhandled; CommandException subscribers set it to true to suppress logging.
            Handled = false;
        }
        public Exception Exception { get; }

        public bool Handled { get; set; }
    }
}
