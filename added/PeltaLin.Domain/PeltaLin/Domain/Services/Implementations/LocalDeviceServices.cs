using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PeltaLin.Core.Hosting;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The till's local devices (ILocalDeviceServices), held in no part and written from its
    /// callers: the store's host/branch pairing of the system settings (local IP, the host's
    /// safe code, the host's broadcast and the branch's search for it, the host's check of a
    /// branch's code) and the member card reader (the reader setting of the system settings, a
    /// card number read through the card host like the write card window's write, and the
    /// repeated read of a card reader box). The card reader itself runs in the card host
    /// (ReadNumberCommand, tag "ReadCardNumber", platform OnlyPOS).
    /// </summary>
    public class LocalDeviceServices : ILocalDeviceServices
    {
        /// <summary>
        /// The UDP port the host broadcasts its address on, and the TCP port its check of the
        /// safe code listens on.
        /// </summary>
        public const int BroadcastPort = 19876;
        public const int AuthenticationPort = 19877;

        private const string CardHostTag = "ReadCardNumber";
        private const string ResultSeparator = "&%";

        private static readonly object syncRoot = new object();
        private static string safeCode;
        private static TcpListener authenticationListener;
        private static volatile bool autoReading;

        #region 门店服务发现

        public bool GetLocalIP(out string ipAddress)
        {
            ipAddress = null;
            try
            {
                var address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(o => o.OperationalStatus == OperationalStatus.Up && o.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(o => o.GetIPProperties().UnicastAddresses)
                    .Select(o => o.Address)
                    .FirstOrDefault(o => o.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(o));
                if (address == null)
                {
                    address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(o => o.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(o));
                }
                ipAddress = address?.ToString();
                return ipAddress != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The six-digit code the host shows while it is matched; the same for the whole run.
        /// </summary>
        public string GetSafeCode()
        {
            lock (syncRoot)
            {
                if (safeCode == null)
                {
                    safeCode = new Random().Next(0, 1000000).ToString("D6");
                }
                return safeCode;
            }
        }

        /// <summary>
        /// Waits up to ten seconds for a host's broadcast; null when none is heard.
        /// </summary>
        public HostBroadcastContent FindHost()
        {
            try
            {
                using (var client = new UdpClient(new IPEndPoint(IPAddress.Any, BroadcastPort)))
                {
                    client.Client.ReceiveTimeout = 10000;
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    var data = client.Receive(ref remote);
                    var content = JsonHelper.ToObject<HostBroadcastContent>(Encoding.UTF8.GetString(data));
                    if (content != null && string.IsNullOrEmpty(content.Ip))
                    {
                        content.Ip = remote.Address.ToString();
                    }
                    return content;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Broadcasts the host's address every second until the caller sets close.
        /// </summary>
        public void SendMasterHostBroadcast(HostBroadcastContent content, ref bool close)
        {
            try
            {
                using (var client = new UdpClient())
                {
                    client.EnableBroadcast = true;
                    var data = Encoding.UTF8.GetBytes(JsonHelper.ToJson(content));
                    var target = new IPEndPoint(IPAddress.Broadcast, BroadcastPort);
                    while (!close)
                    {
                        client.Send(data, data.Length, target);
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the host's check of branch safe codes: a branch sends "deviceType|code" and is
        /// answered "1|host ip" when the code is this host's, else "0|reason".
        /// </summary>
        public void StartAuthenticationService()
        {
            TcpListener listener;
            lock (syncRoot)
            {
                if (authenticationListener != null)
                {
                    return;
                }
                authenticationListener = listener = new TcpListener(IPAddress.Any, AuthenticationPort);
            }
            try
            {
                listener.Start();
                while (true)
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var buffer = new byte[256];
                        var read = stream.Read(buffer, 0, buffer.Length);
                        var request = Encoding.UTF8.GetString(buffer, 0, read).Split('|');
                        string ip;
                        GetLocalIP(out ip);
                        var answer = request.Length == 2 && request[1].Trim() == GetSafeCode()
                            ? "1|" + ip
                            : "0|" + "安全码错误！".Localize();
                        var data = Encoding.UTF8.GetBytes(answer);
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
            catch (Exception)
            {
                // Stopped by CloseAuthenticationService (or the port is taken).
            }
            finally
            {
                lock (syncRoot)
                {
                    if (authenticationListener == listener)
                    {
                        authenticationListener = null;
                    }
                }
            }
        }

        public void CloseAuthenticationService()
        {
            TcpListener listener;
            lock (syncRoot)
            {
                listener = authenticationListener;
                authenticationListener = null;
            }
            try
            {
                listener?.Stop();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A branch's match with its host: the host is found by its broadcast and asked to check
        /// the safe code; ip is the host's address.
        /// </summary>
        public bool VerfyClient(int deviceType, string safeCode, out string ip, out string message)
        {
            ip = null;
            var host = FindHost();
            if (host == null || string.IsNullOrEmpty(host.Ip))
            {
                message = "未找到主机，请确认主机已开启匹配！".Localize();
                return false;
            }
            try
            {
                using (var client = new TcpClient())
                {
                    client.SendTimeout = client.ReceiveTimeout = 10000;
                    client.Connect(host.Ip, AuthenticationPort);
                    using (var stream = client.GetStream())
                    {
                        var data = Encoding.UTF8.GetBytes(deviceType + "|" + safeCode);
                        stream.Write(data, 0, data.Length);
                        var buffer = new byte[256];
                        var read = stream.Read(buffer, 0, buffer.Length);
                        var answer = Encoding.UTF8.GetString(buffer, 0, read).Split(new[] { '|' }, 2);
                        if (answer.Length == 2 && answer[0] == "1")
                        {
                            ip = string.IsNullOrEmpty(answer[1]) ? host.Ip : answer[1];
                            message = "主分机匹配成功！".Localize();
                            return true;
                        }
                        message = answer.Length == 2 ? answer[1] : "主分机匹配失败！".Localize();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                message = "主分机匹配失败！".Localize() + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The member card reader of the system settings (keys 260-270, 344); null when no
        /// reader model is set.
        /// </summary>
        public CardDeviceSetting InitCardDeviceSetting()
        {
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (settings == null)
            {
                return null;
            }
            var deviceType = settings.GetValue(SystemSettingKey.CardDeviceType, "");
            if (string.IsNullOrWhiteSpace(deviceType))
            {
                return null;
            }
            CardDeviceType type;
            if (Enum.TryParse(deviceType, true, out type) && Enum.IsDefined(typeof(CardDeviceType), type))
            {
                deviceType = type.ToString();
            }
            return new CardDeviceSetting
            {
                DeviceType = deviceType,
                Port = settings.GetValue(SystemSettingKey.CardDevicePort, ""),
                BaudRate = ToInt(settings.GetValue(SystemSettingKey.CardDeviceBaudRate, "")),
                CardReadMode = ToEnum<CardReadMode>(settings.GetValue(SystemSettingKey.CardReadMode, "")),
                RFCardKey = settings.GetValue(SystemSettingKey.RFCardKey, ""),
                RFCardKeyMode = ToEnum<RFCardKeyMode>(settings.GetValue(SystemSettingKey.RFCardKeyMode, "")),
                DataType = ToEnum<SectorBlockDataType>(settings.GetValue(SystemSettingKey.CardSectorBlockDataType, "")),
                CardNumberSector = ToInt(settings.GetValue(SystemSettingKey.CardNumberSector, "")),
                CardNumberBlock = ToInt(settings.GetValue(SystemSettingKey.CardNumberBlock, "")),
                SLE4442Start = ToInt(settings.GetValue(SystemSettingKey.CardSLE4442DataStartPoint, "")),
                SLE4442End = ToInt(settings.GetValue(SystemSettingKey.CardSLE4442DataEndPoint, "")),
            };
        }

        /// <summary>
        /// Reads a member card's number through the card host; empty with msg when no reader is
        /// set or the read fails.
        /// </summary>
        public string ReadCardNumber(out string msg)
        {
            var setting = InitCardDeviceSetting();
            if (setting == null)
            {
                msg = "未设置读卡器！".Localize();
                return string.Empty;
            }
            try
            {
                string result;
                lock (CardDeviceFactory.CardDeviceAsyncState)
                {
                    result = HostManager.RemoteInvoke(CardHostTag, true, typeof(ReadNumberCommand), "ReadNumber", JsonHelper.ToJson(setting), HostPlatform.OnlyPOS);
                }
                var parts = (result ?? string.Empty).Split(new[] { ResultSeparator }, StringSplitOptions.None);
                msg = parts.Length == 2 ? parts[1] : string.Empty;
                return parts[0];
            }
            catch (Exception ex)
            {
                msg = "读卡失败：".Localize() + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads cards over and over on a worker until StopAutoReadCardNumber, handing each read to
        /// the callback.
        /// </summary>
        public void AutoReadCardNumber(Action<ReadCardResponseModel> callback)
        {
            lock (syncRoot)
            {
                if (autoReading)
                {
                    return;
                }
                autoReading = true;
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                while (autoReading)
                {
                    string msg;
                    var number = ReadCardNumber(out msg);
                    if (!autoReading)
                    {
                        break;
                    }
                    callback?.Invoke(new ReadCardResponseModel { State = !string.IsNullOrEmpty(number), CardNo = number, Message = msg });
                    Thread.Sleep(500);
                }
            });
        }

        public void StopAutoReadCardNumber()
        {
            autoReading = false;
        }

        #endregion

        private static int ToInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        private static T ToEnum<T>(string value) where T : struct
        {
            T result;
            return Enum.TryParse(value, true, out result) ? result : default(T);
        }
    }
}
