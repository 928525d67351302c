using System;
using System.IO.Ports;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.WebOrderModule.MealComplete
{
    /// <summary>
    /// 外卖扫码出餐 shared by the window and the scan device: a scanned web order number is reported to
    /// the delivery platform as ready (IProductOrderServices.PreparationMealComplete). The scan device
    /// is the serial port named by the setting MealCompleteByCodeScanDevice ("COM3" or "COM3,9600");
    /// with no setting no port is opened.
    /// </summary>
    public class MealCompleteByCodeViewModel : Bindable
    {
        private static readonly MealCompleteByCodeViewModel current = new MealCompleteByCodeViewModel();
        private SerialPort serialPort;
        private string lastResult;

        public static MealCompleteByCodeViewModel Current => current;

        /// <summary>
        /// The outcome of the last order sent (shown by the window).
        /// </summary>
        public string LastResult
        {
            get { return lastResult; }
            private set { lastResult = value; RaiseNotifyPropertyChanged(nameof(LastResult)); }
        }

        public void OpenSerialPort()
        {
            var setting = InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.MealCompleteByCodeScanDevice, string.Empty);
            if (string.IsNullOrWhiteSpace(setting) || (serialPort != null && serialPort.IsOpen))
            {
                return;
            }
            var parts = setting.Split(',');
            int baudRate;
            try
            {
                serialPort = new SerialPort(parts[0].Trim(), parts.Length > 1 && int.TryParse(parts[1], out baudRate) ? baudRate : 9600);
                serialPort.NewLine = "\r";
                serialPort.DataReceived += (s, e) =>
                {
                    try
                    {
                        Complete(serialPort.ReadLine());
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("扫码出餐读取失败：" + ex.Message);
                    }
                };
                serialPort.Open();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("扫码出餐设备打开失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Reports the order as ready; false (with the reason in LastResult) when the platform refuses.
        /// </summary>
        public bool Complete(string orderNo)
        {
            orderNo = (orderNo ?? string.Empty).Trim();
            if (orderNo.Length == 0)
            {
                return false;
            }
            string msg;
            var services = ObjectsContainer.GetObject<IProductOrderServices>();
            var success = services.PreparationMealComplete(new ProductOrderStateChangeRequestModel(orderNo), out msg);
            LastResult = orderNo + " " + (success ? "出餐成功！".Localize() : (string.IsNullOrEmpty(msg) ? "出餐失败".Localize() : msg));
            return success;
        }
    }
}
