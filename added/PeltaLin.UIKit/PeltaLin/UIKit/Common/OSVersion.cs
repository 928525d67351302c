/*
 * Reads the Windows version once, on first use, through ntdll's RtlGetVersion. It falls back to
 * Environment.OSVersion when the call fails or throws. Windows8_1 gives callers a version to
 * compare CurrentVersion against.
 */
using System;
using System.Runtime.InteropServices;

namespace PeltaLin.UIKit.Common
{
    /// <summary>
    /// The real Windows version (RtlGetVersion is not subject to the manifest-based version lie of
    /// Environment.OSVersion), and the versions UIKit compares against.
    /// </summary>
    internal static class OSVersion
    {
        public static readonly Version Windows8_1 = new Version(6, 3);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            /// <summary>
            /// Fixed 128-character buffer, matching the native struct's service pack string.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("ntdll.dll")]
        private static extern int RtlGetVersion(ref OSVERSIONINFOEX versionInfo);

        private static readonly Lazy<Version> _currentVersion = new Lazy<Version>(() =>
        {
            try
            {
                // The size field must be set before the call, because the native function reads it
                // to know which struct layout it was given.
                var info = new OSVERSIONINFOEX { dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX)) };
                // A status of zero means success.
                if (RtlGetVersion(ref info) == 0)
                {
                    // Example: major 6, minor 3 and a build number give Version 6.3.build, which
                    // compares above Windows8_1 (6.3).
                    return new Version(info.dwMajorVersion, info.dwMinorVersion, info.dwBuildNumber);
                }
            }
            catch (Exception)
            {
            }
            // Reached on a nonzero status or on an exception, such as the entry point not being
            // found.
            return Environment.OSVersion.Version;
        });

        public static Version CurrentVersion => _currentVersion.Value;
    }
}
