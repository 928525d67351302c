/*
 * Talks to a USB compute stick. It finds the device by GUID, VID and PID, picks the interface with
 * the expected subclass and protocol, and writes framed commands to its out pipe. Current hands
 * out one shared instance and recreates it once it has been disposed; Close disposes and clears
 * it. DoRequest first runs CheckCTBInterface, which enumerates again and reopens the device after
 * a replug, then sends a text header followed by the payload in chunks. The reply is read
 * separately by CTBResponse.GetBuffer through CTBInterface. FormatParameter builds a
 * length-prefixed payload from string parameters and an image.
 */
using PeltaLin.Domain;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Linq;
using System.Text;
using System.Web.Security;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// CTB命令请求器
    /// </summary>
    public class CTBRequest : IDisposable
    {
        /// <summary>
        /// AI计算棒设备GUID（多个USB计算棒已经被硬件更改，采取按VID、PID、子协议、协议过虑答案）
        /// </summary>
        private const string CTB_SETUP_GUID = "E1131A82-BE73-4A34-B76B-1FB3F001D0E8";

        /// <summary>
        /// Vendor and product IDs compared against each enumerated device in FindUSBDeviceInfo.
        /// </summary>
        private const int CTB_VID = 0x2207;

        private const int CTB_PID = 0x18;

        /// <summary>
        /// Subclass and protocol used by FindUSBInterface to choose among the device's interfaces.
        /// </summary>
        private const byte CTB_SUBCLASS = 0x08;

        private const byte CTB_PROTOCOL = 0x02;

        /// <summary>
        /// Largest slice written per OutPipe.Write call in DoRequest; CTBResponse uses the same
        /// size for reads.
        /// </summary>
        private const int MAX_SEND_SIZE = 16000;

        /// <summary>
        /// Backing field of Current; Close disposes it and sets it to null.
        /// </summary>
        private static CTBRequest current;

        /// <summary>
        /// Set once by Dispose(bool); Current replaces an instance whose flag is set.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// 计算棒连接后是否已经初始化时间
        /// </summary>
        public bool InitCTBDateTime;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CTBRequest()
        {
            // If no matching device is found, the constructor returns normally with CTBDevice and
            // CTBInterface null, and CheckCTBInterface retries the lookup on each request.
            FindUSBInterface(CTB_SETUP_GUID, CTB_VID, CTB_PID, CTB_SUBCLASS, CTB_PROTOCOL);
            ContentEncoding = Encoding.UTF8;
        }

        /// <summary>
        /// 当前计算棒请求器
        /// </summary>
        public static CTBRequest Current
        {
            get
            {
                // A disposed instance has no device, so a fresh one is built, which enumerates USB
                // devices again.
                if (current == null || current.disposed)
                {
                    current = new CTBRequest();
                }
                return current;
            }
        }

        /// <summary>
        /// CTB USB设备
        /// </summary>
        internal USBDevice CTBDevice
        {
            get;
            set;
        }

        /// <summary>
        /// CTB USB设备接口
        /// </summary>
        internal USBInterface CTBInterface
        {
            get;
            set;
        }

        /// <summary>
        /// 当前编码方式
        /// </summary>
        internal Encoding ContentEncoding
        {
            get;
            set;
        }

        /// <summary>
        /// 接口超时
        /// </summary>
        internal int Timeout
        {
            // Starts at 0 unless set. CheckCTBInterface turns -1 into 9999999 before it applies
            // the value as the out pipe transfer timeout.
            get;
            set;
        }

        /// <summary>
        /// 用户监测USB接口是否已被拔出并在重插入后恢复
        /// </summary>
        public bool CheckCTBInterface(out string msg)
        {
            try
            {
                USBDeviceInfo deviceInfo = null;
                try
                {
                    // Enumerating again on each call is what detects an unplugged stick, even
                    // while CTBDevice still holds an old handle.
                    deviceInfo = FindUSBDeviceInfo(CTB_SETUP_GUID, CTB_VID, CTB_PID);
                    if (deviceInfo == null)
                    {
                        // Dropping the stale device here lets the later FindUSBInterface call open
                        // a new handle once the stick is back.
                        if (CTBDevice != null)
                        {
                            CTBDevice.Dispose();
                            CTBDevice = null;
                            CTBInterface = null;
                        }
                        msg = "Key_CTBInterface_Cannot_Init".Localize("Full", "USB计算棒已被拔出，请重新插入!");
                        return false;
                    }
                    if (Timeout == -1) Timeout = 9999999;
                    // The timeout is copied to the pipe policy only when an interface is already
                    // open.
                    if (CTBInterface != null)
                    {
                        CTBInterface.OutPipe.Policy.PipeTransferTimeout = Timeout;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during the check discards the device, so the next step rebuilds
                    // it from scratch.
                    if (CTBDevice != null)
                    {
                        CTBDevice.Dispose();
                        CTBDevice = null;
                        CTBInterface = null;
                    }
                }
                // Reached after a replug or after an earlier failure. If the device is present but
                // no interface matches the subclass and protocol, CTBInterface stays null and the
                // method reports failure below.
                if (CTBInterface == null)
                {
                    FindUSBInterface(CTB_SETUP_GUID, CTB_VID, CTB_PID, CTB_SUBCLASS, CTB_PROTOCOL);
                }
            }
            catch (Exception ex)
            {
                if (CTBDevice != null)
                {
                    CTBDevice.Dispose();
                    CTBDevice = null;
                    CTBInterface = null;
                }
            }

            // Success depends only on having an interface, and true is returned with an empty msg.
            if (CTBInterface == null)
            {
                msg = "Key_CTBInterface_Cannot_Init".Localize("Full", "USB计算棒已被拔出，请重新插入!");
                return false;
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 发送CTB命令
        /// </summary>
        internal bool DoRequest(string command, string account, byte[] data, out CTBResponse response, out string msg, int retryCount = 1)
        {
            // The response starts as a fresh, empty CTBResponse on every path; the reply is read
            // afterwards with response.GetBuffer(this, ...).
            response = new CTBResponse();
            if (!CheckCTBInterface(out msg))
                return false;

            // Held in a local so the retry path can swap it for the reopened interface.
            USBInterface ctbInterface = CTBInterface;
            if (string.IsNullOrEmpty(command))
            {
                msg = "Key_Request_AcceleratorCard_Command".Localize("Full", "请求标识不能为空！");
                return false;
            }
            if (string.IsNullOrEmpty(account))
            {
                msg = "Key_Request_AcceleratorCard_Account".Localize("Full", "账号不能为空！");
                return false;
            }
            // A null payload is sent as zero bytes, so the header length field reads 0.
            if (data == null)
                data = new byte[0];
            // PadRight pads to at least 16 characters; a longer command is kept whole and makes
            // the header longer.
            command = command.PadRight(16, ' ');
            var code = account[0].ToString().ToUpper();
            // Double MD5: the hex digest of the upper-cased first character is lower-cased, the
            // lower-cased account is appended, and that string is hashed again and lower-cased.
            // The resulting 32 hex characters follow the command in the header.
            var b = FormsAuthentication.HashPasswordForStoringInConfigFile(FormsAuthentication.HashPasswordForStoringInConfigFile(code, "MD5").ToLower() + account.ToLower(), "MD5").ToLower();
            // For a 40000-byte payload this field is 40000 followed by 11 spaces.
            var dataLength = data.Length.ToString().PadRight(16, ' ');
            // With ASCII command text the header is 16 + 32 + 16 = 64 bytes.
            byte[] request = ContentEncoding.GetBytes(command + b + dataLength);
            int index = 0;
            // Each attempt resends the header and the whole payload from the start.
            while (true)
            {
                try
                {
                    int restBufferSize = data.Length;
                    int offset = 0;
                    // The in pipe is flushed before the header goes out and again after the
                    // payload has been written.
                    ctbInterface.InPipe.Flush();
                    ctbInterface.OutPipe.Policy.PipeTransferTimeout = Timeout;
                    ctbInterface.OutPipe.Write(request, offset, request.Length);

                    offset = 0;
                    // Example for 40000 bytes: writes of 16000 at offset 0, 16000 at 16000, then
                    // 8000 at 32000. restBufferSize goes 40000, 24000, 8000, -8000, and the loop
                    // ends.
                    while (restBufferSize > 0)
                    {
                        if (restBufferSize > MAX_SEND_SIZE)
                        {
                            ctbInterface.OutPipe.Write(data, offset, MAX_SEND_SIZE);
                            offset += MAX_SEND_SIZE;
                        }
                        else
                        {
                            ctbInterface.OutPipe.Write(data, offset, restBufferSize);
                        }
                        restBufferSize -= MAX_SEND_SIZE;
                    }

                    ctbInterface.InPipe.Flush();
                    msg = string.Empty;
                    break;
                }
                catch (USBException ex)
                {
                    // With the default retryCount of 1 there are at most two attempts: the first
                    // failure reconnects, and the second returns false.
                    if (index >= retryCount)
                    {
                        msg = ex.Message;
                        // A flush failure message is prefixed with a note that the device is still
                        // starting up.
                        if (msg.StartsWith("Failed to flush pipe"))
                        {
                            msg = "设备正在启动中，请稍后。信息：" + msg;
                        }
                        return false;
                    }
                    index++;
                    // The device is disposed and reopened through CheckCTBInterface before the
                    // next attempt. If reopening fails, that method's msg is returned.
                    if (CTBDevice != null)
                    {
                        CTBDevice.Dispose();
                        CTBDevice = null;
                        CTBInterface = null;
                    }
                    if (msg.StartsWith("Failed to flush pipe"))
                        msg = "设备正在启动中，请稍后。信息：" + msg;
                    if (!CheckCTBInterface(out msg))
                        return false;
                    ctbInterface = CTBInterface;
                }
            }
            return true;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void Close()
        {
            // The next access to Current builds a new instance.
            if (current != null)
            {
                current.Dispose();
                current = null;
            }
        }

        /// <summary>
        /// 格式化参数
        /// </summary>
        /// <param name="encoding">请求编码类型</param>
        /// <param name="imageBuffer">请求二进制数据</param>
        /// <param name="parameters">请求参数</param>
        internal static byte[] FormatParameter(Encoding encoding, byte[] imageBuffer, params string[] parameters)
        {
            // Layout: an 8-character parameter count, one 8-character byte length per parameter,
            // all parameter bytes back to back, then the image bytes with no length of their own.
            // Example: parameters ab and xyz with a 100-byte image give 8 + 8 + 8 + 2 + 3 + 100 =
            // 129 bytes.
            var returnBuffer = new System.Collections.Generic.List<byte>();
            var dataBuffer = new System.Collections.Generic.List<byte>();
            // With no parameters the count header is left out, and the result is just the image
            // bytes, or empty if imageBuffer is null.
            if (parameters != null && parameters.Length > 0)
            {
                byte[] headItemBuffer = encoding.GetBytes(parameters.Length.ToString().PadRight(8, ' '));
                returnBuffer.AddRange(headItemBuffer);
                foreach (var parameter in parameters)
                {
                    var parameterBuffer = encoding.GetBytes(parameter);
                    // Lengths are counted in encoded bytes, not characters, so a multi-byte
                    // character adds its encoded size.
                    headItemBuffer = encoding.GetBytes(parameterBuffer.Length.ToString().PadRight(8, ' '));
                    returnBuffer.AddRange(headItemBuffer);
                    dataBuffer.AddRange(parameterBuffer);
                }
            }
            if (imageBuffer != null)
                dataBuffer.AddRange(imageBuffer);

            returnBuffer.AddRange(dataBuffer);

            return returnBuffer.ToArray();
        }

        private USBDeviceInfo FindUSBDeviceInfo(string guidString, int vid, int pid)
        {
            // Returns null when GetDevices gives no list. If several matching devices are
            // attached, the first with matching VID and PID is used.
            var devicesInfoList = USBDevice.GetDevices(guidString);
            if (devicesInfoList == null)
                return null;

            var devicesInfo = devicesInfoList.FirstOrDefault(o => o.VID == vid && o.PID == pid);
            return devicesInfo;
        }

        private void FindUSBInterface(string guidString, int vid, int pid, byte subClass, byte proptocol)
        {
            var devicesInfo = FindUSBDeviceInfo(guidString, vid, pid);
            if (devicesInfo == null)
                return;

            CTBDevice = new USBDevice(devicesInfo);
            // CTBDevice can be set while CTBInterface is null when no interface has the wanted
            // subclass and protocol.
            CTBInterface = CTBDevice.Interfaces.FirstOrDefault(o => o.SubClass == subClass && o.Protocol == proptocol);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Only the explicit Dispose path disposes CTBDevice; the finalizer path just
                // clears the interface reference and marks the instance disposed.
                if (disposing)
                {
                    if (CTBDevice != null)
                        CTBDevice.Dispose();
                    CTBDevice = null;
                }
                CTBInterface = null;
                disposed = true;
            }
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~CTBRequest()
        {
            Dispose(false);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
