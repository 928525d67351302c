using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PeltaLin.Infrastructure.Helpers
{
    /// <summary>
    /// Starts programs in the signed-in user's desktop session from a service, with the user
    /// token of the running explorer.exe.
    /// </summary>
    public static class ProcessHelper
    {
        private const uint TOKEN_ASSIGN_PRIMARY = 0x0001;
        private const uint TOKEN_DUPLICATE = 0x0002;
        private const uint TOKEN_QUERY = 0x0008;
        private const uint MAXIMUM_ALLOWED = 0x02000000;
        private const int SecurityImpersonation = 2;
        private const int TokenPrimary = 1;
        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(IntPtr existingToken, uint desiredAccess, IntPtr tokenAttributes, int impersonationLevel, int tokenType, out IntPtr newToken);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessAsUser(IntPtr token, string applicationName, string commandLine, IntPtr processAttributes, IntPtr threadAttributes, bool inheritHandles, uint creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool CreateEnvironmentBlock(out IntPtr environment, IntPtr token, bool inherit);

        [DllImport("userenv.dll", SetLastError = true)]
        private static extern bool DestroyEnvironmentBlock(IntPtr environment);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Whether a user desktop is up, i.e. explorer.exe runs.
        /// </summary>
        public static bool IsDesktopAlready()
        {
            Process[] explorers = Process.GetProcessesByName("explorer");
            foreach (Process p in explorers)
            {
                p.Dispose();
            }
            return explorers.Length > 0;
        }

        /// <summary>
        /// Starts fileName with arguments as the user who runs explorer.exe, on that user's
        /// desktop; false when there is no explorer.exe or a system call fails.
        /// </summary>
        public static bool StartProcessWithExplorerToken(string fileName, string arguments)
        {
            Process[] explorers = Process.GetProcessesByName("explorer");
            if (explorers.Length == 0)
            {
                return false;
            }
            IntPtr token = IntPtr.Zero, primary = IntPtr.Zero, environment = IntPtr.Zero;
            try
            {
                if (!OpenProcessToken(explorers[0].Handle, TOKEN_DUPLICATE | TOKEN_QUERY | TOKEN_ASSIGN_PRIMARY, out token)
                    || !DuplicateTokenEx(token, MAXIMUM_ALLOWED, IntPtr.Zero, SecurityImpersonation, TokenPrimary, out primary))
                {
                    return false;
                }
                CreateEnvironmentBlock(out environment, primary, false);
                var startup = new STARTUPINFO { cb = Marshal.SizeOf(typeof(STARTUPINFO)), lpDesktop = @"winsta0\default" };
                string commandLine = "\"" + fileName + "\"" + (string.IsNullOrEmpty(arguments) ? string.Empty : " " + arguments);
                if (!CreateProcessAsUser(primary, null, commandLine, IntPtr.Zero, IntPtr.Zero, false, CREATE_UNICODE_ENVIRONMENT, environment,
                    System.IO.Path.GetDirectoryName(fileName), ref startup, out PROCESS_INFORMATION process))
                {
                    return false;
                }
                CloseHandle(process.hThread);
                CloseHandle(process.hProcess);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (environment != IntPtr.Zero)
                {
                    DestroyEnvironmentBlock(environment);
                }
                if (primary != IntPtr.Zero)
                {
                    CloseHandle(primary);
                }
                if (token != IntPtr.Zero)
                {
                    CloseHandle(token);
                }
                foreach (Process p in explorers)
                {
                    p.Dispose();
                }
            }
        }
    }
}
