/*
 * Adds a button to a settings group that downloads and installs the Alipay touch SDK, and performs
 * that installation. The constructor fills the given group at once. The button handler and the
 * internal static overloads, which other code can call directly, all end in the three-argument
 * OnInstallSDK. That method skips the work when ABCPService.ExistSKD reports the SDK as present.
 * Otherwise it downloads an installer, runs it to completion and calls ExistSKD again.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.UIKit.Controls;
using System.IO;
using System.Diagnostics;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.ViewModel.Settings
{
    class AlipayTouchDeviceSettingViewModel
    {
        public AlipayTouchDeviceSettingViewModel(SystemSettingGroupViewModel group)
        {
            LoadSettingItems(group);
        }

        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            var config = ObjectsContainer.GetObject<IAlipayTouchPaymentService>(false).GetConfig();

            // The button is added only when the payment service returns a config whose openPay
            // equals 1. A null config or any other value leaves the group unchanged.
            if (config != null && config.openPay == 1)
            {
                var installSDK = groupViewModel.AddSettingItem("支付宝碰一下设备SDK".Localize(), "支付宝碰一下设备SDK");
                installSDK.Button("下载并安装".Localize(), OnInstallSDK);
            }
        }

        /// <summary>
        /// 下载安装SDK
        /// </summary>
        private void OnInstallSDK(SystemSettingItemViewModel model)
        {
            OnInstallSDK(model.OwnerWindowHandle);
        }

        /// <summary>
        /// 下载安装SDK
        /// </summary>
        internal static void OnInstallSDK(IntPtr owner)
        {
            OnInstallSDK(owner, true);
        }
        /// <summary>
        /// One id is created per process and shared by every install attempt, so every log line
        /// written here carries the same id.
        /// </summary>
        public static readonly long TraceId = UIdGenerator.CreateNew();

        /// <summary>
        /// 下载并安装SDK程序
        /// </summary>
        /// <param name="showMessageDialog">是否弹出提示框</param>
        /// <param name="checkExist">是否检测SDK是否已存在</param>
        internal static void OnInstallSDK(IntPtr owner, bool showMessageDialog, bool checkExist = true)
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(owner);
            // With checkExist false the existence test is skipped, and the installer is always
            // downloaded and run.
            if (checkExist && ABCPService.ExistSKD())
            {
                TraceLogger.Current.Log(TraceId, TraceEvent.Debug, "支付宝碰一下SDK已存在，跳过安装!");
                if (showMessageDialog)
                {
                    messageController.Alert("支付宝碰一下SDK已安装！".Localize());
                }

                return;
            }

            LoadingWindow.ShowDialog(owner, "支付宝碰一下SDK安装中...".Localize(), () =>
            {

                var download = InstanceFactory.Current.GetInstance<IDownloadServices>();
                var fileName = "abcp.exe";
                var filePath = Path.Combine(PosClientContext.DownloadPath, fileName);
                download.DownloadFile("https://downloads.example/sdk/abcp.exe", fileName, filePath, step => { });
                // Download success is judged only by a file being present at filePath afterwards.
                // The progress callback passed to DownloadFile does nothing.
                if (File.Exists(filePath))
                {
                    var start = new ProcessStartInfo(filePath);
                    // PATH for the installer process is replaced with just the Windows system
                    // directories. UseShellExecute must be false for this environment change and
                    // for CreateNoWindow to take effect.
                    start.EnvironmentVariables["PATH"] = @"C:\WINDOWS\system32;C:\WINDOWS;";
                    start.UseShellExecute = false;
                    start.CreateNoWindow = true;
                    var process = new Process { StartInfo = start };
                    process.Start();
                    process.WaitForExit();

                    // Success is judged by ExistSKD after the installer exits, not by its exit
                    // code. A failed install is only logged, with no alert even when
                    // showMessageDialog is true.
                    if (ABCPService.ExistSKD())
                    {
                        TraceLogger.Current.Log(TraceId, TraceEvent.Debug, "支付宝碰一下SDK安装成功!");
                        if (showMessageDialog)
                        {
                            messageController.Alert("支付宝碰一下SDK安装成功！".Localize());
                        }
                    }
                    else
                    {
                        TraceLogger.Current.Log(TraceId, TraceEvent.Error, "支付宝碰一下SDK安装失败!");
                    }
                }
                else
                {
                    TraceLogger.Current.Log(TraceId, TraceEvent.Warning, "支付宝碰一下SDK下载失败，请重试！");
                    if (showMessageDialog)
                    {
                        messageController.Alert("支付宝碰一下SDK下载失败，请重试！".Localize());
                    }
                }
                return true;
            });
        }

    }
}
