/*
 * Decides whether the application can reach its cloud service and turns that into a network status
 * for display. It also holds small helpers for a soft keyboard window, a serial-port reader and a
 * socket connect timeout. The reachability path starts from adapter snapshots, filtered to active
 * Ethernet and Wi‑Fi IPv4 addresses, and from cloud hosts resolved to IPv4 endpoints on port 443.
 * A detector then tries a TCP connect from each local address to each endpoint and stops at the
 * first success, and NetworkStatusResolver merges that result with device error lines.
 * SerialPortReader keeps all its state in static fields, so Write has no effect until Exec has
 * run, and Close resets that state.
 */
namespace PosTouch
{
	internal sealed class LocalNetworkAddress
	{
		internal LocalNetworkAddress(string adapterId, string adapterName, System.Net.IPAddress address)
		{
			AdapterId = adapterId;
			AdapterName = adapterName;
			Address = address;
		}
		
		internal string AdapterId { get; private set; }
		
		internal string AdapterName { get; private set; }
		
		internal System.Net.IPAddress Address { get; private set; }
	}
	
	internal sealed class NetworkAdapterSnapshot
	{
		internal NetworkAdapterSnapshot(string id, string name, System.Net.NetworkInformation.NetworkInterfaceType interfaceType, System.Net.NetworkInformation.OperationalStatus status, System.Collections.Generic.IEnumerable<System.Net.IPAddress> addresses)
		{
			Id = id;
			Name = name;
			InterfaceType = interfaceType;
			Status = status;
			Addresses = addresses;
		}
		
		internal string Id { get; private set; }
		
		internal string Name { get; private set; }
		
		internal System.Net.NetworkInformation.NetworkInterfaceType InterfaceType { get; private set; }
		
		internal System.Net.NetworkInformation.OperationalStatus Status { get; private set; }
		
		internal System.Collections.Generic.IEnumerable<System.Net.IPAddress> Addresses { get; private set; }
	}

	internal sealed class WindowsNetworkAdapterSnapshotProvider : INetworkAdapterSnapshotProvider
	{
		/// <summary>
		/// Takes one snapshot per adapter and copies its unicast addresses into a fresh list; an
		/// adapter whose properties throw is logged and left out, so the other adapters are still
		/// returned.
		/// </summary>
		public System.Collections.Generic.IEnumerable<NetworkAdapterSnapshot> GetAdapters()
		{
			var result = new System.Collections.Generic.List<NetworkAdapterSnapshot>();
			foreach (System.Net.NetworkInformation.NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
			{
				try
				{
					var addresses = new System.Collections.Generic.List<System.Net.IPAddress>();
					foreach (System.Net.NetworkInformation.UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
					{
						addresses.Add(address.Address);
					}
					result.Add(new NetworkAdapterSnapshot(adapter.Id, adapter.Name, adapter.NetworkInterfaceType, adapter.OperationalStatus, addresses));
				}
				catch (System.Exception ex)
				{
					PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync("读取网卡信息失败：" + adapter.Name + "，" + ex.Message);
				}
			}
			return result;
		}
	}
	
	internal sealed class WindowsLocalNetworkAddressProvider : ILocalNetworkAddressProvider
	{
		private readonly INetworkAdapterSnapshotProvider snapshotProvider;
		
		/// <summary>
		/// With no argument the live system adapters are used; the other constructor accepts any
		/// snapshot source.
		/// </summary>
		internal WindowsLocalNetworkAddressProvider() : this(new WindowsNetworkAdapterSnapshotProvider())
		{
		}
		
		internal WindowsLocalNetworkAddressProvider(INetworkAdapterSnapshotProvider snapshotProvider)
		{
			this.snapshotProvider = snapshotProvider;
		}
		
		/// <summary>
		/// Returns IPv4 addresses from adapters that are Up and of a supported type, one entry per
		/// distinct address; if two adapters report the same address, only the first adapter seen
		/// keeps it. If enumerating adapters throws, the error is logged and an empty list is
		/// returned.
		/// </summary>
		public System.Collections.Generic.IEnumerable<LocalNetworkAddress> GetAvailableAddresses()
		{
			var result = new System.Collections.Generic.List<LocalNetworkAddress>();
			var addressSet = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
			System.Collections.Generic.IEnumerable<NetworkAdapterSnapshot> adapters;
			try
			{
				adapters = snapshotProvider.GetAdapters();
			}
			catch (System.Exception ex)
			{
				PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync("枚举网卡失败：" + ex.Message);
				return result;
			}
			foreach (NetworkAdapterSnapshot adapter in adapters)
			{
				if (adapter.Status != System.Net.NetworkInformation.OperationalStatus.Up || !IsSupportedInterfaceType(adapter.InterfaceType))
				{
					continue;
				}
				foreach (System.Net.IPAddress address in adapter.Addresses)
				{
					if (IsValidAddress(address) && addressSet.Add(address.ToString()))
					{
						result.Add(new LocalNetworkAddress(adapter.Id, adapter.Name, address));
					}
				}
			}
			return result;
		}
		
		private static bool IsValidAddress(System.Net.IPAddress address)
		{
			if (address == null || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork || System.Net.IPAddress.IsLoopback(address))
			{
				return false;
			}
			byte[] addressBytes = address.GetAddressBytes();
			return addressBytes[0] != 169 || addressBytes[1] != 254;
		}
		
		/// <summary>
		/// Only the wired Ethernet variants and 802.11 wireless count; loopback, tunnel, PPP and
		/// every other type are skipped.
		/// </summary>
		private static bool IsSupportedInterfaceType(System.Net.NetworkInformation.NetworkInterfaceType interfaceType)
		{
			switch (interfaceType)
			{
				case System.Net.NetworkInformation.NetworkInterfaceType.Ethernet:
				case System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT:
				case System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx:
				case System.Net.NetworkInformation.NetworkInterfaceType.GigabitEthernet:
				case System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211:
					return true;
				default:
					return false;
			}
		}
	}
	
	internal sealed class PeltaLinCloudEndpointProvider : ICloudEndpointProvider
	{
		/// <summary>
		/// Asks the area domain service for the domains of a fixed API path and turns each host
		/// into IPv4 endpoints on port 443, deduplicated across all domains. A null list yields no
		/// endpoints and null entries are skipped. Any exception stops the loop and is logged,
		/// leaving whatever endpoints were already collected.
		/// </summary>
		public System.Collections.Generic.IEnumerable<System.Net.IPEndPoint> GetEndpoints()
		{
			var result = new System.Collections.Generic.List<System.Net.IPEndPoint>();
			var addressSet = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
			try
			{
				System.Collections.Generic.IList<System.Uri> domains = PeltaLin.Core.InstanceFactory.Current.GetInstance<PeltaLin.Domain.Services.IAreaDomainServices>(null, false, null).DispatchAreaDomains("/peltalin-api2/pos");
				if (domains == null)
				{
					return result;
				}
				foreach (System.Uri domain in domains)
				{
					if (domain == null)
					{
						continue;
					}
					AddHostAddresses(domain.Host, result, addressSet);
				}
			}
			catch (System.Exception ex)
			{
				PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync("获取云端检测地址失败：" + ex.Message);
			}
			return result;
		}
		
		/// <summary>
		/// An IP literal host is used as is, without lookups. Otherwise a cached DNS answer is
		/// tried first, and the system resolver is asked only when the cache gave no parseable
		/// address. Each lookup failure is logged and treated as no address.
		/// </summary>
		private static void AddHostAddresses(string host, System.Collections.Generic.IList<System.Net.IPEndPoint> endpoints, System.Collections.Generic.ISet<string> addressSet)
		{
			var addresses = new System.Collections.Generic.List<System.Net.IPAddress>();
			System.Net.IPAddress address;
			if (System.Net.IPAddress.TryParse(host, out address))
			{
				addresses.Add(address);
			}
			else
			{
				try
				{
					string cachedAddress = PeltaLin.Infrastructure.Helpers.DnsHelper.Instance().GetDnsCacheIp(host);
					System.Net.IPAddress cachedIPAddress;
					if (!string.IsNullOrEmpty(cachedAddress) && System.Net.IPAddress.TryParse(cachedAddress, out cachedIPAddress))
					{
						addresses.Add(cachedIPAddress);
					}
				}
				catch (System.Exception ex)
				{
					PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync("读取云端检测域名缓存失败：" + host + "，" + ex.Message);
				}
				if (addresses.Count == 0)
				{
					try
					{
						addresses.AddRange(System.Net.Dns.GetHostAddresses(host));
					}
					catch (System.Exception ex)
					{
						PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync("解析云端检测域名失败：" + host + "，" + ex.Message);
					}
				}
			}

			foreach (System.Net.IPAddress item in addresses)
			{
				// IPv6 results are dropped, and the shared set stops an address already seen under
				// an earlier domain from being added again.
				if (item.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && addressSet.Add(item.ToString()))
				{
					endpoints.Add(new System.Net.IPEndPoint(item, 443));
				}
			}
		}
	}
	
	internal sealed class BoundTcpConnector : IBoundTcpConnector
	{
		/// <summary>
		/// Binding the client to the local address with port 0 lets the system pick a free port
		/// while forcing the connection out through that address's adapter. The result is false on
		/// timeout, when the socket is not connected after the wait, or on any exception; disposing
		/// the client closes the socket in every case.
		/// </summary>
		public bool TryConnect(System.Net.IPAddress localAddress, System.Net.IPEndPoint remoteEndpoint, int timeoutMilliseconds)
		{
			using (var client = new System.Net.Sockets.TcpClient(new System.Net.IPEndPoint(localAddress, 0)))
			{
				System.IAsyncResult result = null;
				try
				{
					result = client.BeginConnect(remoteEndpoint.Address, remoteEndpoint.Port, null, null);
					// The wait returning before the timeout only means the attempt finished, so
					// Connected is checked to tell success from refusal.
					if (!result.AsyncWaitHandle.WaitOne(timeoutMilliseconds) || !client.Connected)
					{
						return false;
					}
					// EndConnect completes the asynchronous operation and rethrows any connect
					// error, which the catch turns into false.
					client.EndConnect(result);
					return true;
				}
				catch (System.Exception)
				{
					return false;
				}
				finally
				{
					// Closed in finally so the wait handle is released even after a timeout or an
					// exception.
					if (result != null)
					{
						result.AsyncWaitHandle.Close();
					}
				}
			}
		}
	}
	
	internal sealed class NetworkAdapterConnectivityDetector
	{
		private readonly ILocalNetworkAddressProvider localAddressProvider;
		private readonly ICloudEndpointProvider endpointProvider;
		private readonly IBoundTcpConnector connector;
		private readonly int timeoutMilliseconds;
		
		internal NetworkAdapterConnectivityDetector(ILocalNetworkAddressProvider localAddressProvider,ICloudEndpointProvider endpointProvider,IBoundTcpConnector connector,int timeoutMilliseconds)
		{
			this.localAddressProvider = localAddressProvider;
			this.endpointProvider = endpointProvider;
			this.connector = connector;
			this.timeoutMilliseconds = timeoutMilliseconds;
		}
		
		/// <summary>
		/// Local addresses are fetched once; then, for each endpoint, every local address is tried
		/// in turn, so all adapters are tested against the first endpoint before the next. Returns
		/// true on the first successful connect, and false if either list is empty or nothing
		/// connects. Worst case is endpoints × addresses × timeout: 2 endpoints, 3 addresses and
		/// 3000 ms can take up to 18 seconds.
		/// </summary>
		internal bool IsCloudReachable()
		{
			System.Collections.Generic.IEnumerable<LocalNetworkAddress> localAddresses = localAddressProvider.GetAvailableAddresses();
			foreach (System.Net.IPEndPoint endpoint in endpointProvider.GetEndpoints())
			{
				foreach (LocalNetworkAddress localAddress in localAddresses)
				{
					// Started per attempt so each log line records only that connect's duration.
					var stopwatch = System.Diagnostics.Stopwatch.StartNew();
					try
					{
						bool reachable = connector.TryConnect(localAddress.Address, endpoint, timeoutMilliseconds);
						PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync("网络状态检测：网卡=" + localAddress.AdapterName + "，本地地址=" + localAddress.Address + "，目标=" + endpoint + "，结果=" + reachable + "，耗时=" + stopwatch.ElapsedMilliseconds + "ms");
						if (reachable)
						{
							return true;
						}
					}
					catch (System.Exception ex)
					{
						PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync("网络状态检测失败：网卡=" + localAddress.AdapterName + "，本地地址=" + localAddress.Address + "，目标=" + endpoint + "，耗时=" + stopwatch.ElapsedMilliseconds + "ms，" + ex.Message);
					}
				}
			}
			return false;
		}
	}
	
	internal sealed class NetworkStatusResult
	{
		internal NetworkStatusResult(NetworkEnum network,string title,string message)
		{
			Network = network;
			Title = title;
			Message = message;
		}
		
		internal NetworkEnum Network { get; private set; }
		
		internal string Title { get; private set; }
		
		internal string Message { get; private set; }
	}
	
	internal static class NetworkStatusResolver
	{
		/// <summary>
		/// Joins the non-empty device errors with CRLF, then picks the status. An unreachable cloud
		/// gives NONE with the no-network line appended; a reachable cloud with errors gives LAN;
		/// otherwise the result is WAN with an empty message. For example, false with errors "A",
		/// "" and "B" yields "A", CRLF, "B", CRLF, then the no-network line.
		/// </summary>
		internal static NetworkStatusResult Resolve(bool cloudReachable,System.Collections.Generic.IEnumerable<string> deviceErrors)
		{
			var message = new System.Text.StringBuilder();
			if (deviceErrors != null)
			{
				foreach (string deviceError in deviceErrors)
				{
					if (string.IsNullOrEmpty(deviceError))
					{
						continue;
					}
					if (message.Length > 0)
					{
						message.Append("\r\n");
					}
					message.Append(deviceError);
				}
			}
			// Computed before the no-network line is appended, so it reflects device errors only
			// and decides whether a separator is needed.
			bool hasLANError = message.Length > 0;
			if (!cloudReachable)
			{
				if (hasLANError)
				{
					message.Append("\r\n");
				}
				message.Append("- 注意：当前无法连接到网络！");
				return new NetworkStatusResult(NetworkEnum.NONE,"网络异常",message.ToString());
			}
			if (hasLANError)
			{
				return new NetworkStatusResult(NetworkEnum.LAN,"局域网设备异常",message.ToString());
			}
			return new NetworkStatusResult(NetworkEnum.WAN,"网络正常",string.Empty);
		}
	}

	internal class PPKeyboard
	{
		// PeltaLin Keyboard是否存在
		private static bool notExistPPKeyboard = false;
		

		/// <summary>
		/// 向PosPal Keyboard发送键盘呼出信号
		/// </summary>
		/// <param name="keyboardType">键盘类型</param>
		/// <param name="title">软件键盘标题，不能有"|"字符</param>
		/// <param name="location">坐标位置</param>
		/// <param name="size">窗口大小</param>
		/// <returns></returns>
		public static bool Send(KeyboardType keyboardType, string title, System.Drawing.Point location, System.Drawing.Size size)
		{
			// Once the window has been missed this flag stays true, because the only line that
			// sets it false runs after a successful send, which this early return prevents. Later
			// calls therefore return false without searching again.
			if (notExistPPKeyboard == true) return false;

			var windowHandle = getPeltaLinKeyboard();
			if (windowHandle == System.IntPtr.Zero)
			{
				notExistPPKeyboard = true;
				return false;
			}

			// Fields are pipe-delimited in the order title, X, Y, width, height, which is why the
			// title must not contain a pipe; for example "Qty|100|200|300|150".
			string values = string.Format("{0}|{1}|{2}|{3}|{4}", title, location.X, location.Y, size.Width, size.Height);
			var data = System.Text.Encoding.Default.GetBytes(values);
			var lpCds = new NativeMethods.COPYDATASTRUCT();
			lpCds.dwData = System.IntPtr.Zero;
			lpCds.lpData = values;
			// The byte count uses the system default encoding, plus one for a terminating byte.
			lpCds.cbData = data.Length + 1;

			// The keyboard type travels as the message's integer parameter and the text travels in
			// the copy-data structure; the send result is not checked, so true means only that the
			// window was found.
			NativeMethods.SendMessage(windowHandle, 0x4A, (int)keyboardType, ref lpCds);
			notExistPPKeyboard = false;
			return true;
		}

		/// <summary>
		/// 获得POSPal Keyboard的句柄
		/// </summary>
		/// <returns></returns>
		private static System.IntPtr getPeltaLinKeyboard()
		{
			System.IntPtr windowHandle = System.IntPtr.Zero;

			try
			{
				// The window is looked up by its title alone, with no class name.
				windowHandle = NativeMethods.FindWindow(null, "PeltaLin Keyboard");
			}
			catch(System.Exception ex)
			{
				PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取软件键盘失败：" + ex.ToString());
			}

			return windowHandle;
		}
	}

	/// <summary>
	/// 提供线程安全的串口数据接
	/// </summary>
	internal class SerialPortReader
	{
		private static System.IO.Ports.SerialPort _sPort = null; // 串口对象
		private static SubmitAction _action = null; // 接收成功之后触发的事件
		private static byte _endFlag = (byte)'\r';
		private const System.IO.Ports.Parity _parity =
			System.IO.Ports.Parity.None; // 奇偶校验
		private const int _dataBits = 8; // 数据位
		private const System.IO.Ports.StopBits _stopBits =
			System.IO.Ports.StopBits.One; // 停止位


		/// <summary>
		/// 执行
		/// </summary>
		/// <param name="portName">串口名称</param>
		/// <param name="baudRate">串口波特率</param>
		/// <param name="action">接收数据之后的事件</param>
		public static void Exec(string portName, int baudRate, SubmitAction action, byte endFlag= (byte)'\r')
		{
			// Each call replaces the static port, callback and terminator that the receive handler
			// reads.
			_action = action;
			_endFlag = endFlag;
			// Framing is fixed at no parity, 8 data bits and one stop bit; only the port name and
			// baud rate vary.
			_sPort = new System.IO.Ports.SerialPort(portName, baudRate, _parity, _dataBits, _stopBits);
			_sPort.DataReceived += SPort_DataReceived;
			// Open failures are only logged; Exec itself does not report whether the port opened.
			openSerialPort();
		}

		/// <summary>
		/// 打开串口
		/// </summary>
		/// <returns></returns>
		private static bool openSerialPort()
		{
			bool bFlag = false;
			try
			{
				if (_sPort != null)
				{
					_sPort.Open();
					bFlag = true;
				}
			}
			catch (System.Exception ex)
			{
				PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
			}
			return bFlag;
		}

		public static void Write(byte[] value)
		{
			// Does nothing before Exec or after Close.
			if (_sPort == null)
				return;
			_sPort.Write(value, 0, value.Length);
		}

		/// <summary>
		/// 关闭串口
		/// </summary>
		public static void Close()
		{
			try
			{
				if (_sPort != null)
				{
					// The receive buffer is replaced before closing, so unframed bytes from this
					// session do not carry into the next Exec.
					dahuaData = new System.Collections.Generic.List<byte>();
					_sPort.Close();
					_sPort.Dispose();
					_sPort = null;
				}
			}
			catch { }
		}

		/// <summary>
		/// 接收数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void SPort_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			// Incoming bytes are appended to a shared buffer, and the whole buffer is scanned for
			// terminator bytes. Each complete frame is decoded as ASCII and passed to the
			// callback, and only the unterminated tail is kept for the next event. Any error
			// clears the buffer, closes the port and is logged.
			lock (dahuaData) //lock
			{   	
				try
				{
					int iCount = _sPort.BytesToRead;
					if (iCount > 0)
					{
						buffer = new byte[iCount];
						_sPort.Read(buffer, 0, iCount);
						dahuaData.AddRange(buffer);
						vals = new byte[1024];
						int i = 0, valsIndex = 0, valsIndex2 = 0;
						// Trace with terminator '\r' and buffer "12\r34": the callback gets "12",
						// the tail "34" sets valsIndex2 to 2, and i ends at 5, so 3 bytes are
						// removed and "34" waits for more data.
						foreach (var item in dahuaData)
						{
							if (item == _endFlag)
							{
								// The whole 1024-byte array is decoded, so the string is always
								// 1024 characters long, with '\0' after the frame's bytes.
								string code = System.Text.Encoding.ASCII.GetString(vals);
								_action?.Invoke(code);//将接收到的数据进行处理
								vals = new byte[1024];
								valsIndex = 0;
								valsIndex2 = 0;
							}
							else
							{
								// A frame keeps at most 1024 bytes. Extra bytes before its
								// terminator are skipped; in an unterminated tail they are not
								// counted in valsIndex2, so they are removed from the buffer.
								if (valsIndex < vals.Length)
								{
									vals[valsIndex++] = item;
									valsIndex2++;
								}
							}
							i++;
						}
						//处理掉接收后的数据
						dahuaData.RemoveRange(0, i - valsIndex2);
					}
				}
				catch (System.Exception ex)
				{
					dahuaData.Clear();
					Close();
					PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("通讯秤/COM出错：" + ex.ToString());
				}
			}
		}


		//对windows通讯秤的串口数据进行处理
		private static System.Collections.Generic.List<byte> dahuaData = new System.Collections.Generic.List<byte>(); //储存接收到的数据
		private static byte[] buffer = null;
		private static byte[] vals = null;
	}

    public class SocketHelper
    {
        public delegate TResult AppFunc<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3);

        /// <summary>
        ///     超时关闭
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="millisecondsTimeout"></param>
        public static void Connect(
            System.Net.Sockets.Socket socket,
            string host,
            int port,
            int millisecondsTimeout)
        {
            // Starts an asynchronous connect by host name and port and waits up to the timeout.
            // Completion in time leaves the socket as the connect left it and returns nothing. On
            // timeout the socket is shut down, disconnected and closed, so the caller learns of
            // the timeout only through a closed socket.
            AsyncConnect(
                socket,
                (s, a, o) => s.BeginConnect(host, port, a, o),
                millisecondsTimeout);
        }

        /// <summary>
        /// The connect delegate receives a null callback and state, so completion is observed only
        /// through the wait handle.
        /// </summary>
        private static void AsyncConnect(
            System.Net.Sockets.Socket socket,
            AppFunc<System.Net.Sockets.Socket, System.AsyncCallback, object, System.IAsyncResult> connect,
            int millisecondsTimeout)
        {
            var asyncResult = connect(socket, null, null);
            if (!asyncResult.AsyncWaitHandle.WaitOne(millisecondsTimeout, false))
            {
                try
                {
                    // Shutdown and Disconnect can throw on a socket that never connected; those
                    // exceptions are ignored, and Close still runs from finally.
                    socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                    socket.Disconnect(false);
                }
                catch (System.Net.Sockets.SocketException)
                {
                }
                catch (System.ObjectDisposedException)
                {
                }
                finally
                {
                    socket.Close();
                }
            }
        }
    }
}
