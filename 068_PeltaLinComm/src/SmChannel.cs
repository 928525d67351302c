/*
 * Exchanges framed requests, responses and one-way messages with a peer over an SmHander
 * connection. Connect starts an asynchronous read loop. AsyncRead parses each 16-byte header and
 * its payload, then routes responses to pending WaitResult entries keyed by id, requests to
 * registered command callbacks, and messages to registered message callbacks. Request blocks on a
 * WaitResult, while BeginRequest and EndRequest complete through a callback. All writes go through
 * InternalSend under one lock. Close tells the peer, fails every pending wait and raises Closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using PeltaLin.Core.SmHelpers;


namespace PeltaLin.Comm
{
	public class SmChannel : IDisposable
	{
		/// <summary>
		/// Completion record for one outgoing request: the synchronous form is woken through
		/// Monitor on syncObject, and the asynchronous form runs a callback.
		/// </summary>
		private sealed class WaitResult : IAsyncResult
		{
			private object syncObject;

			private SmChannel channel;

			private int id;

			private AsyncCallback callback;

			private object state;

			/// <summary>
			/// 0 means pending, 1 means succeeded with a stream, and 2 means failed with an error.
			/// </summary>
			private int status;

			private CacheStream stream;

			private Exception error;

			public int Id
			{
				get
				{
					return this.id;
				}
			}

			public bool IsSuccess
			{
				get
				{
					return this.status == 1;
				}
			}

			public CacheStream Stream
			{
				get
				{
					return this.stream;
				}
			}

			bool IAsyncResult.IsCompleted
			{
				get
				{
					return this.status > 0;
				}
			}

			WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get
				{
					// No handle exists, so completion is observed only through Wait or the
					// callback.
					return null;
				}
			}

			object IAsyncResult.AsyncState
			{
				get
				{
					return this.state;
				}
			}

			bool IAsyncResult.CompletedSynchronously
			{
				get
				{
					return false;
				}
			}

			public Exception Error
			{
				get
				{
					return this.error;
				}
			}

			public AsyncCallback Callback
			{
				get
				{
					return this.callback;
				}
			}

			public object State
			{
				get
				{
					return this.state;
				}
			}

			/// <summary>
			/// Only the synchronous form creates syncObject, and Finish picks its path by whether
			/// syncObject is set.
			/// </summary>
			public WaitResult(SmChannel channel, int id, bool isAsync, AsyncCallback callback, object state)
			{
				this.channel = channel;
				this.id = id;
				if (isAsync)
				{
					this.callback = callback;
					this.state = state;
					return;
				}
				this.syncObject = new object();
			}

			/// <summary>
			/// Stores the outcome before waking anyone. It returns false in synchronous mode, so
			/// AsyncRead leaves the stream to the waiting thread; it returns true once the callback
			/// has run, and AsyncRead then disposes the stream.
			/// </summary>
			public bool Finish(bool success, object result)
			{
				if (success)
				{
					this.stream = (CacheStream)result;
					this.status = 1;
				}
				else
				{
					this.error = (Exception)result;
					this.status = 2;
				}
				if (this.syncObject != null)
				{
					lock (this.syncObject)
					{
						System.Threading.Monitor.PulseAll(this.syncObject);
					}
					return false;
				}
				this.callback(this);
				return true;
			}

			/// <summary>
			/// Waits in 3000 ms slices. After each timeout it throws ObjectDisposedException if the
			/// channel's handler has been cleared by close, otherwise asks the handler to check the
			/// peer and waits again.
			/// </summary>
			public CacheStream Wait()
			{
				while (true)
				{
					lock (this.syncObject)
					{
						// The status is tested under the lock that Finish pulses on, so a pulse
						// sent after this test is not lost.
						if (this.status == 0)
						{
							System.Threading.Monitor.Wait(this.syncObject, 3000);
						}
					}
					if (this.status > 0)
					{
						break;
					}
					SmHander smHander = this.channel.handler;
					if (smHander == null)
					{
						throw new ObjectDisposedException("handler", "共享内存管道已释放");
					}
					smHander.CheckPeerExist();
				}
				if (this.status == 2)
				{
					throw this.error;
				}
				return this.stream;
			}
		}

		/// <summary>
		/// The 16-byte frame header holds four Int32 fields: request id, response id, command or
		/// message tag, and payload length. A nonzero request id marks a request, a nonzero
		/// response id marks a response, and both zero mark a message.
		/// </summary>
		private class CommandHeader
		{
			public const int HeaderSize = 16;

			private int requestId;

			private int responseId;

			private int command;

			private int dataLength;

			public bool IsRequest
			{
				get
				{
					return this.requestId != 0;
				}
			}

			public bool IsResponse
			{
				get
				{
					return this.responseId != 0;
				}
			}

			public bool IsMessage
			{
				get
				{
					return this.requestId == 0 && this.responseId == 0;
				}
			}

			public int RequestId
			{
				get
				{
					return this.requestId;
				}
			}

			public int Command
			{
				get
				{
					return this.command;
				}
			}

			public int ResponseId
			{
				get
				{
					return this.responseId;
				}
			}

			public int MessageTag
			{
				get
				{
					return this.command;
				}
			}

			public int DataLength
			{
				get
				{
					return this.dataLength;
				}
			}

			private CommandHeader()
			{
			}

			public static SmChannel.CommandHeader CreateRequest(int requestId, int command, int length)
			{
				return new SmChannel.CommandHeader
				{
					requestId = requestId,
					responseId = 0,
					command = command,
					dataLength = length
				};
			}

			public static SmChannel.CommandHeader CreateResponse(int responseId, int command, int length)
			{
				return new SmChannel.CommandHeader
				{
					requestId = 0,
					responseId = responseId,
					command = command,
					dataLength = length
				};
			}

			public static SmChannel.CommandHeader CreateMessage(int messageId, int length)
			{
				return new SmChannel.CommandHeader
				{
					requestId = 0,
					responseId = 0,
					command = messageId,
					dataLength = length
				};
			}

			/// <summary>
			/// Offsets are 0, 4, 8 and 12 in machine byte order, so CreateRequest(5, 3, 100) writes
			/// 5, 0, 3, 100.
			/// </summary>
			public void Write(byte[] buffer, int index)
			{
				Array.Copy(BitConverter.GetBytes(this.RequestId), 0, buffer, index, 4);
				Array.Copy(BitConverter.GetBytes(this.ResponseId), 0, buffer, index + 4, 4);
				Array.Copy(BitConverter.GetBytes(this.MessageTag), 0, buffer, index + 8, 4);
				Array.Copy(BitConverter.GetBytes(this.DataLength), 0, buffer, index + 12, 4);
			}

			public static SmChannel.CommandHeader Read(byte[] buffer, int index)
			{
				return new SmChannel.CommandHeader
				{
					requestId = BitConverter.ToInt32(buffer, index),
					responseId = BitConverter.ToInt32(buffer, index + 4),
					command = BitConverter.ToInt32(buffer, index + 8),
					dataLength = BitConverter.ToInt32(buffer, index + 12)
				};
			}
		}

		/// <summary>
		/// Server-side arguments for one incoming request; requestId addresses the response frame.
		/// </summary>
		private class ProcessCommandArgsEx : ProcessCommandArgs
		{
			private int requestId;

			private Stream responseStream;

			private bool isFinished;

			/// <summary>
			/// Created only on first use, so a handler that never touches it produces a zero-length
			/// response.
			/// </summary>
			public override Stream ResponseStream
			{
				get
				{
					if (this.responseStream == null)
					{
						this.responseStream = new CacheStream(SmChannel.Buffers, 4);
					}
					return this.responseStream;
				}
			}

			internal ProcessCommandArgsEx(SmChannel channel, int command, Stream requestStream, int requestId) : base(channel, command, requestStream)
			{
				this.requestId = requestId;
			}

			/// <summary>
			/// On error, any partial reply is dropped and replaced by serialized error info, with
			/// command -1, which the requester's AsyncRead turns into a PeerErrorException. For
			/// request id 7 and a 20-byte reply, the header is (0, 7, 0, 20). The stream is rewound
			/// because InternalSend reads from the current position, and it is released whether or
			/// not sending succeeds.
			/// </summary>
			protected override void DoFinish(Exception error)
			{
				if (!this.isFinished)
				{
					int num = 0;
					if (error != null)
					{
						SmUtils.ReleaseObject(this.responseStream);
						this.responseStream = new CacheStream(SmChannel.Buffers, 4);
						base.Channel.WriteErrorInfo(error, this.responseStream);
						num = -1;
					}
					int length = 0;
					if (this.responseStream != null)
					{
						length = (int)this.responseStream.Length;
						if (length > 0)
						{
							this.responseStream.Position = 0L;
						}
					}
					SmChannel.CommandHeader header = SmChannel.CommandHeader.CreateResponse(this.requestId, num, length);
					try
					{
						base.Channel.InternalSend(header, this.responseStream);
					}
					finally
					{
						SmUtils.ReleaseObject(this.responseStream);
						this.responseStream = null;
					}
					this.isFinished = true;
				}
			}

			internal void Finish(Exception error)
			{
				this.DoFinish(error);
			}
		}

		/// <summary>
		/// Starts at 1 and is incremented before use, so ids begin at 2 and never equal 0, which
		/// the header uses to mark an absent id.
		/// </summary>
		private int idInc = 1;

		internal static readonly BufferPool Buffers = new BufferPool(1024);

		/// <summary>
		/// Serializes InternalSend, so frames from concurrent senders never mix in writeBuffer or
		/// on the handler.
		/// </summary>
		private object writeLock = new object();

		private SmHander handler;

		/// <summary>
		/// Owned by the read loop; writes use the separate writeBuffer.
		/// </summary>
		private byte[] readBuffer;

		private byte[] writeBuffer;

		private AsyncSmReadCallback asyncReadCallback;

		private SmChannelClosedHandler closedHandler;

		/// <summary>
		/// Pending requests keyed by id and locked on the dictionary itself. An entry leaves when
		/// its response arrives, when sending or waiting fails, or when the channel closes.
		/// </summary>
		private Dictionary<int, SmChannel.WaitResult> dicResposeWaitings = new Dictionary<int, SmChannel.WaitResult>();

		private Dictionary<int, ProcessCommandCallback> dicCommandProcedures = new Dictionary<int, ProcessCommandCallback>();

		private Dictionary<int, ProcessMessageCallback> dicMessageProcedures = new Dictionary<int, ProcessMessageCallback>();

		/// <summary>
		/// Passed to SmHander and used in AsyncRead to size the payload stream.
		/// </summary>
		private const int DataBufferSize = 1024;

		public bool IsConnected
		{
			get
			{
				return this.handler != null && this.handler.IsConnected;
			}
		}

		public bool IsServerChannel
		{
			get
			{
				return this.handler != null && this.handler.IsServer;
			}
		}

		public event SmChannelClosedHandler Closed
		{
			add
			{
				this.closedHandler = (SmChannelClosedHandler)Delegate.Combine(this.closedHandler, value);
			}
			remove
			{
				this.closedHandler = (SmChannelClosedHandler)Delegate.Remove(this.closedHandler, value);
			}
		}

		/// <summary>
		/// Serializes the type name, message and trace under three keys that ReadErrorInfo reads
		/// back.
		/// </summary>
		private void WriteErrorInfo(Exception ex, Stream dest)
		{
			this.WriteErrorInfo(ex.GetType().Name, ex.Message, LogUtils.GetErrorTrace(ex, null), dest);
		}

		private void WriteErrorInfo(string className, string message, string stacktrace, Stream dest)
		{
			SmSerializableObject smSerializableObject = new SmSerializableObject();
			smSerializableObject["ClassName"] = className;
			smSerializableObject["Message"] = message;
			smSerializableObject["StackTrace"] = stacktrace;
			SmSerializableObject.SerializeObject(dest, smSerializableObject);
		}

		private PeerErrorException ReadErrorInfo(Stream source)
		{
			SmSerializableObject smSerializableObject = (SmSerializableObject)SmSerializableObject.DeserializeObject(source);
			string stringValue = smSerializableObject.GetStringValue("ClassName");
			string stringValue2 = smSerializableObject.GetStringValue("Message");
			string stringValue3 = smSerializableObject.GetStringValue("StackTrace");
			return new PeerErrorException(stringValue, stringValue2, stringValue3);
		}

		public static string NewAddress()
		{
			return "SM" + SmUtils.NewRefCode();
		}

		public static Stream CreateStream()
		{
			return new CacheStream(SmChannel.Buffers, 4);
		}

		/// <summary>
		/// Formats the title only when arguments are given; without a title only the exception is
		/// logged.
		/// </summary>
		private static void LogError(Exception error, string titleTemplate, params object[] titleTemplateArgs)
		{
			if (!string.IsNullOrEmpty(titleTemplate))
			{
				if (titleTemplateArgs != null && titleTemplateArgs.Length > 0)
				{
					titleTemplate = string.Format(titleTemplate, titleTemplateArgs);
				}
				LogUtils.LogError(titleTemplate, error);
				return;
			}
			LogUtils.LogError(error);
		}

		/// <summary>
		/// A null callback removes the registration, and any other value replaces the callback for
		/// that command.
		/// </summary>
		public void RegisterCommandProcedure(int command, ProcessCommandCallback callback)
		{
			lock (this.dicCommandProcedures)
			{
				if (callback == null)
				{
					this.dicCommandProcedures.Remove(command);
				}
				else
				{
					this.dicCommandProcedures[command] = callback;
				}
			}
		}

		public virtual void RegisterMessageProcedure(int messageTag, ProcessMessageCallback callback)
		{
			lock (this.dicMessageProcedures)
			{
				if (callback == null)
				{
					this.dicMessageProcedures.Remove(messageTag);
				}
				else
				{
					this.dicMessageProcedures[messageTag] = callback;
				}
			}
		}

		/// <summary>
		/// Handler callback for each frame. It parses the header and copies the payload into a
		/// CacheStream whose second argument is DataLength / 1024 + 1, for example 3 for 2500
		/// bytes. Later chunks are read synchronously until the declared length is covered or a
		/// read returns nothing. The next asynchronous read is armed before dispatch, once the data
		/// is out of the buffer. The payload stream is disposed after dispatch unless a synchronous
		/// waiter takes it.
		/// </summary>
		private void AsyncRead(byte[] buffer, int readSize, Exception error, object state)
		{
			SmChannel.CommandHeader commandHeader = null;
			CacheStream cacheStream = null;
			if (error == null)
			{
				try
				{
					commandHeader = SmChannel.CommandHeader.Read(buffer, 0);
					int num = commandHeader.DataLength;
					CacheStream cacheStream2 = new CacheStream(SmChannel.Buffers, num / SmChannel.DataBufferSize + 1);
					// With fewer than 16 bytes, no payload stream is built and dispatch sees a
					// null stream.
					if (readSize >= SmChannel.CommandHeader.HeaderSize)
					{
						// For DataLength 2500 and a first read of 1024 bytes, 1008 payload bytes
						// are copied here and 1492 remain for the loop.
						int num2 = readSize - SmChannel.CommandHeader.HeaderSize;
						cacheStream2.Write(buffer, SmChannel.CommandHeader.HeaderSize, (int)num2);
						num -= num2;
						while (num > 0)
						{
							num2 = this.handler.Read(buffer, true);
							if (num2 <= 0)
							{
								break;
							}
							cacheStream2.Write(buffer, 0, num2);
							num -= num2;
						}
						if (cacheStream2.Length > 0L)
						{
							cacheStream2.Position = 0L;
						}
						cacheStream = cacheStream2;
					}
				}
				catch (Exception ex)
				{
					LogUtils.LogError(ex);
					error = ex;
				}
				finally
				{
					if (this.handler.IsConnected)
					{
						this.handler.AsyncRead(this.readBuffer, this.asyncReadCallback, null);
					}
				}
			}
			try
			{
				if (commandHeader != null)
				{
					if (commandHeader.IsResponse)
					{
						SmChannel.WaitResult waitResult;
						// Removing the entry under the lock ensures a close running at the same
						// time cannot finish it a second time. A response whose id is unknown is
						// dropped.
						lock (this.dicResposeWaitings)
						{
							if (this.dicResposeWaitings.TryGetValue(commandHeader.ResponseId, out waitResult))
							{
								this.dicResposeWaitings.Remove(commandHeader.ResponseId);
							}
						}
						if (waitResult != null)
						{
							if (error != null)
							{
								waitResult.Finish(false, error);
							}
							else if (commandHeader.Command == -1)
							{
								PeerErrorException ex2 = this.ReadErrorInfo(cacheStream);
								waitResult.Finish(false, ex2);
							}
							else if (!waitResult.Finish(true, cacheStream))
							{
								cacheStream = null;
							}
						}
					}
					else if (commandHeader.IsRequest)
					{
						// A failed request is only logged; no response is sent and the requester
						// keeps waiting.
						if (error != null)
						{
							SmChannel.LogError(error, "接收指令（ID：{0}）时，出现异常：", new object[]
							{
								commandHeader.RequestId
							});
						}
						else if (commandHeader.Command == -2)
						{
							this.InternalClose(false);
						}
						else
						{
							ProcessCommandCallback commandProcedure = this.GetCommandProcedure(commandHeader.Command);
							SmChannel.ProcessCommandArgsEx processCommandArgsEx = new SmChannel.ProcessCommandArgsEx(this, commandHeader.Command, cacheStream, commandHeader.RequestId);
							try
							{
								Exception error2 = null;
								try
								{
									// A missing handler becomes an error response instead of
									// silence.
									if (commandProcedure == null)
									{
										throw new Exception(string.Format("未注册指令“{0}”的处理函数。", commandHeader.Command));
									}
									commandProcedure(processCommandArgsEx);
								}
								catch (Exception ex3)
								{
									error2 = ex3;
								}
								// A handler that called SetAsyncReturn without throwing replies
								// later through DoAsyncFinish. The request stream is still
								// disposed once this method ends, so the handler must read it
								// first.
								if (error2 != null || !processCommandArgsEx.IsAsync)
								{
									processCommandArgsEx.Finish(error2);
								}
							}
							catch (Exception ex4)
							{
								LogUtils.LogError(ex4);
							}
						}
					}
					else if (commandHeader.IsMessage)
					{
						if (error != null)
						{
							SmChannel.LogError(error, "接收消息（Tag：{0}）时，出现异常", new object[]
							{
								commandHeader.MessageTag
							});
						}
						else
						{
							ProcessMessageCallback messageProcedure = this.GetMessageProcedure(commandHeader.MessageTag);
							if (messageProcedure != null)
							{
								ProcessMessageArgs obj = new ProcessMessageArgs(this, commandHeader.MessageTag, cacheStream);
								messageProcedure(obj);
							}
							else
							{
								SmChannel.LogError(error, "未注册消息（Tag：{0}）的处理函数", new object[]
								{
									commandHeader.MessageTag
								});
							}
						}
					}
				}
			}
			catch (Exception ex5)
			{
				LogUtils.LogError(ex5);
			}
			finally
			{
				if (cacheStream != null)
				{
					cacheStream.Dispose();
				}
			}
		}

		/// <summary>
		/// The header goes at the start of writeBuffer. The first write carries up to buffer length
		/// minus 16 payload bytes, and each later write carries a full buffer. With a 1024-byte
		/// buffer and 3000 payload bytes, the writes are 1024, 1024 and 968 bytes. The payload is
		/// read from the stream's current position while the header states its full Length, so
		/// streams must be rewound before sending.
		/// </summary>
		private void InternalSend(SmChannel.CommandHeader header, Stream stream)
		{
			lock (this.writeLock)
			{
				header.Write(this.writeBuffer, 0);
				if (stream == null || stream.Length == 0L)
				{
					this.handler.Write(this.writeBuffer, SmChannel.CommandHeader.HeaderSize);
				}
				else
				{
					int num = this.writeBuffer.Length;
					int num2 = stream.Read(this.writeBuffer, SmChannel.CommandHeader.HeaderSize, num - SmChannel.CommandHeader.HeaderSize);
					if (num2 <= 0)
					{
						num2 = SmChannel.CommandHeader.HeaderSize;
					}
					else
					{
						num2 += SmChannel.CommandHeader.HeaderSize;
					}
					do
					{
						this.handler.Write(this.writeBuffer, num2);
						num2 = stream.Read(this.writeBuffer, 0, num);
					}
					while (num2 > 0);
				}
			}
		}

		/// <summary>
		/// Ids grow atomically. Once one reaches 268435456, the counter is reset to 1 by
		/// compare-exchange and incremented again. Only a thread that still sees the value at or
		/// above the limit resets it; the others leave the loop.
		/// </summary>
		private int NewId()
		{
			int num = Interlocked.Increment(ref this.idInc);
			if (num >= 268435456)
			{
				int num2;
				do
				{
					num2 = this.idInc;
				}
				while (num2 >= 268435456 && Interlocked.CompareExchange(ref this.idInc, 1, num2) != num2);
				num = Interlocked.Increment(ref this.idInc);
			}
			return num;
		}

		/// <summary>
		/// Does nothing once the handler is cleared. A manual close first sends a request with
		/// command -2 so the peer closes too. Clearing the handler makes blocked Wait calls throw.
		/// Pending waits are copied out under the lock and failed outside it, so callbacks run
		/// without holding the dictionary lock. Closed is raised last.
		/// </summary>
		private void InternalClose(bool isManual)
		{
			if (this.handler != null)
			{
				if (isManual)
				{
					SmChannel.CommandHeader header = SmChannel.CommandHeader.CreateRequest(this.NewId(), -2, 0);
					this.InternalSend(header, null);
				}
				SmUtils.ReleaseObject(this.handler);
				this.handler = null;
				List<SmChannel.WaitResult> pendingWaits;
				lock (this.dicResposeWaitings)
				{
					pendingWaits = new List<SmChannel.WaitResult>(this.dicResposeWaitings.Values);
					this.dicResposeWaitings.Clear();
				}
				foreach (SmChannel.WaitResult pendingWait in pendingWaits)
				{
					try
					{
						pendingWait.Finish(false, new ObjectDisposedException("handler", "共享内存管道已释放"));
					}
					catch (Exception ex2)
					{
						LogUtils.LogError(ex2);
					}
				}
				SmChannelClosedHandler smChannelClosedHandler = this.closedHandler;
				if (smChannelClosedHandler != null)
				{
					try
					{
						SmChannelClosedArgs e = new SmChannelClosedArgs(this, isManual);
						smChannelClosedHandler(this, e);
					}
					catch (Exception ex)
					{
						LogUtils.LogError(ex);
					}
				}
			}
		}

		/// <summary>
		/// Returns null when nothing is registered; AsyncRead turns that into an error response.
		/// </summary>
		protected virtual ProcessCommandCallback GetCommandProcedure(int command)
		{
			ProcessCommandCallback result;
			lock (this.dicCommandProcedures)
			{
				this.dicCommandProcedures.TryGetValue(command, out result);
			}
			return result;
		}

		protected virtual ProcessMessageCallback GetMessageProcedure(int messageTag)
		{
			ProcessMessageCallback result;
			lock (this.dicMessageProcedures)
			{
				this.dicMessageProcedures.TryGetValue(messageTag, out result);
			}
			return result;
		}

		/// <summary>
		/// The handler is connected before it is stored, and the buffers exist before the first
		/// asynchronous read; each later read is armed by AsyncRead.
		/// </summary>
		public virtual void Connect(bool isServer, string address)
		{
			SmHander smHander = new SmHander(isServer, address, SmChannel.DataBufferSize);
			smHander.Connect();
			this.handler = smHander;
			this.readBuffer = this.handler.CreateDataBuffer();
			this.writeBuffer = this.handler.CreateDataBuffer();
			this.asyncReadCallback = new AsyncSmReadCallback(this.AsyncRead);
			this.handler.AsyncRead(this.readBuffer, this.asyncReadCallback, null);
		}

		public void CheckPeerExist()
		{
			this.handler.CheckPeerExist();
		}

		public bool IsPeerExist()
		{
			return this.handler != null && this.handler.IsPeerExist();
		}

		public static bool IsPeerExist(bool isServer, string address)
		{
			return SmHander.IsPeerExist(isServer, address);
		}

		/// <summary>
		/// Non-positive commands are refused; the channel itself uses -1 for error responses and -2
		/// for close. The entry is registered before sending so a fast response finds it, and it is
		/// removed on any failure. The returned CacheStream holds the reply payload and is not
		/// disposed by AsyncRead.
		/// </summary>
		public Stream Request(int command, Stream argusStream)
		{
			if (command <= 0)
			{
				throw new ArgumentOutOfRangeException("command", string.Format("指令必须大于0（实际值为：{0}）", command));
			}
			int num = this.NewId();
			SmChannel.WaitResult waitResult = new SmChannel.WaitResult(this, num, false, null, null);
			lock (this.dicResposeWaitings)
			{
				this.dicResposeWaitings[num] = waitResult;
			}
			CacheStream result;
			try
			{
				int length = (argusStream == null) ? 0 : ((int)argusStream.Length);
				SmChannel.CommandHeader header = SmChannel.CommandHeader.CreateRequest(num, command, length);
				this.InternalSend(header, argusStream);
				result = waitResult.Wait();
			}
			catch
			{
				lock (this.dicResposeWaitings)
				{
					this.dicResposeWaitings.Remove(num);
				}
				throw;
			}
			return result;
		}

		/// <summary>
		/// The callback runs on the read loop's thread and receives the WaitResult, which is then
		/// passed to EndRequest.
		/// </summary>
		public void BeginRequest(int command, Stream argusStream, AsyncCallback callback, object state)
		{
			if (command <= 0)
			{
				throw new ArgumentOutOfRangeException("command", string.Format("指令必须大于0（实际值为：{0}）", command));
			}
			int num = this.NewId();
			SmChannel.WaitResult value = new SmChannel.WaitResult(this, num, true, callback, state);
			lock (this.dicResposeWaitings)
			{
				this.dicResposeWaitings[num] = value;
			}
			try
			{
				int length = (argusStream == null) ? 0 : ((int)argusStream.Length);
				SmChannel.CommandHeader header = SmChannel.CommandHeader.CreateRequest(num, command, length);
				this.InternalSend(header, argusStream);
			}
			catch
			{
				lock (this.dicResposeWaitings)
				{
					this.dicResposeWaitings.Remove(num);
				}
				throw;
			}
		}

		/// <summary>
		/// Throws if called before completion. Otherwise it rethrows the stored failure, such as a
		/// PeerErrorException or the ObjectDisposedException from close.
		/// </summary>
		public Stream EndRequest(IAsyncResult asyncResult)
		{
			if (!asyncResult.IsCompleted)
			{
				throw new AsyncCallbackException("异步调用未结束！", null);
			}
			SmChannel.WaitResult waitResult = (SmChannel.WaitResult)asyncResult;
			if (!waitResult.IsSuccess)
			{
				throw waitResult.Error;
			}
			return waitResult.Stream;
		}

		/// <summary>
		/// No id is assigned and no reply is expected; the stream must be non-null because its
		/// Length is read.
		/// </summary>
		public void SendMessage(int tag, Stream stream)
		{
			SmChannel.CommandHeader header = SmChannel.CommandHeader.CreateMessage(tag, (int)stream.Length);
			this.InternalSend(header, stream);
		}

		public void Close()
		{
			this.InternalClose(true);
		}

		public void Dispose()
		{
			this.Close();
		}
	}
}
