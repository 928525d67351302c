/*
 * Drives a serial payment terminal through a sale or a cancel. A sale opens the configured port
 * and sends a pay frame built by DataProtocol with the shared request index. It then blocks while
 * a background task polls reply frames until one reports a final status or a cancel is flagged,
 * and the result code is "00" only when the status is Paid. The port and the request index are
 * static, so all instances share them, and opening and closing the port go through one lock. A
 * cancel closes the shared port, reopens it and sends a cancel frame with the same index, because
 * the index only advances when DoPay ends.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 贝壳支付终端（又叫银商 IOOPOS）。
    /// </summary>
    public class IOOPOSDevice : IPayDevice
    {
        /// <summary>
        /// 一个端口只能打开一次。
        /// </summary>
        private static SerialPort serialPort;
        /// <summary>
        /// Lock object that guards every open and close of the shared port.
        /// </summary>
        private static object asyncState = new object();

        public IOOPOSDevice()
        {
            
        }

        public bool Enable
        {
            get
            {
                var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                var t = systemSettingRepository.GetValue(SystemSettingKey.PayDeviceType, "");

                // True only when the stored device type setting equals this enum member's name; a
                // missing setting is read as an empty string and gives false.
                return t== PayDeviceType.IOOPOSDevice.ToString();
            }
        }

        /// <summary>
        /// A sale succeeds only when the terminal reports Paid. A cancel always returns true with a
        /// null result, and any other transaction type returns false with a null result.
        /// </summary>
        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            bool retVal;

            if (request.TransactionType == TransactionType.Consumption)
            {
                // Cleared so that a cancel flag left over from an earlier call does not end this
                // payment's polling at once.
                IsCancelState = false;
                result = DoPay(request.Amount);
                retVal= result.RetCode == "00";
            }
            else if (request.TransactionType == TransactionType.Cancel)
            {
                // Set before DoCancel so that a payment being polled on this same instance stops
                // at its next loop check.
                IsCancelState = true;
                DoCancel();
                result = null;
                retVal=true;
            }
            else
            {
                result = null;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Shared by all instances and used by pay, polling and cancel; only DoPay's finally block
        /// advances it.
        /// </summary>
        public static ushort DataProtocolIndex { get; set; }

        /// <summary>
        /// 是否取消支付状态。
        /// </summary>
        public bool IsCancelState { get; private set; }

        /// <summary>
        /// 请求的支付交易。
        /// </summary>
        public PayDeviceResult DoPay(decimal payAmount)
        {
            try
            {
                // GetSerialPort returns the shared static port, so disposing it at the end of this
                // using closes it for every user.
                using (SerialPort serialPort = GetSerialPort())
                {
                    try
                    {
                        var stream = serialPort.BaseStream;
                        DataProtocol protocol = new DataProtocol();
                        // The same index is used later by GetPayStatus to accept only replies to
                        // this request.
                        var requestBuffer = protocol.BuildPayAmountPackage(DataProtocolIndex, payAmount);
                        protocol.WriteToStream(stream, requestBuffer);

                        //循环判断是否完成了交易。
                        var task = WaitForPayStatus();
                        // Blocks until polling ends, so DoPay is synchronous even though polling
                        // runs on the thread pool. Polling calls GetSerialPort, which hands back
                        // this same open port.
                        task.Wait();

                        //返回支付请求。
                        var result = new PayDeviceResult
                        {
                            Amount = payAmount.ToString(),
                            RetCode = task.Result == DevicePayStatus.Paid ? "00" : "11",
                            Message = GetMessage(task.Result)
                        };

                        // Every status other than Paid, including None from a cancel or a polling
                        // error, gives code "11".
                        return result;
                    }
                    finally
                    {
                        // If the polling task has already disposed the port, this call only waits
                        // out the 250 ms pause.
                        CloseSerialPort(serialPort);
                    }
                }
            }
            finally
            {
                // Runs even when sending or polling throws, so the next request always gets a new
                // index.
                DataProtocolIndex++;

                // 重设支付协议号，避免无限往上增加。 
                if (DataProtocolIndex ==( ushort.MaxValue))
                {
                    // For example, 65534 is incremented to 65535, which equals MaxValue and is
                    // reset here to 0, so 65535 is never sent.
                    DataProtocolIndex = ushort.MinValue;
                }
            }
        }
      
        /// <summary>
        /// 根据支付状态获取提示消息。
        /// </summary>
        /// <param name="payStatus">支付状态。</param>
        /// <returns>提示消息。</returns>
        private string GetMessage(DevicePayStatus payStatus)
        {
            // None, Waiting and any status not listed below fall through to the default
            // unknown-error text.
            switch (payStatus)
            {
                case DevicePayStatus.PAY_CANCEL:
                    return "支付取消";
                case DevicePayStatus.NFC_CHECK_STATUS_ERROR:
                    return "NFC 检查状态错误";
                case DevicePayStatus.SYS_TIME_ERROR:
                    return "系统时间错误";
                case DevicePayStatus.ERROR_QR_CODE:
                    return "二维码错误";
                case DevicePayStatus.PAY_NFC_NOT_SUPPORT:
                    return "不支持 NFC 支付";
                case DevicePayStatus.PAY_SCAN_CODE_NOT_SUPPORT:
                    return "不支持扫码支付";
                case DevicePayStatus.PAY_NFC_CARD_UNKNOWN:
                    return "本地无物理卡号";
                case DevicePayStatus.PAY_FUNCTION_OFF:
                    return "支付功能关闭";
                case DevicePayStatus.NOT_SUPPORT_OFFLINE_PAY:
                    return "不支持离线支付";
                case DevicePayStatus.DECODE_ERROR:
                    return "解码失败";
                case DevicePayStatus.NOT_SIGNED:
                    return "没有签名";
                case DevicePayStatus.NOT_SUPPORT_NFC_CARD:
                    return "不支持的 NFC 卡";
                case DevicePayStatus.ARREARS:
                    return "存在欠费";
                case DevicePayStatus.NOT_IN_PAY_TIME:
                    return "不在支付时间";
                case DevicePayStatus.NOT_PASS_RISK_CHECK:
                    return "风控检查不通过";
                case DevicePayStatus.OVER_MAX_OFFLINE_AMOUNT:
                    return "超过最大离线总额";
                case DevicePayStatus.OFFLINE_PAY_ERROR:
                    return "离线支付错误";
                case DevicePayStatus.PAY_TIMEOUT:
                    return "支付超时";
                case DevicePayStatus.NOT_SUPPORT_ALI_PAY:
                    return "不支持支付宝支付";
                case DevicePayStatus.NOT_SUPPORT_WECHAT_PAY:
                    return "不支持微信支付";
                case DevicePayStatus.OVER_ORDER_MAX_AMOUNT:
                    return "超过订单最大金额";
                case DevicePayStatus.ONLINE_PAY_ERROR:
                    return "在线支付失败";
                case DevicePayStatus.OFF_ONLINE_PAY_NO_ENTRUSTS_ERROR:
                    return "未签约代扣用于离线支付提示";
                case DevicePayStatus.NFC_PAY_OVER_MAX_DAILY_AMOUNT:
                    return "消费金额超限";
                case DevicePayStatus.NFC_PAY_OVER_PERSONAL_MAX_AMOUNT:
                    return "超过个人当日总限额";
                case DevicePayStatus.NFC_PAY_OVER_PERSONAL_MAX_NUM:
                    return "超过个人当日总消费次数";
                case DevicePayStatus.NFC_PAY_CARD_ERROR:
                    return "实体卡校验失败";
                case DevicePayStatus.SCAN_TIMEOUT:
                    return "扫码超时";
                case DevicePayStatus.SCAN_ERROR:
                    return "扫码模块出错";
                case DevicePayStatus.FACE_PAY_AUTH_INFO_ERROR:
                    return "人脸授权凭证错误";
                case DevicePayStatus.PAY_FACE_NOT_SUPPORT:
                    return "不支持人脸支付";
                case DevicePayStatus.PAY_FACE_NOT_OPEN:
                    return "未开启人脸服务";
                case DevicePayStatus.CARD_VALID_FAIL:
                    return "早午餐，实体卡校验失败";
                case DevicePayStatus.CARD_NO_SUPPORT_BREAKFAST:
                    return "早午餐，不支持早餐的卡片";
                case DevicePayStatus.PAYING:
                    return "有交易正在进行";
                //成功。
                case DevicePayStatus.Paid:
                    return "支付成功";
                default:
                    return "未知错误";
            }
        }

        /// <summary>
        /// 取得设备的串口。
        /// 如果不存在，则创建。
        /// </summary>
        /// <returns>
        /// 串口。
        /// </returns>
        public SerialPort GetSerialPort()
        {
            lock (asyncState)
            {
                // Reopens the port when it was never created or is closed, for example after
                // CloseSerialPort or a dispose. An open port is reused, which is how the polling
                // task gets the port DoPay opened.
                if (serialPort == null || !serialPort.IsOpen)
                {
                    var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                    // The port name is read from settings on each reopen, so a changed setting
                    // applies the next time the port is opened.
                    var portName = systemSettingRepository.GetValue(SystemSettingKey.IOOPOSPortName, "");

                    serialPort = new SerialPort(portName);
                    // Writes give up after one second.
                    serialPort.WriteTimeout = 1000;
                    serialPort.Open();
                }

                return serialPort;
            }
        }

        private void CloseSerialPort(SerialPort serialPort)
        {
            // Closing under the same lock stops a close from interleaving with a reopen. Because
            // the sleep is inside the lock, a GetSerialPort call waiting on it is held for at
            // least 250 ms.
            lock (asyncState)
            {
                // A null or already-closed port is not touched; only the pause runs.
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Close();
                }

                //休息 250 毫秒。
                System.Threading.Thread.Sleep(250);
            }
        }

        /// <summary>
        /// 轮询获取设备支付状态。
        /// </summary>
        /// <returns>支付状态。</returns>
        public Task<DevicePayStatus> WaitForPayStatus()
        {
            // Any exception, such as a failure to open the port, is logged and returns None
            // instead of faulting the task, so task.Wait in DoPay does not throw for it.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    using (SerialPort serialPort = GetSerialPort())
                    {
                        try
                        {
                            DevicePayStatus payStatus;

                            // Polling only stops on a final status, on the cancel flag, or on an
                            // exception; there is no delay between reads.
                            while (!GetPayStatus(serialPort, out payStatus))
                            {
                                if (IsCancelState == true)
                                {
                                    // A cancelled poll returns None, which DoPay reports as code
                                    // "11".
                                    return DevicePayStatus.None;
                                }
                            }

                            return payStatus;
                        }
                        finally
                        {
                            CloseSerialPort(serialPort);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("IOOPOS 设备获取支付状态失败！", ex);
                    return DevicePayStatus.None;
                }
            });
        }

        /// <summary>
        /// 获取支付状态。
        /// </summary>
        /// <param name="sp">端口。</param>
        /// <param name="status">支付状态。</param>
        /// <returns>是否结束了交易。</returns>
        public bool GetPayStatus(SerialPort sp, out DevicePayStatus status)
        {
            // Returns false to keep polling and true once the terminal has given a final status.
            DataProtocol protocol = new DataProtocol();

            //先读包。
            var stream = sp.BaseStream;
            // Replies are matched against the current static index. Null covers a missing stream,
            // a rejected frame and a read failure that GetBuffer caught.
            var payResponseBuffer = protocol.GetBuffer(stream, DataProtocolIndex);

            if (payResponseBuffer == null || payResponseBuffer.Length == 0)
            {
                status = DevicePayStatus.None;
                return false;
            }

            //读支付状态。
            status = protocol.GetPayStatus(payResponseBuffer);

            //等待中。
            if (status == DevicePayStatus.Waiting)
            {
                status = DevicePayStatus.Waiting;
                // A one-byte Waiting payload keeps the loop going.
                return false;
            }

            //交易完成。
            if (status == DevicePayStatus.None)
            {
                //获取交易信息。
                string msg = protocol.GetString(payResponseBuffer, System.Text.Encoding.UTF8,
                    0, payResponseBuffer.Length);

                // A payload of any length other than one byte reads as None and is taken here as
                // paid, so a five-byte payload gives Paid; a one-byte payload holding the None
                // value is treated the same way.
                status = DevicePayStatus.Paid;
            }

            // Any other one-byte status, including the error codes, ends polling and is returned
            // as it is.
            return true;
        }

        /// <summary>
        /// 发送取消支付包。
        /// </summary>
        public void DoCancel()
        {
            //尝试关闭预先打开的串口。
            CloseSerialPort(serialPort);

            // After the shared port is closed above, this opens it again. A payment still polling
            // then gets null from GetBuffer, which catches read failures, and stops at its
            // IsCancelState check.
            using (SerialPort serialPort = GetSerialPort())
            {
                try
                {
                    var stream = serialPort.BaseStream;
                    DataProtocol protocol = new DataProtocol();
                    // The cancel frame carries the current index, which is still the index of the
                    // payment in progress because DoPay advances it only when it ends.
                    var requestBuffer = protocol.BuildPayCancelPackage(DataProtocolIndex);
                    protocol.WriteToStream(stream, requestBuffer);
                }
                finally
                {
                    // The port is closed straight after sending; no reply to the cancel is read.
                    CloseSerialPort(serialPort);
                }
            }
        }
    }
}
