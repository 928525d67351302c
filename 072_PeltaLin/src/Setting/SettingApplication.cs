/*
 * Starts the settings window as a single instance. The first process owns a named mutex and runs
 * the form, while a later launch only signals a named auto-reset event that brings the running
 * form back to normal.
 */
using PeltaLin.Comm;
using System;
using System.Threading;
using System.Net.Sockets;
using System.Windows.Forms;

namespace PeltaLin.Setting
{
    public static class SettingApplication
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        public static void Run()
        {
            Application.EnableVisualStyles();

            Application.SetCompatibleTextRenderingDefault(false);
            SettingForm form = new SettingForm();

            EventWaitHandle quitNotify = new EventWaitHandle(false, EventResetMode.AutoReset, "ET_PeltaLinWebHostSetting");

            bool isNewInstance;
            Mutex mutex = new Mutex(true, "MX_PeltaLinWebHostSetting", out isNewInstance);
            if (isNewInstance)
            {
                LogUtils.DefaultLogFileName = "Setting";
                // The wait is not once-only, so every signal from a later launch reshows the form;
                // the callback runs on a thread-pool thread.
                ThreadPool.RegisterWaitForSingleObject(quitNotify, OnActiviedNotify, form, Timeout.Infinite, false);
                Application.Run(form);
                // Keeps the mutex reachable until the message loop ends, so ownership isn't lost
                // to garbage collection while the form is open.
                GC.KeepAlive(mutex);
            }
            else
            {
                quitNotify.Set();
            }
        }

        /// <summary>
        /// Handle activied notify from quit or shortcut
        /// </summary>
        /// <param name="state">The state info</param>
        /// <param name="timeout">The timeout flag</param>
        private static void OnActiviedNotify(object state, bool timeout)
        {
            ((SettingForm)state).ShowNormal();
        }
    }
}
