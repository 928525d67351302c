using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PeltaLin.ScaleTool.Models
{
    /// <summary>
    /// Carries out the scale tool's transfer tasks (held in no part; its pieces are: the
    /// repository's due tasks with their scale rule's address and its product list, the barcode
    /// scale devices App maps by manufacturer, the task states the task list shows (1 executed,
    /// 2 failed) and its RefreshTaskAction for one task, and the server's task-status upload).
    /// The main window starts it and passes each finished task to the task list
    /// (MainWindowModel.RefreshTaskAction); it looks for due tasks every half minute.
    /// </summary>
    public class ScaleOrderTaskRunner
    {
        public static ScaleOrderTaskRunner Current { get; } = new ScaleOrderTaskRunner();

        private const int Executed = 1;
        private const int Failed = 2;

        private readonly object running = new object();
        private Timer timer;

        /// <summary>
        /// Told about each task once its result is saved (the main window hands it to the task list).
        /// </summary>
        public Action<ScaleToolDeviceSetting> TaskFinished { get; set; }

        public void Start()
        {
            if (timer == null)
            {
                timer = new Timer(o => RunDueTasks(), null, 0, 30 * 1000);
            }
        }

        /// <summary>
        /// Sends the products of the due tasks (or only of the given task) to their scales and
        /// saves each task's result. Returns the tasks it ran.
        /// </summary>
        public IList<ScaleToolDeviceSetting> RunDueTasks(long onlyTaskUid = 0)
        {
            lock (running)
            {
                var repository = InstanceFactory.Current.GetInstance<IScaleToolRepository>();
                var tasks = repository.GetOrderTasksToDownload(onlyTaskUid).ToList();
                foreach (var task in tasks)
                {
                    Run(repository, task);
                    repository.UpdateOrderTaskStatus(new[] { task });
                    UploadStatus(task);
                    TaskFinished?.Invoke(task);
                }
                return tasks;
            }
        }

        private static void Run(IScaleToolRepository repository, ScaleToolDeviceSetting task)
        {
            string message;
            bool success = false;
            try
            {
                int port;
                int.TryParse(task.PortString, out port);
                task.Port = port;
                // The device is mapped under "BarcodeScaleDevice" + the manufacturer's name, as App maps it.
                var device = InstanceFactory.GetObject<IBarcodeScaleDevice>("BarcodeScaleDevice" + task.DeviceManufacturers.ToString(), false);
                if (device == null)
                {
                    message = "不支持的条码秤品牌".Localize();
                }
                else
                {
                    // priceType 1 sends the special (promotion) prices; operateType 1 clears the scale's PLUs first.
                    var products = repository.GetProductForBarcodeScaleDevice(task.Uid, task.PriceType == 1);
                    var setting = new ScaleDeviceSetting { Uid = task.Uid.ToString(), Ip = task.Ip, Port = task.Port, DeviceType = task.DeviceType };
                    success = device.DownloadPLU(setting, products, out message, task.OperateType == 1);
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("传秤任务执行失败：" + ex);
            }
            task.status = success ? Executed : Failed;
            task.TransferMessage = success ? "" : message;
            task.finishedDatetime = DateTime.Now;
        }

        private static void UploadStatus(ScaleToolDeviceSetting task)
        {
            try
            {
                string msg;
                var service = InstanceFactory.GetObject<IScaleToolService>();
                service?.UploadUpdateSelfServiceOrderStatus(new UpdateScaleSyncOrderTaskStatusRequestModel
                {
                    taskUid = task.Uid.ToString(),
                    status = task.status,
                    finishedDatetime = task.finishedDatetime ?? DateTime.Now,
                }, out msg);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("传秤任务状态上传失败：" + ex);
            }
        }
    }
}
