/*
 * Wraps one pooled TCP socket and tracks its life in an integer status that changes only through
 * interlocked compare-exchange: -2 not yet connected, -1 connecting, 0 idle, 1 in use, and 2, 3 or
 * 4 once closed. ConnectForUsed turns into a real connect only for the caller that moves the
 * status from -2 to -1. Other callers use WaitForConnectedState or WaitForUsed, which re-read the
 * status after 500 ms monitor waits that Notify can cut short. Release either puts a used socket
 * back to idle or closes it. CheckFree marks an idle wrapper closed after inactivity, and
 * CheckRemovedFromPool says when a closed one may be dropped.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using Log = PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
	/// <summary>
	/// 网口连线的管理类
	/// </summary>
	public class SocketWrapper : IDisposable
	{
		private string address;
		private int port;
		private readonly object lockObj = new object();
		private Socket socket;
		/// <summary>
		/// Lifecycle state, read with VolatileRead and changed with CompareExchange; negative means
		/// not yet usable, 0 and 1 idle and in use, 2 and above closed.
		/// </summary>
		private int status;
		/// <summary>
		/// Tick of the last connect attempt or hand-out; CheckFree measures inactivity from it.
		/// </summary>
		private volatile int lastTicks;
		private volatile int connectedTicks;
		/// <summary>
		/// Stays 0 until ReleaseSocket first closes the wrapper; CurrentTicks never returns 0, so 0
		/// means not closed.
		/// </summary>
		private volatile int closedTicks;
		private Action<SocketWrapper> freeAction;
		private string key;
		private bool recordLog;
		/// <summary>
		/// Number of threads inside WaitForUsed; while it is above zero, Release keeps a connection
		/// younger than 15 s even when asked to force it closed.
		/// </summary>
		private volatile int waitingCounter;

		/// <summary>
		/// 计数器
		/// </summary>
		internal int Id { get; set; }
		/// <summary>
		/// 第一次开始等待时间
		/// </summary>
		internal int StartTicks { get; set; }
		/// <summary>
		/// 开始使用的时间
		/// </summary>
		internal int UsedTicks { get; set; }

		/// <summary>
		/// key
		/// </summary>
		internal string Key { get { return this.key; } }

		/// <summary>
		/// Status starts at -2 so that the first ConnectForUsed call performs the connect.
		/// </summary>
		internal SocketWrapper(string key, Action<SocketWrapper> freeAction, bool recordLog)
		{
			this.status = -2;
			this.key = key;
			this.freeAction = freeAction;
			this.recordLog = recordLog;
		}

		/// <summary>
		/// Completion callback for BeginConnect; a failure here is only logged, since
		/// ConnectForUsed judges the result from socket.Connected.
		/// </summary>
		private void DoEndConnect(IAsyncResult ar)
		{
			try
			{
				Socket socket = ar.AsyncState as Socket;
				if (socket != null)
					socket.EndConnect(ar);
			}
			catch (Exception ex)
			{
				if (recordLog)
					Log.LoggerFactory.GetLogger().ErrorAsync(string.Format("[{0}]网络打印出错啦！", key), ex);
			}
		}

		/// <summary>
		/// Waits while the status is negative, up to nine 500 ms waits (about 4.5 s), then returns
		/// true only for a status from 0 to 3; 4 (failed connect) or a still-negative status gives
		/// false.
		/// </summary>
		internal bool WaitForConnectedState()
		{
			int nowStatus = Thread.VolatileRead(ref status);
			if (nowStatus < 0)
			{
				int i = 0;
				do
				{
					lock (lockObj)
					{
						// Wait may end early on Notify, so the status is re-read after each wait.
						Monitor.Wait(lockObj, 500);
						if (Thread.VolatileRead(ref status) >= 0)
							break;
					}
				} while (i++ < 8);
			}

			nowStatus = Thread.VolatileRead(ref status);
			return nowStatus >= 0 && nowStatus < 4;
		}

		/// <summary>
		/// Claims the wrapper by moving the status from 0 to 1 and returns 0 on success, 1 on
		/// timeout while connecting or in use, and 2 when already closed. With waitCounter 30 there
		/// are at most 31 tries, about 15.5 s of 500 ms waits; one negative status raises the limit
		/// to 60.
		/// </summary>
		internal int WaitForUsed()
		{
			Interlocked.Increment(ref this.waitingCounter);

			int oldStatus;
			try
			{
				int i = 0;
				int waitCounter = 30;

				do
				{
					oldStatus = Interlocked.CompareExchange(ref status, 1, 0);
					// Stops when the claim succeeds (old status 0) or the wrapper is closed (2 and
					// up); keeps waiting while connecting (negative) or in use (1).
					if (oldStatus >= 0 && oldStatus != 1)
						break;

					if (oldStatus < 0 && waitCounter == 30)
					{
						// 如果是正在连接中，那么最多需要等待30秒
						waitCounter = 60;
					}

					lock (lockObj)
					{
						Monitor.Wait(lockObj, 500);
					}
				} while (i++ < waitCounter);
			}
			finally
			{
				Interlocked.Decrement(ref this.waitingCounter);
			}

			if (oldStatus == 0)
			{
				// Restarts the idle clock so CheckFree counts inactivity from this hand-out.
				lastTicks = CurrentTicks();
				return 0;		// 连线空闲
			}
			else if (oldStatus < 0 || oldStatus == 1)
				return 1;	// 正在连线或者被使用，超时
			else
				return 2;	// 已经被释放了
		}

		/// <summary>
		/// Wakes one thread waiting in WaitForConnectedState or WaitForUsed; the others resume at
		/// their 500 ms timeout.
		/// </summary>
		internal void Notify()
		{
			lock (lockObj)
			{
				Monitor.Pulse(lockObj);
			}
		}

		/// <summary>
		/// True for a closed wrapper (status 2 or more) when timeout is zero or less, or when it
		/// has been closed for more than timeout ms.
		/// </summary>
		internal bool CheckRemovedFromPool(int timeout)
		{
			return this.status > 1 && (timeout <= 0 || (closedTicks != 0 && (Environment.TickCount - closedTicks) > timeout));
		}

		/// <summary>
		/// Only the caller that moves the status from -2 to -1 connects, and it ends holding the
		/// wrapper in use (status 1); any other caller gets true at once, whatever the state.
		/// </summary>
		internal bool ConnectForUsed(string address, int port, int millisecondTimeout)
		{
			bool connected = true;

			this.address = address;
			this.port = port;

			// 如果此时状态为-2，那么开始连线
			if (Interlocked.CompareExchange(ref status, -1, -2) == -2)
			{
				try
				{
					lastTicks = CurrentTicks();

					// 正在连线中，开始连线
					this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					// 异步方法启动连接
					if(this.socket.BeginConnect(address, port,new AsyncCallback(DoEndConnect), socket).AsyncWaitHandle.WaitOne(millisecondTimeout))
					{
						connected = this.socket.Connected;
                    }
                    else
					{
						connected = false;
						if (recordLog)
						{
							Log.LoggerFactory.GetLogger().ErrorAsync($"网络打印出错：连接“{address}:{port}”超时。");
						}
					}
				}
				catch (Exception ex)
				{
					connected = false;
					if (recordLog)
						Log.LoggerFactory.GetLogger().ErrorAsync(string.Format("[{0}]网络打印出错啦！", key), ex);
				}

				// Moving -1 to 1 hands the new socket to this caller; if the connect failed or the
				// status was changed meanwhile, the wrapper is closed with status 4.
				if (!connected || Interlocked.CompareExchange(ref status, 1, -1) != -1)
				{
					//如果连接失败，那么释放连线
					ReleaseSocket(4);
					// Lets a waiter see status 4 now instead of at its timeout.
					Notify();
					return false;
				}
				else
				{
					lastTicks = connectedTicks = CurrentTicks();
				}
			}

			return connected;
		}

		/// <summary>
		/// Marks an idle wrapper closed (0 to 2) once more than timeoutTicks ms have passed since
		/// lastTicks; only the caller that made the change gets true, and the socket is not closed
		/// here.
		/// </summary>
		internal bool CheckFree(int curTicks, int timeoutTicks)
		{
			if ((curTicks - lastTicks) > timeoutTicks
				&& Interlocked.CompareExchange(ref status, 2, 0) == 0)
			{
				return true;
			}

			return false;
			
		}

		public bool IsConnected
		{
			// status & ~1 is 0 only for status 0 or 1, so this needs an idle or in-use wrapper
			// whose socket still reports connected.
			get { return ((status & (~1)) == 0 && this.socket.Connected); }
		}

		public Socket Socket
		{
			get { return this.socket; }
		}

		/// <summary>
		/// Closes the socket and moves any status below 2 to newStatus, retrying while other
		/// threads change it; a status already at 2 or above is kept, so the first close reason
		/// stays.
		/// </summary>
		private void ReleaseSocket(int newStatus)
		{
			if (this.socket != null)
			{
				try
				{
					this.socket.Close();
				}
				catch (Exception ex)
				{
					Log.LoggerFactory.GetLogger().ErrorAsync(string.Format("[{0}]网络打印出错：连线释放出现异常。", this.key), ex);
				}
			}

			int oldStatus = this.status;
			if (oldStatus < 2)
			{
				this.closedTicks = CurrentTicks();
				do
				{
					if (Interlocked.CompareExchange(ref status, newStatus, oldStatus) == oldStatus)
						break;
					oldStatus = status;
				} while (oldStatus < 2);
			}
		}

		/// <summary>
		/// true gives status 3, false gives 2.
		/// </summary>
		private void ReleaseSocket(bool systemClosed)
		{
			ReleaseSocket(systemClosed ? 3 : 2);
		}

		/// <summary>
		/// Same as Release with forceFreeSocket true, but without Release's own log lines.
		/// </summary>
		public void Dispose()
		{
			if (this.recordLog && SocketPool.IsRecordNop())
				Log.LoggerFactory.GetLogger().InfoFormatAsync("[{0}(id:{1}, init:{2}, used:{3}) - 网口连线释放] 通过Dispose释放。", address, Id, UsedTicks - StartTicks, Environment.TickCount - UsedTicks);
			this.Release(true, false);
		}

		/// <summary>
		/// Closes the socket when it has been connected for more than 15 s, or when forced and no
		/// thread waits in WaitForUsed; otherwise moves 1 back to 0. Example: connected 20 s ago,
		/// it is closed even if not forced; connected 5 s ago with one waiter, it goes back to idle
		/// for that waiter.
		/// </summary>
		internal void Release(bool forceFreeSocket, bool doLog)
		{
			bool freeSocket = Environment.TickCount - connectedTicks > 15 * 1000;//连接超过15秒
			if (!freeSocket && waitingCounter == 0)
				freeSocket = forceFreeSocket;

			if (freeSocket)
			{
				if (doLog && this.recordLog && SocketPool.IsRecordNop())
					Log.LoggerFactory.GetLogger().InfoFormatAsync("[{0}(id:{1}, init:{2}, used:{3}) - 网口连线释放] 连线正常释放。", address, Id, UsedTicks - StartTicks, Environment.TickCount - UsedTicks);
				ReleaseSocket(false);
			}
			else
			{
				// If the status was not 1, it is left as it is and only lastTicks is refreshed.
				if (Interlocked.CompareExchange(ref status, 0, 1) != 1)
				{
					if (doLog && this.recordLog && SocketPool.IsRecordNop())
						Log.LoggerFactory.GetLogger().InfoFormatAsync("[{0}(id:{1}, init:{2}, used:{3}) - 网口连线释放] 连线被异常占用，无法返回池。", address, Id, UsedTicks - StartTicks, Environment.TickCount - UsedTicks);
					lastTicks = Environment.TickCount;
				}
				else
				{
					if (doLog && this.recordLog && SocketPool.IsRecordNop())
						Log.LoggerFactory.GetLogger().InfoFormatAsync("[{0}(id:{1}, init:{2}, used:{3}) - 网口连线释放] 连线返回池。", address, Id, UsedTicks - StartTicks, Environment.TickCount - UsedTicks);
				}
			}

			// Wakes one WaitForUsed caller so it can claim the idle wrapper or see it closed.
			Notify();
		}

		/// <summary>
		/// Maps 0 to 1, because closedTicks uses 0 to mean never closed.
		/// </summary>
		private int CurrentTicks()
		{
			int ret = Environment.TickCount;
			if (ret == 0)
				ret = 1;
			return ret;
		}

		public void Release(bool forceFreeSocket)
		{
			Release(forceFreeSocket, true);
		}
	}
}
