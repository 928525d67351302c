/*
 * Changes a network printer's IPv4 address by sending an ESC/POS set-IP byte command over TCP to
 * the printer's current address. ConfigurePrinterIp first tries one direct connection. If that
 * works, ChangePrinterIpDirectly sends the command, and the new address is not tested. Otherwise
 * it walks the adapters from INetworkAdapterService: each gets a host address in the printer's /24
 * with gateway .1, the command is sent and the adapter is reset, stopping at the first adapter
 * that succeeds before polling the new address. Retry counts, delays and timeouts are public
 * properties read on each call, and progress is reported synchronously through StatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.IpConfiguration
{
    public class NetworkPrinterIpConfigurator
    {
        private readonly INetworkAdapterService networkAdapterService;

        /// <summary>
        /// TCP port used for every send and connection test; it starts at DefaultPort.
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Connect wait for each command send only; connection tests use a fixed 3000 ms wait
        /// instead.
        /// </summary>
        public int ConnectTimeoutMs { get; set; }
        /// <summary>
        /// 发送 ESC/POS 设置 IP 命令的最大重试次数（包含第一次）。
        /// </summary>
        public int SendRetries { get; set; }
        /// <summary>
        /// 发送 ESC/POS 设置 IP 命令重试之间的延迟（毫秒）。
        /// </summary>
        public int SendRetryDelayMs { get; set; }

        /// <summary>
        /// 设置新 IP 后，尝试重新连接测试的最大次数。
        /// </summary>
        public int TestRetries { get; set; }
        /// <summary>
        /// 设置新 IP 后，重新连接测试之间的延迟（毫秒）。
        /// </summary>
        public int TestRetryDelayMs { get; set; }

        public NetworkPrinterIpConfigurator(INetworkAdapterService networkAdapterService)
        {
            if (networkAdapterService == null)
                throw new ArgumentNullException("networkAdapterService");

            this.networkAdapterService = networkAdapterService;
            // With these defaults a send can make 10 attempts with 9 pauses of 2000 ms (18 s of
            // sleeping plus up to 5 s per connect). The new-IP test can make 20 attempts with 19
            // pauses of 5000 ms (95 s plus up to 3 s per attempt).
            Port = DefaultPort;
            ConnectTimeoutMs = 5000;
            SendRetries = 10;
            SendRetryDelayMs = 2000;
            TestRetries = 20;
            TestRetryDelayMs = 5000;
        }

        public void ConfigurePrinterIp(string currentIp, string newIp)
        {
            ConfigurePrinterIp(currentIp, newIp, CancellationToken.None);
        }

        /// <summary>
        /// Null or empty addresses throw ArgumentNullException, and non-IPv4 text throws
        /// ArgumentException, before any network activity. Cancellation is checked between
        /// attempts; Thread.Sleep and the connect waits do not observe the token.
        /// </summary>
        public void ConfigurePrinterIp(string currentIp, string newIp, CancellationToken cancellationToken)
        {
            if(string.IsNullOrEmpty(currentIp))
                throw new ArgumentNullException("currentIp");

            if (string.IsNullOrEmpty(newIp))
                throw new ArgumentNullException("newIp");

            IPAddress currentAddress;
            if (!IPAddress.TryParse(currentIp, out currentAddress) || currentAddress.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException("Invalid current IP address.", "currentIp");

            IPAddress newAddress;
            if (!IPAddress.TryParse(newIp, out newAddress) || newAddress.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException("Invalid new IP address.", "newIp");

            // The direct probe makes a single attempt, so an unreachable printer costs one 3000 ms
            // wait with no retry sleep before the adapter fallback.
            Notify(PrinterIpConfigurationStage.TestingConnection, string.Format("Testing connection to current printer IP: {0}...", currentIp));

            // 第一步：尝试直接连接当前IP端口，如果可以连接就直接修改打印机的IP
            if (TestConnection(currentIp, cancellationToken, 1))
            {
                Notify(PrinterIpConfigurationStage.TestingConnection, "Direct connection to printer is possible. Proceeding to change IP...");
                // On this path a send failure is rethrown from ChangePrinterIpDirectly, and no
                // adapter is touched.
                ChangePrinterIpDirectly(currentIp, newAddress, cancellationToken);
            }
            else
            {
                Notify(PrinterIpConfigurationStage.ConfiguringAdapter, "Direct connection failed. Configuring network settings...");
                // get calculated gateway
                string gatewayIp = CalculateGateway(currentAddress);

                // 第二步：遍历所有可用的网络设备，试图找到能够正确连接的IP地址
                IEnumerable<string> adapterNames = this.networkAdapterService.GetAdapterNames();
                bool configuredAdapter = false;
                int index = 0;

                foreach (string adapterName in adapterNames)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // 主机IP采用2开始，3,4,5,6.........依次增加
                    string hostIp = CalculateHostIp(currentAddress, index);
                    // The index advances before the try, so a failed adapter still uses up its
                    // host address and the next adapter gets the following one.
                    index++;

                    // Any exception from configuring, sending or resetting is caught below, and
                    // the loop moves on. An OperationCanceledException from the send is caught
                    // too. It is then raised by the check at the top of the next iteration, or
                    // after the last adapter it ends as the "any adapter" failure.
                    try
                    {
                        Notify(PrinterIpConfigurationStage.ConfiguringAdapter, string.Format("Configuring Adapter: {0}, Host IP: {1}", adapterName, hostIp));

                        // 使用网络适配器配置 IP 地址
                        this.networkAdapterService.ConfigureNetwork(adapterName, hostIp, gatewayIp, "255.255.255.0");

                        // 发送命令改变打印机IP
                        byte[] command = BuildEscPosSetIpCommand(newAddress);

                        Notify(PrinterIpConfigurationStage.SendingCommand, string.Format("Sending ESC/POS command to {0}...", currentIp));
                        SendEscPosCommandWithRetry(currentIp, command, cancellationToken);

                        // 重置适配器
                        this.networkAdapterService.Reset(adapterName);
                        // Set only after configure, send and reset have all returned without
                        // throwing.
                        configuredAdapter = true;
                        break; // 成功则跳出循环
                    }
                    catch (Exception ex)
                    {
                        Notify(PrinterIpConfigurationStage.ConfigurationFailed, string.Format("Error: {0}", ex.Message));
                        try
                        {
                            this.networkAdapterService.Reset(adapterName);  // 尝试重置适配器
                        }
                        catch
                        {
                        }
                    }
                }

                // An empty adapter list also ends here, because the loop never runs.
                if (!configuredAdapter)
                {
                    Notify(PrinterIpConfigurationStage.ConfigurationFailed, "Failed to configure printer IP on any adapter.");
                    throw new InvalidOperationException("Failed to configure printer IP on any adapter.");
                }

                // Polls the new address up to TestRetries times with TestRetryDelayMs between
                // attempts; only a completed TCP connect counts.
                Notify(PrinterIpConfigurationStage.TestingConnection, string.Format("Testing connection to new IP: {0}...", newIp));
                // 测试是否可以连接新IP的端口
                if (!TestConnection(newIp, cancellationToken, this.TestRetries))
                {
                    Notify(PrinterIpConfigurationStage.ConfigurationFailed, "Connection test failed.");
                    throw new InvalidOperationException("Connection test failed.");
                }

                Notify(PrinterIpConfigurationStage.ConfigurationSuccessful, "Configuration successful.");
            }
        }

        // 直接修改打印机的IP地址
        private void ChangePrinterIpDirectly(string currentIp, IPAddress newAddress, CancellationToken cancellationToken)
        {
            // Failures are reported as ConfigurationFailed and rethrown unchanged, so the caller
            // sees the retry loop's InvalidOperationException or an OperationCanceledException.
            byte[] command = BuildEscPosSetIpCommand(newAddress);

            try
            {
                Notify(PrinterIpConfigurationStage.SendingCommand, string.Format("Sending ESC/POS command to {0}...", currentIp));
                SendEscPosCommandWithRetry(currentIp, command, cancellationToken);

                Notify(PrinterIpConfigurationStage.ConfigurationSuccessful, "IP address changed successfully.");
            }
            catch(Exception ex)
            {
                Notify(PrinterIpConfigurationStage.ConfigurationFailed, string.Format("Error while changing IP directly: {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// 计算主机IP，主机IP采用2开始，3,4,5,6.........依次增加
        /// </summary>
        private string CalculateHostIp(IPAddress printerIp, int index)
        {
            byte[] bytes = printerIp.GetAddressBytes();
            // 采用2,3,4,5,6,7...的顺序分配主机IP
            int hostOctet = 2 + index;
            // 确保主机部分有效
            if (hostOctet > 254) hostOctet = 254;
            // Only the last octet changes: index 0 gives .2 and index 5 gives .7. From index 252
            // on, every adapter is clamped to .254.
            bytes[3] = (byte)hostOctet;
            return new IPAddress(bytes).ToString();
        }

        /// <summary>
        /// 计算网关，网段相同，但是网关固定为1
        /// </summary>
        private string CalculateGateway(IPAddress printerIp)
        {
            // Standard logic: Gateway is usually x.x.x.1
            byte[] bytes = printerIp.GetAddressBytes();
            bytes[3] = 1;
            return new IPAddress(bytes).ToString();
        }

        // 构建ESC/POS设置IP的命令
        private byte[] BuildEscPosSetIpCommand(IPAddress newIpAddress)
        {
            // The address was validated as IPv4, so GetAddressBytes yields four bytes in network
            // order, appended after the seven-byte header to make an 11-byte command.
            byte[] ipBytes = newIpAddress.GetAddressBytes();
            return new byte[]
            {
                0x1F, 0x1B, 0x1F, 0x91, 0x00, 0x49, 0x50,  // 协议头7字节固定内容
                ipBytes[0], ipBytes[1], ipBytes[2], ipBytes[3]  // IP地址4字节
            };
        }

        /// <summary>
        /// 发送 ESC/POS 设置 IP 命令（带重试），每次使用新的 TCP 连接。
        /// 实际发送使用 SendEscPosCommandOnce。
        /// </summary>
        private void SendEscPosCommandWithRetry(string ip, byte[] command, CancellationToken cancellationToken)
        {
            // SendRetries of 0 or less still gives one attempt, and a negative delay counts as
            // zero; the first successful send returns immediately.
            int maxAttempts = this.SendRetries <= 0 ? 1 : this.SendRetries;
            int delayMs = this.SendRetryDelayMs < 0 ? 0 : this.SendRetryDelayMs;
            Exception last = null;

            for (int attempt = 1; attempt <= maxAttempts; attempt++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    this.SendEscPosCommandOnce(ip, command, cancellationToken);
                    return; // 成功发送任意一次即可
                }
                catch (Exception ex)
                {
                    last = ex;

                    // 如果不是最后一次，才睡眠延迟
                    if (attempt < maxAttempts && delayMs > 0)
                    {
                        Thread.Sleep(delayMs);
                    }
                }
            }

            // Only the last attempt's exception is kept as InnerException.
            throw new InvalidOperationException(
                string.Format("Failed to send ESC/POS command to {0}:{1} after {2} attempts.", ip, this.Port, maxAttempts),
                last);
        }

        // 实际发送单次 ESC/POS 命令
        private void SendEscPosCommandOnce(string ip, byte[] command, CancellationToken cancellationToken)
        {
            // An empty command is rejected with ArgumentNullException, the same as null.
            if (command == null || command.Length == 0)
                throw new ArgumentNullException("command");

            using (TcpClient client = new TcpClient())
            {
                var ar = client.BeginConnect(ip, this.Port, null, null);
                // A bounded WaitOne on BeginConnect gives the connect timeout. On expiry the
                // client is closed to abandon the pending connect, and a TimeoutException goes to
                // the retry loop.
                if (!ar.AsyncWaitHandle.WaitOne(this.ConnectTimeoutMs))
                {
                    try { client.Close(); } catch { }
                    throw new TimeoutException(
                        string.Format("Failed to connect to {0}:{1} within {2}ms.", ip, Port, ConnectTimeoutMs));
                }

                cancellationToken.ThrowIfCancellationRequested();
                // EndConnect rethrows a failed connect, such as a refused one, as a
                // SocketException, which also counts as a failed attempt.
                client.EndConnect(ar);

                using (NetworkStream stream = client.GetStream())
                {
                    // Success means the bytes were written and flushed; no reply from the printer
                    // is read.
                    stream.Write(command, 0, command.Length);
                    stream.Flush();
                }
            }
        }

        private bool TestConnection(string ip, CancellationToken cancellationToken, int maxRetries)
        {
            // Same clamping as sending: maxRetries of 0 or less gives one attempt.
            int attempts = maxRetries <= 0 ? 1 : maxRetries;
            int delayMs = this.TestRetryDelayMs < 0 ? 0 : this.TestRetryDelayMs;

            for (int i = 1; i <= attempts; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    // An exception from a probe counts as a failed attempt instead of ending the
                    // test.
                    if (TestConnectionOnce(ip))
                        return true;
                }
                catch
                {
                }
                // 除最后一次外才睡眠
                if (i < attempts && delayMs > 0) Thread.Sleep(delayMs);
            }
            return false;
        }

        private bool TestConnectionOnce(string ip)
        {
            using (TcpClient tcpClient = new TcpClient())
            {
                var ar = tcpClient.BeginConnect(ip, this.Port, null, null);
                bool success = ar.AsyncWaitHandle.WaitOne(3000);
                if (!success)
                {
                    try { tcpClient.Close(); } catch { }
                    return false;
                }
                // The handshake completed. The using block then closes the client, so the test
                // leaves no open connection.
                tcpClient.EndConnect(ar);
                return true;
            }
        }

        public event EventHandler<PrinterIpConfigurationStatusEventArgs> StatusChanged;

        private void Notify(PrinterIpConfigurationStage stage, string message)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a NullReferenceException. Handlers run on
            // the configuring thread, and an exception thrown by one propagates into the
            // configuration flow.
            EventHandler<PrinterIpConfigurationStatusEventArgs> statusChanged = this.StatusChanged;
            if (statusChanged != null)
            {
                statusChanged(this, new PrinterIpConfigurationStatusEventArgs(stage, message));
            }
        }

        /// <summary>
        /// The raw TCP printing port; used to initialise Port.
        /// </summary>
        public const int DefaultPort = 9100;
    }

    /// <summary>
    /// Immutable progress report carrying the stage and a readable message.
    /// </summary>
    public sealed class PrinterIpConfigurationStatusEventArgs : EventArgs
    {
        public PrinterIpConfigurationStage Stage { get; private set; }

        public string Message { get; private set; }

        public PrinterIpConfigurationStatusEventArgs(PrinterIpConfigurationStage stage, string message)
        {
            this.Stage = stage;
            this.Message = message;
        }
    }
}
