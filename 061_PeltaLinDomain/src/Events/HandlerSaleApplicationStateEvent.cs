/*
 * Publishes application state changes: RaiseEvent wraps the state in a new argument and raises it
 * on a fresh event instance.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 扩展软件的运行状态属性，系统中添加该属性可实时反应一个作业的状态（STATE_COMPLETE表示退出）
    /// </summary>
    public class ApplicationEvent : BaseEvent<ApplicationEventArgs>
    {
        public static void RaiseEvent(ApplicationState state)
        {
            ApplicationEventArgs args = new ApplicationEventArgs(state);

            // A new event object is created on each call, since this class declares no shared
            // Current instance.
            ApplicationEvent newEvent = new ApplicationEvent();
            newEvent.RaiseEvent(args);
        }
    }

	public class ApplicationEventArgs
	{
        public ApplicationEventArgs(ApplicationState state)
        {
            ApplicationState = state;
        }
        /// <summary>
        /// 程序的过程状态
        /// </summary>
        /// <remarks>
        /// 添加此属性表示在任何的程序处理阶段都可以得到实时的程序转台，
        /// 通过是可以通过此状态值来判断程序是否正常结束！
        /// </remarks>
        public ApplicationState ApplicationState { get; set; }
	}	
}
