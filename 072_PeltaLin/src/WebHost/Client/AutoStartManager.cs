/*
 * Registers, removes and checks a machine-wide startup entry under the HKEY_LOCAL_MACHINE Run key.
 * Each public operation first picks the Run path from the OS bitness, then opens it under the key
 * from GetRegistryBaseKey, so setting, removing and checking all touch the same location.
 * SetAutoStart writes the value and confirms it by calling IsAutoStartEnabled, and
 * SetCurrentAppAutoStart passes it the running executable's path. Failures in setting and removing
 * are shown to the user in message boxes, while the check hides errors and returns false.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PeltaLin.WebHost.Client
{
    /// <summary> 开机自动启动 </summary>
    public class AutoStartManager
    {
        // 强制32位应用程序添加启动项的键值
        private const string RunKeyPath64 = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
        /// <summary>
        /// Used when the OS is 64-bit; despite its suffix, the other constant is the plain Run path
        /// used on a 32-bit OS.
        /// </summary>
        private const string RunKeyPath32 = "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Run";

        /// <summary>
        /// 设置应用程序开机自启动
        /// </summary>
        /// <param name="appName">应用程序名称（显示在启动项中）</param>
        /// <param name="appPath">应用程序路径</param>
        /// <returns>设置是否成功</returns>
        public static bool SetAutoStart(string appName, string appPath)
        {
            try
            {
                string exePath = appPath;
                string autoStartPath = GetAutoStartRegistryPathFor32BitApp();
                // 打开HKEY_LOCAL_MACHINE下的键（需要管理员权限）
                using (RegistryKey baseKey = GetRegistryBaseKey())
                using (RegistryKey key = baseKey.OpenSubKey(autoStartPath, true))
                {
                    // A null key means the Run path does not exist yet, so it is created and the
                    // value is written into the new key. In the other branch, an existing value
                    // with the same name is overwritten.
                    if (key == null)
                    {
                        // 创建RunKeyPath键值
                        using (RegistryKey createdKey = baseKey.CreateSubKey(autoStartPath))
                        {
                            createdKey.SetValue(appName, exePath);
                        }
                    }
                    else
                    {
                        // After either branch, the result comes from reading the value again
                        // through IsAutoStartEnabled, so a write that did not take effect still
                        // returns false.
                        key.SetValue(appName, exePath);
                    }
                }

                // 验证设置是否生效
                return IsAutoStartEnabled(appName);
            }
            catch (UnauthorizedAccessException ex)
            {
                // Only access denials get the run-as-administrator hint; any other exception goes
                // to the generic handler below, and the caller sees false in both cases.
                MessageBox.Show($"权限不足，请以管理员身份运行程序。错误信息: {ex.Message}", "权限错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"设置开机自启失败: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary>
        /// 卸载启动项注册表
        /// </summary>
        public static bool RemoveAutoStart(string appName)
        {
            string autoStartPath = GetAutoStartRegistryPathFor32BitApp();

            try
            {
                // 取消自启
                using (RegistryKey baseKey = GetRegistryBaseKey())
                using (RegistryKey key = baseKey.OpenSubKey(autoStartPath, true))
                {
                    // Returns true only when a value was actually deleted; a missing Run key or
                    // value returns false with no message.
                    if (key != null && key.GetValue(appName) != null)
                    {
                        key.DeleteValue(appName);
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"移除开机自启失败: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary> 检查应用程序是否已设置开机启动项 </summary>
        /// <param name="appName">需要检查的应用程序名称</param>
        /// <returns>如果启动项存在返回true，否则返回false</returns>
        public static bool IsAutoStartEnabled(string appName)
        {
            try
            {
                string autoStartPath = GetAutoStartRegistryPathFor32BitApp();

                using (RegistryKey baseKey = GetRegistryBaseKey())
                using (RegistryKey key = baseKey.OpenSubKey(autoStartPath, false))
                {
                    if (key != null)
                    {
                        // Only checks whether the value exists: any value under appName counts,
                        // even one pointing to another executable. Any exception is returned as
                        // false.
                        return key.GetValue(appName) != null;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary> 获取32位进程在注册表中的启动路径 </summary>
        /// <returns>注册表路径字符串</returns>
        private static string GetAutoStartRegistryPathFor32BitApp()
        {
            // Example: on 64-bit Windows this gives the WOW6432Node Run path; otherwise it gives
            // the ordinary Run path. The fallback check below only matters when the framework
            // reports a 32-bit OS.
            if (Is64BitOperatingSystem())
            {
                // 64位操作系统，需要将32位应用程序存储到WOW6432Node节点下
                return RunKeyPath32;
            }
            // 32位操作系统，32位应用程序存储在以下地址
            return RunKeyPath64;
        }

        /// <summary> 确定当前操作系统是否为64位 </summary>
        /// <returns>64位操作系统返回true，32位操作系统返回false</returns>
        private static bool Is64BitOperatingSystem()
        {
            // 检查操作系统是否为64位
            if (Environment.Is64BitOperatingSystem)
            {
                return true;
            }
            // 备用检查方法
            return IntPtr.Size == 8;
        }

        /// <summary>
        /// 获取注册表基础键
        /// </summary>
        private static RegistryKey GetRegistryBaseKey()
        {
            return Registry.LocalMachine;
        }

        /// <summary> 为当前应用程序设置开机启动项 </summary>
        /// <param name="appName">应用程序名称（显示在启动项中）</param>
        /// <returns>设置是否成功</returns>
        public static bool SetCurrentAppAutoStart(string appName)
        {
            // The path is stored without quotes or arguments; AutoStartReg builds a quoted command
            // line when arguments are needed.
            string exePath = Application.ExecutablePath;
            return SetAutoStart(appName, exePath);
        }

        /// <summary> 获取当前系统架构信息 </summary>
        /// <returns>系统架构描述</returns>
        public static string GetOSArchitectureInfo()
        {
            bool is64BitOS = Is64BitOperatingSystem();
            // Example: a 32-bit process on 64-bit Windows returns "操作系统: 64位, 当前进程: 32位".
            return $"操作系统: {(is64BitOS ? "64位" : "32位")}, 当前进程: {(Environment.Is64BitProcess ? "64位" : "32位")}";
        }
    }
}
