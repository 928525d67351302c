/*
 * Runs a security check before it starts the BaseApplication singleton, and records whether that
 * start happened so teardown only undoes what was set up. Initialize ends the process when the
 * check fails. Otherwise it initializes BaseApplication and announces GuardReady if the
 * application reports ready at once. Uninialize tears BaseApplication down only after a successful
 * Initialize. The two volatile flags are the state these calls share, and one instance serves the
 * whole process.
 */
using PeltaLin.Client.Extend;
using PeltaLin.Infrastructure.Security;
using System;

namespace PeltaLin.Infrastructure.Base
{
    /// <summary>
    ///  基础服务实现拓展类
    ///  单例模式
    ///  线程安全
    /// </summary>
    public class BaseServiceExtend
    {
        /// <summary>
        /// Process exit code used only when the startup security check fails.
        /// </summary>
        private const int SecurityGuardStartupBlockedExitCode = -533463039;

        /// <summary>
        /// 获取类 <see cref="BaseServiceExtend" /> 的此实例。
        /// </summary>
        private static volatile BaseServiceExtend s_Instance = null;

        private static readonly object s_objLock = new object();

        private volatile bool m_baseApplicationInitialized = false;
        private volatile bool m_baseApplicationInitSkipped = false;


        /// <summary>
        /// 获取类 <see cref="BaseServiceExtend" /> 的此实例。
        /// </summary>
        /// <returns>此类的对象。</returns>
        public static BaseServiceExtend GetInstance()
        {
            // Double-checked locking: the unlocked read serves the common case, and because the
            // field is volatile, other threads see a fully built instance.
            if (s_Instance != null)
            {
                return s_Instance;
            }

            lock (s_objLock)
            {
                // Checked again under the lock, because another thread may have created the
                // instance while this one waited.
                if (s_Instance != null)
                {
                    return s_Instance;
                }

                s_Instance = new BaseServiceExtend();
            }

            return s_Instance;
        }

        /// <summary>
        ///  初始化
        /// </summary>
        public void Initialize()
        {
            // Both flags are reset so that a repeated Initialize starts from a known state.
            m_baseApplicationInitialized = false;
            m_baseApplicationInitSkipped = false;

            SecurityIncidentDiagnostics.ShowPendingDebuggerIncidentIfAny();

            // The incident may be null, which is why the log line below reads it through
            // null-conditional access and falls back to 0 for the Win32 code.
            if (!SecurityIncidentDiagnostics.TryValidatePreventPeep(out var securityIncident))
            {
                // Marked as skipped before exiting, so any Uninialize that runs afterwards does
                // not tear down a BaseApplication that was never initialized.
                m_baseApplicationInitSkipped = true;
                SecurityIncidentDiagnostics.WriteIncident(securityIncident);
                SecurityLogWriter.WriteError("BaseServiceExtend",
                    $"SEC_GUARD_BLOCKED action=exit_on_basic_guard_init_failed code={securityIncident?.Code} reason={securityIncident?.Reason} module={securityIncident?.ModulePath} win32={securityIncident?.Win32Error ?? 0}");
                SecurityIncidentDiagnostics.ShowStartupGuardBlockedMessage(securityIncident);
                Environment.Exit(SecurityGuardStartupBlockedExitCode);
                return;
            }

            BaseApplication baseApp = BaseApplication.GetInstance();
            baseApp.Initialize();
            // Set as soon as BaseApplication.Initialize returns, whether or not it is ready yet,
            // so Uninialize will tear it down.
            m_baseApplicationInitialized = true;
            // WaitReady is called with 0, and GuardReady is announced only when it returns true;
            // otherwise nothing is announced here.
            if (baseApp.WaitReady(0))
            {
                m_baseApplicationInitSkipped = false;
                DebuggerProcessLauncher.NotifyCurrentProcessLifecycleEvent(DebuggerProcessLifecycleEvent.GuardReady);
            }
        }

        /// <summary>
        /// 卸载所有模块及应用程序主窗体
        /// </summary>
        public void Uninialize()
        {
            // Skips teardown when the guard blocked startup or Initialize never completed, and
            // also on a second Uninialize after a successful one.
            if (m_baseApplicationInitSkipped || !m_baseApplicationInitialized)
            {

                
                SecurityLogWriter.WriteInfo(
                    "BaseServiceExtend",
                    "SEC_GUARD_BLOCKED action=skip_basic_guard_uninitialize reason=basic_guard_not_initialized");

                return;
            }

            BaseApplication.GetInstance().Uninialize();
            // Cleared so that a later call takes the skip branch above.
            m_baseApplicationInitialized = false;
        }


        /// <summary>
        /// 模块功能升级服务
        /// </summary>
        /// <param name="account">入口管理人账户</param>
        /// <param name="upgradeHost">模块升级系统主机</param>
        public void ModeuleUpgradeService(string account, string upgradeHost)
        {
            // Forwards straight to BaseApplication without checking whether Initialize has run.
            BaseApplication.GetInstance().ModeuleUpgradeService(account, upgradeHost);
        }
    }
}
