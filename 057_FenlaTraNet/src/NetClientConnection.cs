/*
 * Implements the client side of a TCP connection: a chained asynchronous handshake, request/reply
 * matching by numeric id, and a timer that sends heartbeats and drives reconnects. A connect runs
 * InnerConnectAsync → DoConnectAsync → DoReceiveKeyAsync (reads a KeyInfo) →
 * DoSendStartupInfoAsync (sends a StartupInfo serialized with the chosen public key) →
 * DoReceiveStartupResultAsync, which adopts the keys and the server's connection id and check.
 * Each request's waiter is stored under its id before sending. A reply or a failed send later
 * removes it and completes it. Every handshake failure releases the socket, lowers the in-progress
 * status flag and fails the waiter.
 */
using FenlaTra.Sys;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;
using JsonConvert = Newtonsoft.Json.JsonConvert;

namespace FenlaTra.Net
{
	/// <summary>
	/// 客户端的网络连接
	/// </summary>
	public class NetClientConnection : NetConnection
	{
		#region private文件

		/// <summary>
		/// Prefixed to every log line. It becomes the server connection id once a first connect
		/// succeeds.
		/// </summary>
		private string CmdLogHead
			= "【ClientConn:Command】";
		private void LogInfo(string template, params object[] argus)
		{ if (NetUtils.HasLogger) NetUtils.LogInfo(CmdLogHead + template, argus); }

		// 最近15秒内没有发送数据时，发送心跳包
		private const int CT_SendIntervalTimeout = 15 * 1000;
		// 发送心跳包之后，超过此时间没有收到消息反馈，则重新断开重连。
		private const int CT_WaitIntervalTimeout = 5 * 1000;
		// 消息处理循环器触发周期
		private const int CT_TimerTicks = 5 * 1000;
		// 重连的等待时间
		private const int CT_ReconnectTimeout = 5 * 1000;

		/// <summary>
		/// 客户的地址
		/// </summary>
		private string address;
		/// <summary>
		/// 客户的端口
		/// </summary>
		private int port;
		/// <summary>
		/// 客户的公钥值
		/// </summary>
		private string publicKey;
		/// <summary>
		/// 消息发送完成时的回调。
		/// </summary>
		private NetAsyncCallback sendFinishedCallback;
		/// <summary>
		/// 连接创建完成时的回调。
		/// </summary>
		private NetAsyncCallback connectFinishedCallback;
		/// <summary>
		/// 重连线完成时的回调。
		/// </summary>
		private NetAsyncCallback reconnectFinishedCallback;
		/// <summary>
		/// 心跳包消息通讯完成时的回调。
		/// </summary>
		private NetAsyncCallback intervalReceivedCallback;
		/// <summary>
		/// 服务器连线编号
		/// </summary>
		private long serverConnId;	
		/// <summary>
		/// 服务器连线校验值
		/// </summary>
		private long serverConnCheck;
		/// <summary>
		/// 维护连线状态的时间循环器
		/// </summary>
		private Timer checkIntervalTimer;

		/// <summary>
		/// 最近发送心跳包的时间戳
		/// </summary>
		private int lastSendIntervalTicks = 0;
		/// <summary>
		/// 最近发送重连请求的时间戳
		/// </summary>
		private int lastReconnectTicks = 0;
		/// <summary>
		/// 当前网络连线对象创建之后开始使用的号码。
		/// </summary>
		private int idInc = 1;
		/// <summary>
		/// 当前网络连线对象等待消息结果的列表。
		/// </summary>
		private Dictionary<int, NetAsyncState> dicResults
			= new Dictionary<int, NetAsyncState>();
		/// <summary>
		/// 消息结果对象构造器
		/// </summary>
		private NetResultCreator resultReceiver
			= new NetResultCreator();
		#endregion

		#region 构造方法

		/// <summary>
		/// 创建客户端连线实例。
		/// </summary>
		/// <param name="address">服务器端的IP地址</param>
		/// <param name="port">服务器端的端口</param>
		/// <param name="publicKey">对头校验值和数据进行加密的公开密钥</param>
		public NetClientConnection(string address, int port, string publicKey)
		{
			// Kept for every later attempt, because each connect or reconnect builds a new socket
			// from these values.
			this.address = address;
			this.port = port;
			this.publicKey = publicKey;

			// Built once, so every send, heartbeat, connect and reconnect shares the same
			// completion handlers.
			this.sendFinishedCallback
				= NetAsyncWork.Create(DoProcessSendFinishedAsync);
			this.reconnectFinishedCallback
				= NetAsyncWork.Create(DoProcessReconnectFinishedAsync);
			this.connectFinishedCallback
				= NetAsyncWork.Create(DoProcessConnectFinishedAsync);
			this.intervalReceivedCallback
				= NetAsyncWork.Create(DoIntervalReceivedAsync);
		}

		#endregion

		#region 心跳包处理

		/// <summary>
		/// 根据当前的连接状态，开始建立一个重复申请的时间循环器。
		/// </summary>
		private void CheckIntervalTimerStarted()
		{
			// The timer starts only after the connection reaches Started and while it is not
			// Closed. If two callers race, the compare-exchange lets only one install its timer,
			// and the loser releases its own, so the loop never runs twice.
			if (checkIntervalTimer == null
				&& CheckStatus(NetStatus.Started, NetStatus.Closed))
			{
				// 判断是否从空变成非空值
				var newTimer = new Timer(CheckIntervalCallback);
				if (Interlocked.CompareExchange(ref checkIntervalTimer, newTimer, null) == null)
					// 成功
					newTimer.Change(CT_TimerTicks, CT_TimerTicks);
				else
					// 失败
					NetUtils.ReleaseObject(newTimer);
			}
		}
		/// <summary>
		/// 执行时间循环的回调操作。
		/// </summary>
		/// <param name="state">时间循环器</param>
		private void CheckIntervalCallback(object state)
		{
			// Environment.TickCount is a wrapping int of milliseconds, and the subtractions below
			// stay correct across the wrap. Stored stamps use 0 to mean "never", so a real stamp
			// of 0 is bumped to 1.
			int nowTick = Environment.TickCount;
			// Retries at most once per CT_ReconnectTimeout, compared with a strict greater-than.
			// Example: last attempt at 10000; a tick at 15000 gives 5000, which is not > 5000, so
			// it skips; the tick at 20000 retries.
			if (CheckStatus(NetStatus.Reconnecting, NetStatus.Closed))
			{
				// 重连线等待中
				if (lastReconnectTicks == 0
					|| nowTick - lastReconnectTicks > CT_ReconnectTimeout)
				{
					// 首次执行，或超时后再次执行重新连接服务器
					Reconnect();
					// 保存本次执行的时间戳（确保不能有0，以免与“未执行过”冲突）
					if (nowTick == 0)
						nowTick = 1;
					lastReconnectTicks = nowTick;
				}
			}
			else if (nowTick - LastAccess > CT_SendIntervalTimeout)
			{
				// 已发送逻辑处理消息的最长等待时间，需要发送心跳包
				if (lastSendIntervalTicks == 0)
				{
					// 首次执行较长时间等待，发送心跳包
					int id = NewId();
					// 保存本次执行的时间戳（确保不能有0，以免与“未执行过”冲突）
					if (nowTick == 0)
						nowTick = 1;
					// The stamp also marks a heartbeat as outstanding. While it is non-zero no new
					// heartbeat is sent, and DoIntervalReceivedAsync clears it when the reply
					// arrives.
					lastSendIntervalTicks = nowTick;
					// 发送心跳包
					var buffer = this.SerializeObject(id, NetHeader.CMD_Interval, null);
					// 创建异步等待结果
					var ias = new NetAsyncState(this, null, intervalReceivedCallback, lastSendIntervalTicks);
					// 保存等待记录
					PushResult(id, ias);
					// The waiter was stored before this send, so even a reply that arrives before
					// the send completes finds it.
					InnerSendAsync(id, buffer, sendFinishedCallback, new object[] { id, NetHeader.CMD_Interval });
				}
				else if (nowTick - lastSendIntervalTicks > CT_WaitIntervalTimeout)
				{
					// 较长时间等不到回应包。
					// 重链线
					Disconnect();
					// Example: heartbeat sent at 20000; the tick at 25000 gives 5000, not > 5000;
					// the tick at 30000 gives 10000, so the connection is dropped. Clearing the
					// stamp lets a new heartbeat go out later.
					lastSendIntervalTicks = 0;
				}
			}
		}

		/// <summary>
		/// 发送心跳包成功时的回调操作。
		/// </summary>
		/// <param name="conn">发送的网络连线</param>
		/// <param name="success">发送心跳包的成功状态</param>
		/// <param name="result">发送心跳包的结果</param>
		/// <param name="state">自定义状态参数</param>
		private void DoIntervalReceivedAsync(NetConnection conn, bool succes, object result, object state)
		{
			// Only a successful reply clears the outstanding stamp. A failed heartbeat leaves it
			// set, so the timeout branch will disconnect.
			if (succes)
			{
				int oldTick = (int)state;
				lastSendIntervalTicks = 0;
			}
		}

		#endregion

		#region 获取随机号码

		/// <summary>
		/// 获取下一个可用的编号
		/// </summary>
		/// <returns>的编号</returns>
		private int NewId()
		{
			// idInc starts at 1, so the first id issued is 2. Ids stay positive and never exceed
			// 0x7FFF0000.
			int value = Interlocked.Increment(ref idInc);
			// Example: idInc is 0x7FFF0000; the increment gives 0x7FFF0001, which is over the
			// limit, so idInc is reset to 1 and the next increment returns 2.
			if (value > 0x7FFF0000)
			{
				// int不能精确保存及序列化2147483648(0x80000000)，
				// 为了能让服务器上进行数值判断时能做正确的加减，只能保存一个正数，2147418112(0x7FFF0000)
				while (true)
				{
					int current = idInc;
					// If another thread has already reset the counter (current is below the
					// limit), this thread stops looping and just increments. Otherwise only the
					// thread whose compare-exchange wins performs the reset.
					if (current < 0x7FFF0000
						|| Interlocked.CompareExchange(ref idInc, 1, current) == current)
						break;
				}
				value = Interlocked.Increment(ref idInc);
			}
			return value;
		}

		#endregion

		#region 对收发结果的处理

		/// <summary>
		/// 读取指定编号的请求的执行结果。
		/// </summary>
		/// <param name="id">请求的编号</param>
		private NetAsyncState PopResult(int id)
		{
			NetAsyncState result;
			lock (dicResults)
			{
				// Removing the entry on lookup ensures each waiter is completed at most once. An
				// unknown or already-taken id returns null.
				if (dicResults.TryGetValue(id, out result))
					dicResults.Remove(id);
			}
			return result;
		}
		/// <summary>
		/// 保存等待指定编号请求的执行结果。
		/// </summary>
		/// <param name="id">请求的编号</param>
		/// <param name="value">用于执行请求所需的参数。</param>
		private void PushResult(int id, NetAsyncState value)
		{
			lock (dicResults)
			{
				// Dictionary.Add throws if the id is already waiting.
				dicResults.Add(id, value);
			}
		}

		#endregion

		#region 创建连线

		/// <summary>
		/// 执行异步方式的连接操作
		/// </summary>
		/// <param name="isReconnect"></param>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		private bool InnerConnectAsync(bool isReconnect, NetAsyncCallback callback, object state)
		{
			bool canStart;
			// A reconnect needs the Reconnecting state and no Closed state. A first connect is
			// refused while Connecting or Started. Each failure path passes the same flag
			// (Reconnect or Connecting) as the second argument to lower it again.
			if (isReconnect)
				canStart = CheckIncludeStatus(NetStatus.Reconnect, NetStatus.NoStatus, NetStatus.Reconnecting, NetStatus.Closed);
			else
				canStart = CheckIncludeStatus(NetStatus.Connecting, NetStatus.NoStatus, NetStatus.NoStatus, NetStatus.Connecting | NetStatus.Started);
			// A new IPv4 TCP socket is created on every attempt. A previous socket is never
			// reused.
			if (canStart)
			{
				// 如果允许执行Connect操作，则创建不同执行环境
				var socket = new System.Net.Sockets.Socket(
					System.Net.Sockets.AddressFamily.InterNetwork,
					System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
				// 设置连接操作的执行对象，以及异步等待操作
				var net = new NetAsyncState(this, socket, callback, state);
				// BeginConnect can throw at once. In that case the flag is lowered and the waiter
				// fails here, yet canStart is still returned as true.
				try
				{
					// 执行连接操作
					socket.BeginConnect(address, port,
						NetAsyncWork.Create(DoConnectAsync),
						net.Reset(isReconnect));
				}
				catch (Exception ex)
				{
					NetUtils.LogError(ex, "连接“{0}:{1}”异常。", address, port);
					// 连接操作的命令执行异常了
					CheckIncludeStatus(NetStatus.NoStatus,
						isReconnect ? NetStatus.Reconnect : NetStatus.Connecting,
						NetStatus.NoStatus, NetStatus.NoStatus);
					// 取消异步等待结果
					net.DoFails(ex);
				}
			}
			// False means no attempt began and the callback will never run. Connect(int) uses this
			// to skip waiting.
			return canStart;
		}
		/// <summary>
		/// 开始建立连线后，执行接收服务器密钥的操作
		/// </summary>
		/// <param name="asyncResult"></param>
		private void DoConnectAsync(IAsyncResult asyncResult)
		{
			// Handshake state travels positionally in the NetAsyncState. Index 0 is always
			// isReconnect, and each step appends its own values through Reset.
			var net = (NetAsyncState)asyncResult.AsyncState;
			var socket = net.Socket;
			var isReconnect = net.GetValue<bool>(0);
			try
			{
				// 建立连接成功
				socket.EndConnect(asyncResult);
				// 接收密钥的前2个字节，表示密钥的编码方式和长度
				var buffer = new byte[2];
				// These two bytes are the KeyInfo type short that KeyInfo.Deserialize(byte[],
				// Stream) expects.
				socket.BeginReceive(buffer, 0, 2, System.Net.Sockets.SocketFlags.None,
					NetAsyncWork.Create(DoReceiveKeyAsync),
					net.Reset(isReconnect, buffer));
			}
			catch (Exception ex)
			{
				NetUtils.LogError(ex);
				// 关闭连接信道
				NetUtils.ReleaseObject(socket);
				// 撤销链接，并记录错误
				CheckIncludeStatus(NetStatus.NoStatus,
					isReconnect ? NetStatus.Reconnect : NetStatus.Connecting,
					NetStatus.NoStatus, NetStatus.NoStatus);
				// 取消异步等待结果
				net.DoFails(ex);
			}
		}
		/// <summary>
		/// 执行接收服务器传递过来的密钥
		/// </summary>
		/// <param name="asyncResult"></param>
		private void DoReceiveKeyAsync(IAsyncResult asyncResult)
		{
			var net = (NetAsyncState)asyncResult.AsyncState;
			var socket = net.Socket;
			var isReconnect = net.GetValue<bool>(0);
			var buffer = net.GetValue<byte[]>(1);
			var success = false;
			Exception exception = null;
			try
			{
				var size = socket.EndReceive(asyncResult);
				// One receive must return both bytes. A shorter read throws, and the finally block
				// tears the attempt down.
				if (size == 2)
				{
					var key = new KeyInfo();
					// Any key text after the type is read synchronously from the socket through
					// the stream.
					key.Deserialize(buffer, new FixedReadStream(socket, -1));

					var realPublicKey = "";
					// A temporary key sent by the server takes precedence. The local type requires
					// the publicKey passed to the constructor.
					if (key.Type == KeyInfo.TYPE_TempKey)
					{
						// 获取到临时密钥时，直接使用
						realPublicKey = key.PublicKey;
					}
					else
					{
						// 获取到的密钥为本地密钥时，如果本地也未设置密钥，则直接抛出异常
						realPublicKey = publicKey;
						if (string.IsNullOrEmpty(realPublicKey))
							throw new Exception("服务器要求使用本地公钥加密，但是客户的公钥内容为空。");
					}

					StartupInfo startup;
					// A reconnect resends the current head check and keys with the stored server
					// id and check. A first connect draws a new 1-byte head check and two 16-byte
					// keys from the shared cryptographic generator.
					if (isReconnect)
						startup = StartupInfo.CreateReconnectInfo(HeadCheck, HeadKey, BodyKey, serverConnId, serverConnCheck);
					else
					{
						byte[] head = new byte[1], headKey = new byte[16], bodyKey = new byte[16];
						clientRand.GetBytes(head);
						clientRand.GetBytes(headKey);
						clientRand.GetBytes(bodyKey);
						startup = StartupInfo.CreateConnectInfo(head[0], headKey, bodyKey, ClientInfo);
					}
					var sendBuffer = SerializeStartupInfo(startup, realPublicKey);
					socket.BeginSend(sendBuffer.CreateArraySegments(), System.Net.Sockets.SocketFlags.None,
						NetAsyncWork.Create(DoSendStartupInfoAsync, sendBuffer),
						net.Reset(isReconnect, startup));
					// Set only after BeginSend is issued, so any earlier exception leads to
					// cleanup in finally.
					success = true;
				}
				else
					throw new Exception("接收的初始化指令长度不足");
			}
			catch (Exception ex)
			{
				NetUtils.LogError(ex);
				exception = ex;
				success = false;
			}
			finally
			{
				if (!success)
				{
					// 直接关闭连接信道。
					NetUtils.ReleaseObject(socket);
					// 撤销所有连线过程的状态，并记录错误
					CheckIncludeStatus(NetStatus.NoStatus,
						isReconnect ? NetStatus.Reconnect : NetStatus.Connecting,
						NetStatus.NoStatus, NetStatus.NoStatus);
					// 取消异步等待结果
					net.DoFails(exception);
				}
			}
		}
		/// <summary>
		/// 发送本地的初始化数据
		/// </summary>
		/// <param name="asyncResult"></param>
		private void DoSendStartupInfoAsync(IAsyncResult asyncResult)
		{
			var net = (NetAsyncState)asyncResult.AsyncState;
			var socket = net.Socket;
			var isReconnect = net.GetValue<bool>(0);
			var startup = net.GetValue<StartupInfo>(1);
			try
			{
				socket.EndSend(asyncResult);
				// 接收服务器传递的连线编号和校验值
				var result = NetUtils.HeadBuffers.GetBuffer();
				socket.BeginReceive(result, 0, result.Length, System.Net.Sockets.SocketFlags.None,
					NetAsyncWork.Create(DoReceiveStartupResultAsync, NetUtils.HeadBuffers, result), // 接收数据完成后释放内存缓冲区
					net.Reset(isReconnect, startup, result));
			}
			catch (Exception ex)
			{
				NetUtils.LogError(ex);
				// 关闭连接信道
				NetUtils.ReleaseObject(socket);
				// 撤销链接，并记录错误
				CheckIncludeStatus(NetStatus.NoStatus,
					isReconnect ? NetStatus.Reconnect : NetStatus.Connecting,
					NetStatus.NoStatus, NetStatus.NoStatus);
				// 取消异步等待结果
				net.DoFails(ex);
			}
		}

		/// <summary>
		/// 服务器完成数据初始化请求并发送结果
		/// </summary>
		/// <param name="asyncResult"></param>
		private void DoReceiveStartupResultAsync(IAsyncResult asyncResult)
		{
			var net = (NetAsyncState)asyncResult.AsyncState;
			var socket = net.Socket;
			var isReconnect = net.GetValue<bool>(0);
			var startup = net.GetValue<StartupInfo>(1);
			var result = net.GetValue<byte[]>(2);
			var success = false;
			Exception exception = null;
			try
			{
				// 读取连线编号和连线校验值
				var size = socket.EndReceive(asyncResult);
				// One receive must fill the whole header buffer. A partial read counts as a failed
				// handshake.
				if (size != result.Length)
					throw new Exception("接收到的初始化结果异常：结果头的长度为" + size);

				// 读取头返回信息
				StartupResult startResult = new StartupResult();
				NetHeader header;
				// The reply is decoded with the keys just proposed, not with the connection's
				// current fields. Those fields are set only below, when CONN_Flag arrives.
				DeserializeObject(socket, startup.HeadCheck, startup.HeadKey, startup.BodyKey, result, startResult, out header);

				// CONN_Flag starts a new session: adopt the keys, remember the server id and check
				// for later reconnects, start receiving and start the timer. RECONN_Success swaps
				// in the new socket and resumes sending and receiving. RECONN_Fails closes the
				// connection.
				if (startResult.Version == StartupResult.CONN_Flag)
				{
					// 创建本地连线
					HeadCheck = startup.HeadCheck;
					HeadKey = startup.HeadKey;
					BodyKey = startup.BodyKey;
					serverConnId = startResult.ConnId;
					serverConnCheck = startResult.ConnCheck;
					// 连线可以正常开始了
					this.Socket = socket;
					// From here on, log lines carry the server connection id.
					CmdLogHead = string.Format("【ClientConn:{0}】", serverConnId);
					CheckIncludeStatus(NetStatus.Started, NetStatus.Connecting, NetStatus.NoStatus, NetStatus.NoStatus);
					// 开始接收数据
					StartReceiving();
					// 发送心跳等
					CheckIntervalTimerStarted();
					success = true;
				}
				else if (startResult.Version == StartupResult.RECONN_Success)
				{
					// 重连线
					this.Socket = socket;
					// Clears any heartbeat still outstanding from the dropped socket, so the timer
					// does not disconnect the new one at once.
					lastSendIntervalTicks = 0;
					// Fails if the connection was closed while the reconnect was in progress. In
					// that case queued data is not resent.
					if (CheckIncludeStatus(NetStatus.NoStatus, NetStatus.Reconnect | NetStatus.Reconnecting,
						NetStatus.NoStatus, NetStatus.Closed))
					{
						// 开始发送重连数据
						StartSending();
						// 开始接收数据
						StartReceiving();
						success = true;
					}
					else
						throw new Exception("重连线失败：连线已关闭！");
				}
				else if (startResult.Version == StartupResult.RECONN_Fails)
				{
					// 重连线出现异常，关闭循环器。
					CheckIncludeStatus(NetStatus.Closed, NetStatus.NoStatus, NetStatus.NoStatus, NetStatus.NoStatus);
					// Stops the heartbeat and reconnect loop. The field is cleared before the
					// timer is released.
					if (checkIntervalTimer != null)
					{
						var oldTimer = checkIntervalTimer;
						checkIntervalTimer = null;
						NetUtils.ReleaseObject(oldTimer);
					}
					throw new Exception("重连线出现异常：" + startResult.ErrorMessage);
				}
				else
					throw new Exception("接收到错误的初始化版本：" + startResult.Version);
			}
			catch (Exception ex)
			{
				NetUtils.LogError(ex);
				exception = ex;
			}
			finally
			{
				// On success both reconnect flags are lowered. A failed reconnect lowers only
				// Reconnect and leaves Reconnecting set, so the timer retries after
				// CT_ReconnectTimeout.
				if (success)
				{
					// 重连线时撤销重连线的状态，链接时撤销链接的状态
					if (isReconnect)
						CheckIncludeStatus(NetStatus.NoStatus, NetStatus.Reconnect | NetStatus.Reconnecting, NetStatus.NoStatus, NetStatus.NoStatus);
					else
						CheckIncludeStatus(NetStatus.Started, NetStatus.Connecting, NetStatus.NoStatus, NetStatus.NoStatus);
					// 报告异步操作已完成
					net.DoSuccess(null);
				}
				else
				{
					// 直接关闭连接信道
					NetUtils.ReleaseObject(socket);
					// 撤销所有连线过程的状态，并记录错误
					if (isReconnect)
						CheckIncludeStatus(NetStatus.NoStatus, NetStatus.Reconnect, NetStatus.NoStatus, NetStatus.NoStatus);
					else
						CheckIncludeStatus(NetStatus.NoStatus, NetStatus.Connecting, NetStatus.NoStatus, NetStatus.NoStatus);
					// 取消异步等待结果
					net.DoFails(exception);
				}
			}
		}

		#endregion
		#region 异步执行和同步执行的相关代码

		/// <summary>
		/// 记录执行指令的相关信息
		/// </summary>
		/// <param name="success"></param>
		/// <param name="result"></param>
		/// <param name="data"></param>
		private void LogCommand(bool success, object result, object[] data)
		{
			// The data layout is [0] id, [1] command code, [2] service, [3] method, [4] arguments.
			// Heartbeats fill only the first two. On failure, result holds the Exception.
			short cmd = (short)data[1];
			if (cmd == NetHeader.CMD_Close)
			{
				// 发送关闭命令
				if (success)
					LogInfo("发送关闭连线成功[{0}]。", data[0]);
				else
				{
					// 异常
					var ex = (Exception)result;
					LogInfo("发送关闭连线失败[{0}]。错误信息:{1}-{2}", data[0], ex.GetType().Name, ex.Message);
				}
			}
			else if (cmd == NetHeader.CMD_Interval)
			{
				// 发送心跳包命令
				if (success)
					LogInfo("发送心跳包成功[{0}]。", data[0]);
				else
				{
					// 异常
					var ex = (Exception)result;
					LogInfo("发送心跳包失败[{0}]。错误信息:{1}-{2}", data[0], ex.GetType().Name, ex.Message);
				}
			}
			else
			{
				// 远程调用命令
				if (success)
					LogInfo("发送指令成功[{0}]:{1}.{2}。参数: {3}", data[0], data[2], data[3], data[4]);
				else
				{
					// 异常
					var ex = (Exception)result;
					LogInfo("发送指令失败[{0}]:{1}.{2}。参数: {3}。错误信息:{4}-{5}", data[0], data[2], data[3], data[4], ex.GetType().Name, ex.Message);
				}
			}
		}

		/// <summary>
		/// 完成指令发送之后，判断是否存在异常状况。
		/// </summary>
		/// <param name="conn"></param>
		/// <param name="success"></param>
		/// <param name="result"></param>
		/// <param name="state"></param>
		private void DoProcessSendFinishedAsync(NetConnection conn, bool success, object result, object state)
		{
			object[] data = (object[])state;

			LogCommand(success, result, data);
			// For a close command the socket is closed once the send completes, whether or not the
			// send succeeded.
			if ((short)data[1] == NetHeader.CMD_Close)
				// 关闭连线时，由于服务器扫描的延迟，所以不考虑发送失败的状况。
				Socket.Close();
			else if (!success)
			{
				// 发送信息命令失败时，当前请求不需要处理，给相关连线一个异常结果，并释放等待执行结果的对象
				int id = (int)data[0];
				// After a failed send the caller's waiter is removed and failed so nothing is left
				// waiting. If a reply already took it, the lookup returns null and nothing
				// happens.
				NetAsyncState waiter = PopResult(id);
				if (waiter != null)
					waiter.DoFails((Exception)result);
			}
		}
		/// <summary>
		/// 重连线完成时的操作，输出相关信息
		/// </summary>
		private void DoProcessReconnectFinishedAsync(NetConnection conn, bool success, object result, object state)
		{
			// FinishReconnect runs on both outcomes and receives the exception only on failure.
			if (success)
				LogInfo("重连线成功。");
			else
			{
				var ex = (Exception)result;
				LogInfo("重连线失败。错误信息：{0}-{1}", ex.GetType().Name, ex.Message);
			}
			// 完成重连线
			FinishReconnect(success, result as Exception);
		}
		/// <summary>
		/// 创建连线时的操作，输出相关信息。
		/// </summary>
		private void DoProcessConnectFinishedAsync(NetConnection conn, bool success, object result, object state)
		{
			if (success)
				LogInfo("创建连线成功。");
			else
			{
				var ex = (Exception)result;
				LogInfo("创建连线失败。错误信息：{0}-{1}", ex.GetType().Name, ex.Message);
			}
			// 执行实际调用的回调
			var info = (object[])state;
			var callback = (NetAsyncCallback)info[0];
			if (callback != null)
				callback(conn, success, result, info[1]);
		}

		#endregion
		#region NetConnection的实现

		/// <summary>
		/// Supplies the body factory that decodes server messages and error results.
		/// </summary>
		protected override object GetBodyReceiver() { return resultReceiver; }

		/// <summary>
		/// 重连线
		/// </summary>
		protected override void Reconnect()
		{
			// Raises Reconnect only while Reconnecting and not already Reconnect or Closed, so at
			// most one reconnect is in flight. The timer calls this on each retry.
			if (CheckIncludeStatus(NetStatus.Reconnect,
				NetStatus.NoStatus, NetStatus.Reconnecting, NetStatus.Reconnect | NetStatus.Closed))
				InnerConnectAsync(true, reconnectFinishedCallback, null);
		}

		/// <summary>
		/// 当前客户端请求接收及处理的各种指令及指令结果。
		/// </summary>
		protected override void OnDataReceived(NetHeader header, bool isDeserializeSuccess, object result)
		{
			// Command replies, failure replies and heartbeat replies are all matched to a waiter
			// by header.Id.
			switch (header.Command)
			{
				case NetHeader.CMD_Command:
				case NetHeader.RES_Fails:
				case NetHeader.CMD_Interval:
					// 接收结果、接收异常结果或接收心跳包，依据编号号读取存储的结果执行对象。
					var waiter = PopResult(header.Id);
					var title = header.Command == NetHeader.CMD_Interval ? "心跳包响应" : header.Command == NetHeader.CMD_Command ? "结果" : "异常结果";
					var extInfo = waiter == null ? "。异常：结果处理函数丢失。" : string.Empty;
					LogInfo("接收{0}[{1}]：{2}{3}", title, header.Id, result, extInfo);
					// 发生了异常时，直接把序列化的结果或异常信息发挥到不同的回调
					if (waiter != null)
					{
						// Success requires a body that decoded and a reply that is not RES_Fails.
						// Otherwise an Exception result is passed through, a NetErrorResult is
						// wrapped in RemoteErrorException, and any other result fails the waiter
						// with null.
						if (isDeserializeSuccess && (header.Command == NetHeader.CMD_Command || header.Command == NetHeader.CMD_Interval))
							waiter.DoSuccess(result);
						else
						{
							var ex = result as Exception;
							if (ex == null)
							{
								var errorResult = result as NetErrorResult;
								if (errorResult != null)
									ex = new RemoteErrorException(errorResult);
							}
							waiter.DoFails(ex);
						}
					}
					break;
				// A pushed message is dispatched by tag to its registered procedure. Messages with
				// unknown tags, and messages that failed to decode, are dropped.
				case NetHeader.RES_Message:
					// 从服务器接收到消息
					if (isDeserializeSuccess)
					{
						var msgResult = (NetMessage)result;
						LogInfo("接收消息：{0}，内容：{1}", msgResult.Tag, msgResult.Message);
						var procedure = NetUtils.GetMessageProcedure(msgResult.Tag);
						if (procedure != null)
							procedure(this, msgResult.Tag, msgResult.Message);
					}
					break;
			}
		}

		#endregion

		#region 公共属性

		/// <summary>
		/// 当前连线所属的客户端。
		/// </summary>
		public NetClientInfo ClientInfo { get; set; }
		/// <summary>
		/// 客户端处于已连接状态时为true，否则为false。
		/// </summary>
		public bool IsConnected { get { return CheckStatus(NetStatus.Started, NetStatus.Reconnecting | NetStatus.Closed) && Socket.Connected; } }

		#endregion

		#region 连线操作
		/// <summary>
		/// 发起连线操作
		/// </summary>
		/// <param name="callback">处理连线完成时的回调操作</param>
		/// <param name="state">在回调中使用的自定义状态</param>
		public bool ConnectAsync(NetAsyncCallback callback, object state)
		{
			// The user's callback and state are packed together so DoProcessConnectFinishedAsync
			// can log the outcome before forwarding it.
			return InnerConnectAsync(false,
				connectFinishedCallback, new object[] { callback, state });
		}
		/// <summary>
		/// 用于完成连线操作
		/// </summary>
		public void Connect()
		{
			Connect(-1);
		}
		/// <summary>
		/// 用于完成连线操作
		/// </summary>
		public void Connect(int millisecondTimeout)
		{
			// Waits only if an attempt actually started. When the status check refuses, this
			// returns at once.
			var helper = new NetWaitState();
			if (ConnectAsync(helper.FinishCallback, null))
				helper.WaitResult(millisecondTimeout);
		}

		/// <summary>
		/// One static generator serves all connections. It supplies the head check and keys for
		/// first connects.
		/// </summary>
		private static RandomNumberGenerator clientRand = RandomNumberGenerator.Create();

		#endregion

		#region 调用远程服务器的方法

		/// <summary>
		/// 异步方式调用服务器端的方法
		/// </summary>
		/// <param name="service">方法所属的服务及方法名称</param>
		/// <param name="method">方法所属的服务及方法名称</param>
		/// <param name="argus">方法所需的参数</param>
		/// <param name="callback">处理调用完成时的回调操作</param>
		/// <param name="state">在回调中使用的自定义状态</param>
		public void InvokeAsync(string service, string method, object[] argus,
			NetAsyncCallback callback, object state)
		{
			// 创建指令对象
			NetCommand command = new NetCommand();
			command.Service = service;
			command.Method = method;
			command.Argument = argus;
			// 创建发送命令
			int id = NewId();
			// As with heartbeats, the waiter is stored before the send begins, so a fast reply
			// still finds it.
			var buffer = this.SerializeObject(id, NetHeader.CMD_Command, command);
			// 创建异步等待结果
			var ias = new NetAsyncState(this, null, callback, state);
			// 保存等待记录
			PushResult(id, ias);
			// 发送命令
			InnerSendAsync(id, buffer, sendFinishedCallback
				, new object[] { id, NetHeader.CMD_Command, service, method, argus });
		}
		/// <summary>
		/// 同步方式调用服务器端的方法，并返回结果
		/// </summary>
		/// <param name="service">方法所属的服务及方法名称</param>
		/// <param name="method">方法所属的服务及方法名称</param>
		/// <param name="argus">方法所需的参数</param>
		public object Invoke(string service, string method, params object[] argus)
		{
			// Blocks until the reply or the failure reaches the waiter through FinishCallback.
			NetWaitState helper = new NetWaitState();
			InvokeAsync(service, method, argus, helper.FinishCallback, null);
			return helper.WaitResult();
		}

		#endregion

		#region 公共方法

		/// <summary>
		/// 发送关闭指令
		/// </summary>
		protected override void OnClose()
		{
			// 创建指令对象
			NetCommand command = new NetCommand();
			// The command goes out as CMD_Command with method "DoCloseConnection". The send state
			// records CMD_Close, so completion logs it as a close and closes the socket. No waiter
			// is stored for it.
			command.Service = null;
			command.Method = "DoCloseConnection";
			command.Argument = null;
			// 发送关闭连线的相关信息到服务器
			int id = NewId();
			var buffer = this.SerializeObject(id, NetHeader.CMD_Command, command);
			InnerSendAsync(id, buffer, sendFinishedCallback
				, new object[] { id, NetHeader.CMD_Close, null, "DoCloseConnection", null });
		}

		#endregion
	}
}
