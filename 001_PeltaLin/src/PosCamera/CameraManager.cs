/*
 * Keeps one shared camera device per device string and runs periodic maintenance on them.
 * GetDevice creates devices on demand, numbers them, and starts a half-second timer whose callback
 * asks the devices to check whether they need a reset. The device table doubles as its own lock.
 * ReleaseDevices empties the table and hands the devices and the log timer to
 * SysUtils.ReleaseObject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using DevExpress.Data.Camera;
using PeltaLin.Camera;

namespace PosCamera {
    public class CameraManager {

        /// <summary>
        /// Keys match case-insensitively, so device strings differing only in case share one
        /// device.
        /// </summary>
        private static Dictionary<string, CameraDeviceBase> dicDevices = new Dictionary<string, CameraDeviceBase>(StringComparer.OrdinalIgnoreCase);
        private static object checkTimerLock = new object();
        private static Timer logTimer;
        private static Timer checkResetTimer;

        private static void OnLogInterval(object state) {
            StringBuilder strBuilder = null;
            
            lock (dicDevices) {
                foreach (var kvp in dicDevices) {
                    if (kvp.Value.IsRunning) {
                        if (strBuilder == null)
                            strBuilder = new StringBuilder();

                        // Reports ResetWriteCounter's return value for each running device;
                        // stopped devices are skipped, and nothing is logged if none run.
                        strBuilder.AppendFormat("摄像头（Id:{0}）的数据写入内存次数：{1}；", kvp.Value.Id, kvp.Value.ResetWriteCounter());
                    }
                }

            }
            if (strBuilder != null) {
                Comm.LogUtils.LogInfo(strBuilder.ToString());
            }
        }

        private static void CheckLogTimer() {
            if (logTimer == null) {
                // First fires after one minute, then every ten minutes.
                logTimer = new Timer(OnLogInterval, null, 60000, 600000);
            }
        }

        private static void CheckCameraResetTimer() {
            if (checkResetTimer == null) {
                // First check after one second, then every 500 ms; it is called under the
                // dicDevices lock, so one timer is created.
                checkResetTimer = new Timer(OnCheckCameraReset, null, 1000, 500);
                Comm.LogUtils.LogInfo("启动摄像头卡顿检查。。。");
            }
        }
        static int lastCheckTicks;
        private static void OnCheckCameraReset(object state) {
            try {
                // TryEnter skips this tick if a previous callback is still running, since timer
                // callbacks can overlap on pool threads.
                if (Monitor.TryEnter(checkTimerLock)) {
                    try {
                        if (lastCheckTicks == 0 || Environment.TickCount - lastCheckTicks > 300) {
                            List<CameraDeviceBase> deviceList = new List<CameraDeviceBase>();
                            lock (dicDevices) {
                                foreach (var kvp in dicDevices) {
                                    deviceList.Add(kvp.Value);
                                }
                            }
                            if (deviceList.Count > 0) {
                                foreach (var device in deviceList) {
                                    // Devices are called outside the table lock, so a slow
                                    // CheckReset does not block GetDevice.
                                    device.CheckReset();
                                }
                            }
                            var tick = Environment.TickCount;
                            // TickCount can be 0, which would read as no check yet, so it is moved
                            // to 1.
                            if (tick == 0)
                                tick = 1;

                            lastCheckTicks = tick;
                        }
                    } finally {
                        Monitor.Exit(checkTimerLock);
                    }
                }
            } catch (Exception ex) {
                // Catching here keeps an exception from escaping the timer callback on a
                // thread-pool thread.
                Comm.LogUtils.LogError(ex);
            }
        }

        public static CameraDeviceBase GetDevice(string info)
        {
            CameraDeviceBase device;
            string addInfo = null;
            lock (dicDevices) {
                if (!dicDevices.TryGetValue(info, out device)) {
                    // Ids follow the table size at creation: the third new device string gets Id
                    // 3, and after ReleaseDevices clears the table, numbering restarts at 1.
                    int nId = dicDevices.Count + 1;
                    CameraDeviceInfo camInfo = new CameraDeviceInfo(info);
                    dicDevices[info] = device = new CameraDeviceBase(nId, camInfo);
                    addInfo = string.Format("添加摄像头设备（Id:{0}, Name:{1}, MonikerString:{2}）", nId, camInfo.Name, camInfo.MonikerString);

                    // 摄像头重置检查函数
                    CheckCameraResetTimer();
                }
            }

            if (addInfo != null) {
                Comm.LogUtils.LogInfo(addInfo);
            }

            return device;
        }

        /// <summary>
        /// 关闭所有的摄像头
        /// </summary>
        public static void ReleaseDevices() {
            // Devices and the log timer are taken out and the table cleared under the lock, then
            // released outside it so release work does not hold up other callers.
            List<CameraDeviceBase> devices = new List<CameraDeviceBase>();
            Timer logTimerCopy = null;
            lock (dicDevices) {
                foreach (var kvp in dicDevices) {
                    devices.Add(kvp.Value);
                }
                dicDevices.Clear();
                logTimerCopy = logTimer;
                logTimer = null;
            }
            foreach (var dev in devices) {
                SysUtils.ReleaseObject(dev);
            }
            SysUtils.ReleaseObject(logTimerCopy);

            Comm.LogUtils.LogInfo("释放所有的摄像头设备。");
        }

    }
}
