/*
 * Declares P/Invoke entry points into phonic_ubox.dll for opening and closing with an event
 * callback and for enabling its log file, plus a check that the DLL sits in the application base
 * directory.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace PeltaLin.MemberCard.Phonic
{
    public static class Phonic_ubox
    {
        public delegate void UBoxEventNotifyProcCallback(UInt32 uboxHnd, int eventID, UInt32 param1, UInt32 param2, UInt32 param3, UInt32 param4);
        public static UBoxEventNotifyProcCallback callback;

        [DllImport("phonic_ubox.dll",EntryPoint = "ubox_open")]
        public static extern int ubox_open(UBoxEventNotifyProcCallback callback, ENUM_UBOX_WORK_MODE mode);

        [DllImport("phonic_ubox.dll", EntryPoint = "ubox_close")]
        public static extern int ubox_close();

        [DllImport("phonic_ubox.dll", EntryPoint = "ubox_open_logfile")]
        public static extern int ubox_open_logfile(int level);


        public static bool IsExistPhonic_uboxDLL
        {
            get 
            {
                // BaseDirectory normally ends with a separator, so plain concatenation forms the
                // path. Only this folder is checked, not the DeviceSDKHelper folder list.
                var path = AppDomain.CurrentDomain.BaseDirectory + "phonic_ubox.dll";
                return File.Exists(path);
            }
        }


    }
}
