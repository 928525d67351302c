/*
 * Queues print jobs for USB printers and runs them on at most four background threads. Each device
 * path has one UsbPrintWork, and one thread at a time works through that device's queue.
 * CheckAddWork lists device paths through SetupAPI and picks the matching ones, then InnerAddWork
 * adds a job to that path's UsbPrintWork, creating it when CheckHandleValid passes. Works without
 * a thread get one while fewer than MaxThreadCount threads exist. A thread whose work empties
 * takes any unassigned work and exits when none is left. listLock guards all lists, and a 5 s
 * timer aborts items running over 15 s and disposes itself after a minute with no threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
	/// <summary>
	/// 打印工作者
	/// </summary>
	public static partial class UsbPrintWorkManager
	{
		const int MaxThreadCount = 4;
		/// <summary>
		/// After this long with no live threads, CheckWorkTimeout disposes the timer.
		/// </summary>
		const int CheckTimerTimeout = 60 * 1000;
		/// <summary>
		/// An item running longer than this has its thread aborted by CheckWorkTimeout.
		/// </summary>
		const int WorkItemExecTimeout = 15 * 1000;
		/// <summary>
		/// Both the total time a caller waits for its jobs and the timer period.
		/// </summary>
		const int WaitForFinishedTimeout = 5 * 1000;
		const string ErrorMsgHead = "USB打印异常：";

		/// <summary>
		/// Guards workList, threadList, each UsbPrintWork's item queue and RunningThread
		/// assignments.
		/// </summary>
		private static object listLock = new object();
		/// <summary>
		/// One UsbPrintWork per device path that has queued or running jobs; DoPrint removes it
		/// when its queue is empty.
		/// </summary>
		private static LinkedList<UsbPrintWork> workList = new LinkedList<UsbPrintWork>();
		private static Timer checkTimer;
		/// <summary>
		/// Last tick when threads existed; used to decide when to retire the idle timer.
		/// </summary>
		private static int checkTimerLastTicks;
		private static LinkedList<Thread> threadList = new LinkedList<Thread>();
		private static ParameterizedThreadStart threadCallback = ThreadExecute;

		/// <summary>
		/// 解析设备的vidpid
		/// </summary>
		/// <param name="devicePath"></param>
		/// <returns></returns>
		private static string ParseVidPid(string devicePath)
		{
			const StringComparison strCmp = StringComparison.OrdinalIgnoreCase;
			int devicePathLen = devicePath.Length;
			const string vidHead = "VID_";
			const string pidHead = "PID_";

			int vidpos = devicePath.IndexOf(vidHead, strCmp);
			if (vidpos >= 0 && vidpos + 8 <= devicePathLen)
			{
				var vid = devicePath.Substring(vidpos, 8);
				int pidpos = devicePath.IndexOf(pidHead, strCmp);
				if (pidpos >= 0 && pidpos + 8 <= devicePathLen)
				{
					var pid = devicePath.Substring(pidpos, 8);
					return vid + "&" + pid;
				}
			}

			return null;
		}

		//线程过程。
		private static void ThreadExecute(object state)
		{
			UsbPrintWork work = (UsbPrintWork)state;
			Thread callingThread = Thread.CurrentThread;

			do
			{
				// 执行打印工作内容
				work.DoPrint();

				// 如果返回，那么继续执行，哪个现在没有在打印，那么就继续执行；否则退出线程
				work = null;
				lock (listLock)
				{
					if (workList.Count > 0)
					{
						foreach (UsbPrintWork ipw in workList)
						{
							if (ipw.RunningThread == null)
							{
								ipw.RunningThread = callingThread;
								work = ipw;
								break;
							}
						}
					}

					if (work == null)
					{
						// 退出当前线程
						for (var cur = threadList.First; cur != null; cur = cur.Next)
						{
							if (cur.Value == callingThread)
							{
								threadList.Remove(cur);
								break;
							}
						}
					}
				}

				// 如果没有找到可以工作的对象，那么线程就退出
			} while (work != null);
		}

		/// <summary>
		/// 内部添加工作项目
		/// </summary>
		/// <param name="waitForFinished"></param>
		/// <param name="vidpid"></param>
		/// <param name="devicePath"></param>
		/// <param name="printCallback"></param>
		/// <param name="state"></param>
		/// <param name="releaseAfterFinished"></param>
		/// <param name="workItem"></param>
		/// <returns></returns>
		private static bool InnerAddWork(bool waitForFinished, string vidpid, string devicePath, DoUsbPrintCallback printCallback, object state, bool releaseAfterFinished, out UsbPrintWorkItem workItem)
		{
			int addedWork = 0;
			UsbPrintWork work = null;

			lock (listLock)
			{
				foreach (UsbPrintWork uw in workList)
				{
					if (uw.DevicePath.Equals(devicePath, StringComparison.OrdinalIgnoreCase))
					{
						work = uw;
						break;
					}
				}

				if (work == null)
				{
					work = new UsbPrintWork(vidpid, devicePath);
					if (work.CheckHandleValid())
					{
						workList.AddLast(work);
						addedWork = 1;
					}
					else
						addedWork = -1;
				}

				if (addedWork >= 0)
				{
					workItem = work.AddWork(waitForFinished, printCallback, state, releaseAfterFinished);
				}
				else
					workItem = null;
			}

			return addedWork > 0;
		}

		/// <summary>
		/// 移除
		/// </summary>
		/// <param name="uw"></param>
		private static void InnerRemoveWork(UsbPrintWork uw)
		{
			for (var cur = workList.First; cur != null; cur = cur.Next)
			{
				if (cur.Value == uw)
				{
					uw.RunningThread = null;
					workList.Remove(cur);
					break;
				}
			}
		}

		private static void LogError(string message, Exception ex)
		{
			LoggerFactory.GetLogger().ErrorAsync(message, ex);
		}

		private static void LogInfo(string message)
		{
			LoggerFactory.GetLogger().InfoAsync(message);
		}

		public static bool CheckAddWork(bool waitForFinished, string deviceId, string deviceFullPath, DoUsbPrintCallback printCallback, object state, List<string> ignoreDevicePaths)
		{
			return CheckAddWork(waitForFinished, deviceId, deviceFullPath, printCallback, state, false, ignoreDevicePaths);
		}

		static List<string> GetDevicePath(List<string> ignoreDevicePaths)
		{
			List<string> devicesArrays = new List<string>();
			var deviceInterfaceDetails = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid, null);
			if (deviceInterfaceDetails != null && deviceInterfaceDetails.Length > 0)
			{
				devicesArrays.AddRange(deviceInterfaceDetails.ToList());
			}

			var deviceInterfaceDetail = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbDeviceInterfaceClassGuid, null);
			if (deviceInterfaceDetail != null && deviceInterfaceDetail.Length > 0)
			{
				// The second interface class only adds devices not already found through the
				// first, compared after GetPath strips both class GUIDs. If the first class found
				// nothing, the second list is taken whole.
				if (devicesArrays.Count > 0)
				{
					foreach (var path in deviceInterfaceDetail)
					{
						if (!string.IsNullOrEmpty(path))
						{
							var pg = GetPath(path);
							if (!devicesArrays.Any(T => GetPath(T).Contains(pg)))
							{
								devicesArrays.Add(path);
							}
						}
					}
				}
				else
					devicesArrays.AddRange(deviceInterfaceDetail);
			}

			if (devicesArrays.Any() && ignoreDevicePaths != null &&
				ignoreDevicePaths.Any())
			{
				foreach (var ignoreDevicePath in ignoreDevicePaths)
				{
					// Only the first match per ignore entry is removed.
					var ignoreDevice = devicesArrays.FirstOrDefault(T => T.IndexOf(ignoreDevicePath, StringComparison.OrdinalIgnoreCase) >= 0);
					if (!string.IsNullOrEmpty(ignoreDevice))
					{
						devicesArrays.Remove(ignoreDevice);
					}

				}

			}

			return devicesArrays;
		}

		/// <summary>
		/// Lower-cases the path and strips both interface class GUID suffixes so paths from the two
		/// classes can be compared.
		/// </summary>
		static string GetPath(string devicePath)
		{
			if (string.IsNullOrEmpty(devicePath))
			{
				return "";
			}
			return devicePath.ToLower().Replace("#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}", "")
				.Replace("#{a5dcbf10-6530-11d2-901f-00c04fb951ed}", "");
		}
		/// <summary>
		/// With an empty deviceId, every path with a VID/PID gets a job; otherwise only the first
		/// path containing deviceId, or deviceFullPath when that path is listed, gets one. Returns
		/// true if at least one job was queued. With waitForFinished it then waits up to 5 s in
		/// total for those jobs.
		/// </summary>
		public static bool CheckAddWork(bool waitForFinished, string deviceId, string deviceFullPath, DoUsbPrintCallback printCallback, object state, bool releaseAfterFinished, List<string> ignoreDevicePaths)
		{
			bool addState = false;

			var devicesArrays = GetDevicePath(ignoreDevicePaths);

			if (devicesArrays != null && devicesArrays.Count > 0)
			{
				// True when deviceId is empty, which sends the job to every listed device.
				bool specifyVidPid = string.IsNullOrEmpty(deviceId);
				string vidpid = deviceId;
				if (!string.IsNullOrEmpty(deviceFullPath))
				{
					// MSTest测试需要去掉这些以防止InnerAddWork时匹配失败异常
					deviceFullPath = deviceFullPath.Replace("#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}", "");

					// 如果devicesArrays中包括这个路径，那么要求只搜索这个USB设备
					if (devicesArrays.Any(T => T.IndexOf(deviceFullPath, StringComparison.OrdinalIgnoreCase) >= 0))
					{
						vidpid = deviceFullPath;
					}
				}

				if (!specifyVidPid && string.IsNullOrEmpty(vidpid))
				{
					return addState;
				}

				UsbPrintWorkItem workItem = null;
				List<UsbPrintWorkItem> waitingWorks = null;
				bool addedTask = false;
				foreach (var vItem in devicesArrays)
				{
					if (!string.IsNullOrEmpty(vItem))
					{
						if (specifyVidPid)
						{
							//查找vidpid
							vidpid = ParseVidPid(vItem);
							if (string.IsNullOrEmpty(vidpid))
							{
								//vidpid不是合法的USB设备
								continue;
							}
						}
						LoggerFactory.GetLogger().Info("vidpid:" +vidpid+",开始打印！");
						// In single-device mode the path must contain vidpid; the first such path
						// ends the loop.
						if (specifyVidPid || vItem.IndexOf(vidpid, StringComparison.OrdinalIgnoreCase) >= 0)
						{
							string vidpid2 = vidpid;
							if (InnerAddWork(waitForFinished, vidpid2, vItem, printCallback, state, releaseAfterFinished, out workItem))
							{
								addedTask = true;
							}

							if (!addState && workItem != null)
								addState = true;

							// Broadcast mode keeps every queued item to wait on; single mode stops
							// at the first match and logs the path when its handle check failed.
							if (specifyVidPid)
							{
								if (waitForFinished && workItem != null)
								{
									if (waitingWorks == null)
										waitingWorks = new List<UsbPrintWorkItem>();
									waitingWorks.Add(workItem);
								}

							}
							else
							{
								if (workItem != null)
									break;
								LogInfo(ErrorMsgHead + vItem + "不是合法的打印设备。");
								break;
							}
						}
					}

				}//添加到等待队列中，然后发起打印线程

				if (addedTask)
				{
					//为待打印的联机分配线程。
					List<UsbPrintWork> addedWorks = null;
					int availableThreadCount;
					bool startTimer;
					lock (listLock)
					{
						// New threads are made for unassigned works until MaxThreadCount. Example:
						// with 3 threads running and 2 new works, one gets a thread and the other
						// waits for a thread to pick it up in ThreadExecute.
						availableThreadCount = threadList.Count;
						int oldThreadCount = availableThreadCount;
						// 检查正在工作中的线程是否超过最大允许数目
						if (availableThreadCount < MaxThreadCount)
						{
							// 未满，需要创建线程
							foreach (UsbPrintWork iw in workList)
							{
								if (iw.RunningThread == null)
								{
									// 新建一个线程
									Thread thread = new Thread(threadCallback);
									iw.RunningThread = thread;
									threadList.AddLast(thread);

									if (addedWorks == null)
										addedWorks = new List<UsbPrintWork>();
									addedWorks.Add(iw);
									if (++availableThreadCount == MaxThreadCount)
										break;
								}
							}
						}

						// The timer is needed only when this call raised the thread count from 0.
						startTimer = oldThreadCount == 0 && threadList.Count > 0;
					}

					// 释放线程
					if (addedWorks != null)
					{
						// 检查是否需要启动超时量取时钟，该时钟5秒超时一次。
						if (startTimer && checkTimer == null)
						{
							Timer newTimer = new Timer(CheckWorkTimeout, null, WaitForFinishedTimeout, WaitForFinishedTimeout);
							// CompareExchange lets only one racing caller install its timer; the
							// other disposes its own.
							if (Interlocked.CompareExchange(ref checkTimer, newTimer, null) == null)
							{
								checkTimerLastTicks = Environment.TickCount;
							}
							else
								newTimer.Dispose();
						}

						foreach (UsbPrintWork work in addedWorks)
						{
							// Threads start after listLock is released, each with the work
							// assigned to it above.
							work.RunningThread.Start(work);
						}
					}
				}

				//等待打印完成
				if (waitForFinished)
				{
					if (waitingWorks != null)
					{
						// 等待打印完成，目前最多等待5秒钟打印，如果再不能打印，那么就放弃.
						int waitEnd = Environment.TickCount + WaitForFinishedTimeout;
						foreach (UsbPrintWorkItem waitingWork in waitingWorks)
						{
							int overTickcount = waitEnd - Environment.TickCount;
							if (overTickcount <= 0)
								break;

							if (!waitingWork.IsFinished)
							{
								lock (waitingWork.InvokeLockObj)
								{
									// Rechecked under the lock because Invoke sets IsFinished
									// before taking the lock to pulse, so a finish between the two
									// checks is not missed.
									if (!waitingWork.IsFinished)
										Monitor.Wait(waitingWork.InvokeLockObj, overTickcount);
								}
							}
						}
					}
					else if (workItem != null && !workItem.IsFinished)
					{
						// 等待打印完成，目前最多等待5秒钟打印，如果再不能打印，那么就放弃.
						lock (workItem.InvokeLockObj)
						{
							if (!workItem.IsFinished)
								Monitor.Wait(workItem.InvokeLockObj, WaitForFinishedTimeout);
						}
					}
				}

			}

			return addState;
		}

		/// <summary>
		/// Under listLock it collects works whose item has run over 15 s and decides whether to
		/// retire the timer; outside the lock it aborts those threads and disposes the timer. The
		/// timer is cleared only after more than a minute with no threads, through CompareExchange
		/// so that one callback disposes it.
		/// </summary>
		private static void CheckWorkTimeout(object state)
		{
			// 检查是否有被卡死的，卡死超过15秒的，就需要终止
			List<UsbPrintWork> abortedWork = null;
			int curTicks = Environment.TickCount;
			Timer target = null;
			lock (listLock)
			{
				foreach (UsbPrintWork work in workList)
				{
					if (work.CanAbortItem(curTicks))
					{
						if (abortedWork == null)
							abortedWork = new List<UsbPrintWork>();
						abortedWork.Add(work);
					}
				}

				if (threadList.Count > 0)
				{
					checkTimerLastTicks = curTicks;
				}
				else
				{
					// 判断checkTimer是否超时，如果超时一分钟，那么就清除定时器
					if (curTicks - checkTimerLastTicks > CheckTimerTimeout)
					{
						target = checkTimer;
						if (target != null && Interlocked.CompareExchange(ref checkTimer, null, target) != target)
							target = null;
					}
				}
			}

			if (abortedWork != null)
			{
				foreach (UsbPrintWork work in abortedWork)
				{
					work.CheckAbortItem(curTicks);
				}
			}

			if (target != null)
			{
				target.Dispose();
			}
		}

		/// <summary>
		/// 释放托管对象
		/// </summary>
		/// <param name="obj"></param>
		private static void ReleaseObject(object obj)
		{
			IDisposable idis = obj as IDisposable;
			if (idis != null)
			{
				try
				{
					idis.Dispose();
				}
				catch (Exception ex)
				{
					LogError(ErrorMsgHead + ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// 打印工作个任务
		/// </summary>
		partial class UsbPrintWork : IUsePrintArgs
		{
			string key;
			string devicePath;										// USB设备的路径
			SafeFileHandle fileHandle;
			LinkedList<UsbPrintWorkItem> works = new LinkedList<UsbPrintWorkItem>();
			FileStream stream;							// USB设备的写入流
			Thread runningThread;		// 当前打印该key任务需要的线程
			// 当线程开始执行时，记录当前线程执行的时间，否则为0
			private int itemStartTicks = 0;

			public UsbPrintWork(string key, string devicePath)
			{
				this.key = key;
				this.devicePath = devicePath;
			}

			/// <summary>
			/// itemStartTicks of 0 means no item is running.
			/// </summary>
			public bool CanAbortItem(int curTicks)
			{
				// 检查当前任务是否执行超过15秒
				return itemStartTicks != 0 && (curTicks - itemStartTicks) > WorkItemExecTimeout;
			}

			/// <summary>
			/// Claims the abort by lowering itemStartTicks by 1000 with CompareExchange, so that it
			/// acts only if the item has not reset the value first; after Abort it sets 0 only if
			/// DoPrint has not already done so. Example: start 10000, now 26000; 16000 &gt; 15000,
			/// so it stores 9000 and aborts.
			/// </summary>
			public void CheckAbortItem(int curTicks)
			{
				Thread th = runningThread;

				if (th != null)
				{
					int startTicks = itemStartTicks;
					if (startTicks != 0 && (curTicks - startTicks) > WorkItemExecTimeout &&
						Interlocked.CompareExchange(ref itemStartTicks, startTicks - 1000, startTicks) == startTicks)
					{
						try
						{
							th.Abort();
						}
						catch { }
						Interlocked.CompareExchange(ref itemStartTicks, 0, startTicks - 1000);
					}
				}
			}

			public string Key
			{
				get { return key; }
			}

			public string DevicePath
			{
				get { return devicePath; }
			}

			/// <summary>
			/// Created on first use from the device handle and kept until DoPrint ends.
			/// </summary>
			public FileStream Stream
			{
				get
				{
					if (stream == null)
					{
						CheckHandleValid();
						stream = new FileStream(fileHandle, FileAccess.Write);

					}

					return stream;
				}
			}

			public SafeFileHandle Handle
			{
				get
				{
					CheckHandleValid();
					return fileHandle;
				}
			}

			public Thread RunningThread
			{
				get { return this.runningThread; }
				set { runningThread = value; }
			}

			/// <summary>
			/// Items a caller waits for go to the front of the queue, others to the back.
			/// </summary>
			public UsbPrintWorkItem AddWork(bool waitForFinished, DoUsbPrintCallback callback, object state, bool releaseAfterFinished)
			{
				UsbPrintWorkItem uw;
				lock (listLock)
				{
					uw = new UsbPrintWorkItem(callback, state, releaseAfterFinished, waitForFinished);
					if (waitForFinished)
					{
						// 指定了等待打印完成的标志
						this.works.AddFirst(uw);
					}
					else
						this.works.AddLast(uw);
				}

				return uw;
			}

			// 执行打印任务
			internal void DoPrint()
			{
				for (;;)
				{
					//检查是否有打印工作
					UsbPrintWorkItem work;
					lock (listLock)
					{
						if (works.Count > 0)
						{
							work = works.First.Value;
							works.RemoveFirst();
						}
						else
							work = null;
					}

					if (work != null)
					{
						// 记录开始时间
						int startTicks = Environment.TickCount;
						// 为了区分这个值指示当前任务还没有开始，因此将0给替换成了1
						if (startTicks == 0)
							startTicks = 1;

						// The outer try calls ResetAbort, so an abort from CheckAbortItem ends
						// only the current item and the thread goes on with the queue.
						try
						{

							// 执行打印任务，如果有异常，那么需要释放任务（只是这个才重新分配，并不会断线！）
							try
							{
								// Publishing the start tick lets CheckWorkTimeout see this item.
								itemStartTicks = startTicks;
								work.Invoke(this);
								if (stream != null)
								{
									//纠正,长短长问题,Stream 或 FileHandle 任意一个关闭后,其他的将会丢失数据长度。
									stream.Flush();

								}

								// 如果任务已被标记为超时，那么再等待500毫秒
								if (Interlocked.CompareExchange(ref itemStartTicks, 0, startTicks) < startTicks)
								{
									// Reached when CompareExchange returned less than startTicks,
									// meaning CheckAbortItem lowered it by 1000 to mark an abort.
									Thread.Sleep(500);
								}
							}
							catch (ThreadAbortException)
							{
								//时间超过15秒强制终止线程
							}
							catch (Exception ex)
							{
								bool error = true;
								if (ex is IOException)
								{
									// 偷偷的读取HResult的值（.NET2不能读取，需要通过上层读取，这里就直接通过反射将值拿出来了）
									FieldInfo hrField = typeof(Exception).GetField("_HResult");
									// One specific HResult on an IOException is not logged; the
									// item still counts as done.
									if (hrField != null && ((int)hrField.GetValue(ex)) == -2147024895)
									{
										// 该错误忽略
										error = false;
									}
								}

								if (error)
									LogError(ErrorMsgHead + ex.Message, ex);

								// 为了防止死机，打印出现异常后再等待500毫秒
								if (Interlocked.CompareExchange(ref itemStartTicks, 0, startTicks) < startTicks)
								{
									Thread.Sleep(500);
								}
							}
						}
						catch (ThreadAbortException)
						{
							//时间超过15秒强制终止线程
							Thread.ResetAbort();
						}

						// 继续干活
						continue;
					}

					// 如果返回，说明没有要处理的任务，这时候需要判断是否打印工作已经完成（作一次确定的判断）
					bool finished = false;
					lock (listLock)
					{
						if (works.Count == 0)
						{
							// 如果没有打印任务，需要从打印队列中删除队列（认为打印工作已经结束了）
							InnerRemoveWork(this);
							finished = true;
						}
					}

					// 队列为空，退出当前函数
					if (finished)
						break;
				}

				// 释放资源
				ReleaseObject(stream);
				// Disposed after the stream that wraps it.
				ReleaseObject(fileHandle);
			}
		}

		/// <summary>
		/// 打印工作项目
		/// </summary>
		class UsbPrintWorkItem
		{
			/// <summary>
			/// Monitor that CheckAddWork waits on and that Invoke pulses for items queued with
			/// waitForFinished.
			/// </summary>
			public readonly Object InvokeLockObj = new Object();
			DoUsbPrintCallback callback;
			object state;
			bool notifyAfterFinished;
			bool isFinished;
			bool releaseAfterFinished;

			public UsbPrintWorkItem(DoUsbPrintCallback callback, object state, bool releaseAfterFinished, bool notifyAfterFinished)
			{
				this.callback = callback;
				this.state = state;
				this.releaseAfterFinished = releaseAfterFinished;
				this.notifyAfterFinished = notifyAfterFinished;
			}

			/// <summary>
			/// Marking the item finished and waking waiters happen in finally, so waiters are
			/// released even when the callback throws or is aborted.
			/// </summary>
			public void Invoke(IUsePrintArgs args)
			{
				try
				{
					callback(args, state);
				}
				finally
				{
					// 设置完成
					this.isFinished = true;

					// 如果指定通知，则通知这个对象
					if (this.notifyAfterFinished)
					{
						lock (InvokeLockObj)
						{
							Monitor.PulseAll(InvokeLockObj);
						}
					}
				}
			}

			public bool ReleaseAfterFinished
			{
				get { return releaseAfterFinished; }
			}

			public bool IsFinished
			{
				get { return isFinished; }
			}
		}
	}
}
