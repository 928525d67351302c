namespace PeltaLin.Infrastructure.Security
{
    /// <summary>
    /// 调试器生命周期区分事件，用于描述当前是否已经进入业务激活态。
    /// <para>业务方需携带事件类型上报，POS 后台据此区分“登录后被调试器拉起”和“用户尝试调试 POS”。</para>
    /// </summary>
    public enum DebuggerProcessLifecycleEvent
    {
        /// <summary>
        /// POS 已完成登录，可上报用户已登录且正在尝试调试 POS。
        /// </summary>
        LoginCompleted,

        /// <summary>
        /// 保护程序已启动并完成首屏保护，可作为 POS 应用已进入激活态。
        /// </summary>
        GuardReady,

        /// <summary>
        /// 收银端登录保护已启动并完成首屏保护，可上报用户已登录且正在尝试调试 POS。
        /// </summary>
        CashierLoginReady,

        /// <summary>
        /// 仅确认检测到调试器，不携带登录成功或登录窗口已就绪语义。
        /// </summary>
        DebuggerHookDetected
    }

    /// <summary>
    /// 调试器拉起当前进程的退出动作。
    /// <para>该枚举只描述进程退出意图；重拉启动器义务由调试器拉起识别链路发布。</para>
    /// </summary>
    public enum DebuggerProcessExitIntent
    {
        /// <summary>关闭当前业务进程，不重拉启动器。</summary>
        Shutdown,

        /// <summary>退出过渡进程；启动器重拉义务由调试器拉起识别链路发布。</summary>
        Restart
    }
}
