using System;
using System.Runtime.InteropServices;

namespace PeltaLin.HostService
{
    /// <summary>
    /// Calls into kernel32.dll for the host service.
    /// </summary>
    internal static class NativeMethods
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint SetThreadExecutionState(uint esFlags);

        /// <summary>
        /// Keeps the machine from sleeping while the host runs (the terminals reach it over the
        /// network). False when Windows refused, or where there is no such call (not Windows).
        /// </summary>
        public static bool DisableAutoHibernate()
        {
            try
            {
                return SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED) != 0;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
