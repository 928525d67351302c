/*
 * Supplies the basic-info screen with the application version, a device identification code and
 * the scale barcode format. LoadCommand shows a modal loading window whose task delegate runs
 * LoadData. LoadData fills each property and raises its change notification by name so that
 * bindings refresh. The barcode format depends on two user config values and on the barcode format
 * repository. Two private helpers write and read a value in the Run registry key, named after the
 * entry assembly's file name, to switch start at boot on or off and to check it.
 */
using Microsoft.Win32;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin.ScaleTool.ViewModels
{
    /// <summary>
    /// 【基本信息】界面数据模型
    /// </summary>
    public class BasicInfoViewModel : Bindable
    {
        /// <summary>
        /// 创建LoadingWindow对象
        /// </summary>
        /// <returns></returns>
        private LoadingWindow createWindow()
        {
            // The builder gets task as its work delegate, and task returns true in every case, so
            // that return value says nothing about how LoadData went.
            return LoadingWindow.GetBuilder().SetDescription("正在加载数据，请稍候！").SetTask(task).CreateWindow();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private bool task()
        {
            LoadData();
            return true;
        }

        /// <summary>
        /// 当前应用程序版本
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// 设备识别码
        /// </summary>
        public string IdentificationCode { get; set; }

        /// <summary>
        /// 【基本信息】界面打开时加载数据
        /// </summary>
        public IViewCommand LoadCommand
        {
            get
            {
                // Each read of the property makes a new command, and each execution builds a new
                // loading window and shows it with ShowDialog.
                return new Core.ActionCommand(obj =>
                {
                    this.createWindow().ShowDialog();
                });
            }
        }

        private void LoadData()
        {
            // The version gets a V prefix, so 1.2.3 becomes V1.2.3. The auto-properties don't
            // raise notifications themselves, so each assignment is followed by an explicit
            // RaiseNotifyPropertyChanged.
            this.ApplicationVersion = "V" + PosClientContext.ApplicationVersion;
            base.RaiseNotifyPropertyChanged("ApplicationVersion");
            IFreshIdentificationCodeService service = InstanceFactory.GetObject<IFreshIdentificationCodeService>(null, false);
            this.IdentificationCode = service.GetIdentificationCode();
            // A null or empty code from the service is replaced by a fixed placeholder, so the
            // bound text is never blank.
            if (string.IsNullOrEmpty(IdentificationCode))
            {
                this.IdentificationCode = "空";
            }
            base.RaiseNotifyPropertyChanged("IdentificationCode");

            //获取【是否设置每台传秤独立的码格式】
            string codeFormat = "";
            var setting = InstanceFactory.GetObject<IUserConfigRepository>(null, false);
            //如果【是否设置每台传秤独立的码格式】==1；代表“是”，则需要解析每台设备绑定的码格式
            if (setting.EqualsValue((UserConfigKeys)1302, "1"))
            {
                // Formats are loaded only when setting 1302 equals "1". Otherwise codeFormat stays
                // empty and the fallback message below is used.
                var dataFormats = InstanceFactory.GetObject<IBarcodeDataFormatRepository>(null, false).GetBarcodeDataFormats();
                //获取【每台传秤独立的码格式是否与前N位相同】
                int codeType = setting.EqualsValue((UserConfigKeys)1303, "1") ? 2 : 1;
                // codeType is 2 when setting 1303 equals "1", else 1. The loop doesn't stop at the
                // first match, so with two formats of the chosen codeType the later one in the
                // list wins.
                foreach (var item in dataFormats)
                {
                    if (item.codeType == codeType)
                    {
                        codeFormat = item.codeFormat;
                    }
                }
            }
            // An empty result, whether setting 1302 is off or no format matched, shows a guidance
            // message in place of a format string.
            if (string.IsNullOrEmpty(codeFormat))
            {
                this.BarcodeDataFormatStr = "尚未设置秤码格式，请前往 云后台-设置-传秤管理 进行【参数设置】";
            }
            else
            {
                this.BarcodeDataFormatStr = codeFormat;
            }
            base.RaiseNotifyPropertyChanged("BarcodeDataFormatStr");
        }

        /// <summary>
        /// 条码格式字符串
        /// </summary>
        public string BarcodeDataFormatStr { get; set; }

        /// <summary>
        /// 【基本信息】界面关闭时释放资源
        /// </summary>
        public IViewCommand UnloadCommand
        {
            get
            {
                // Executing the unload command has no effect.
                return new Core.ActionCommand(obj =>
                {
                });
            }
        }

        /// <summary>
        /// 开机自启动应用程序
        /// </summary>
        /// <param name="isStart"></param>
        /// <returns></returns>
        private bool SaveAutoStartApp(bool isStart)
        {
            // result becomes true only after every registry step completes. Any exception is
            // logged and false is returned.
            bool result = false;
            try
            {
                RegistryKey LocalMachine = Registry.LocalMachine;
                // CreateSubKey opens the Run key with write access, creating it if it's absent, so
                // SetValue and DeleteValue can act on it.
                RegistryKey AutoStartApp = LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\\");
                // The value name is the executable's file name and the value data is its full
                // path, so an app at some folder path ending in Tool.exe is stored under the name
                // Tool.exe.
                string AssemblyPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                System.IO.FileInfo n = new System.IO.FileInfo(AssemblyPath);
                string AssemblyName = n.Name;

                if (isStart)
                {
                    AutoStartApp.SetValue(AssemblyName, AssemblyPath);
                }
                else
                {
                    // The existence check matters because DeleteValue(string) throws when the
                    // named value is missing.
                    if (AutoStartApp.GetValue(AssemblyName) != null)
                    {
                        AutoStartApp.DeleteValue(AssemblyName);
                    }
                }

                LocalMachine.Close();
                result = true;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("是否开机启动设置失败！", e);
            }

            return result;
        }

        /// <summary>
        /// 获取开机自启动应用程序的状态值
        /// </summary>
        /// <returns></returns>
        private bool GetAutoStartAppState()
        {
            try
            {
                // This read also uses CreateSubKey, so a missing Run key gets created rather than
                // causing a failure.
                RegistryKey AutoStartApp = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run\\");
                string AssemblyPath = System.Reflection.Assembly.GetEntryAssembly().Location;
                System.IO.FileInfo n = new System.IO.FileInfo(AssemblyPath);
                var value = AutoStartApp.GetValue(n.Name);
                // Start at boot counts as on only when the stored data equals the current entry
                // assembly path exactly. An entry left by a copy in another folder reads as off.
                if (value != null && value.ToString() == AssemblyPath)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                // Errors are logged and fall through to the final return of false.
                LoggerFactory.GetLogger().ErrorAsync("获取是否开启开机启动失败！", e);
            }

            return false;
        }
    }
}
