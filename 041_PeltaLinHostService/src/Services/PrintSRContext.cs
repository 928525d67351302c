/*
 * Holds the state of one print request for the print service's polling loop: the request, its
 * origin device, a creation time used for the three-minute timeout, a pending notification, and a
 * list of per-task records. The task list is guarded by a lock on the context instance, and
 * GetTasks returns a copy. DecreaseTaskTimes in the print service locks the same instance.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.HostService.Services
{
    public class PrintSRContext
    {
        public long Uid { get; set; }
        public string DeviceId { get; set; }
        public DateTime CreateDateTime { get; set; }
        public PrintReceiptRequestModel ReqDto { get; set; }

        public List<PrintSRTask> Tasks { get; set; } = new List<PrintSRTask>();

        public object NotifyData { get; set; }

        public bool ReceiveSuc { get; set; }

        /// <summary>
        /// Starts at 1. The print service lowers it for each delivered task notification and
        /// removes the context once it reaches 0 or below.
        /// </summary>
        public int TaskTimes { get; set; }

        public PrintSRContext(PrintReceiptRequestModel reqDto)
        {
            // The Uid is the key under which the print service stores this context.
            this.Uid = UIdGenerator.CreateNew();
            this.DeviceId = reqDto.FromDeviceId;
            this.ReqDto = reqDto;
            this.CreateDateTime = DateTime.Now;
            TaskTimes = 1;
        }

        public List<PrintSRTask> GetTasks()
        {
            lock (this)
            {
                // Returns a copy, so callers can loop over the tasks while other threads add or
                // remove them.
                return new List<PrintSRTask>(Tasks);
            }
        }

        public void addTask(PrintSRTask task)
        {
            lock (this)
            {
                Tasks.Add(task);
            }
        }

        public void RemoveTask(PrintSRTask task)
        {
            lock (this)
            {
                Tasks.Remove(task);
            }
        }

    }

    public class PrintSRTask
    {
        public long Uid { get; set; }
        public string TaskId { get; set; }
        public bool SendSuc { get; set; }
        public object NotifyData { get; set; }
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// Each task gets a new Uid and its own creation time. NotifyData stays set until the
        /// polling loop delivers it and clears it.
        /// </summary>
        public PrintSRTask(string taskId, bool sendSuc, object notifyData)
        {
            this.Uid = UIdGenerator.CreateNew();
            this.TaskId = taskId;
            this.SendSuc = sendSuc;
            this.NotifyData = notifyData;
            this.CreateDateTime = DateTime.Now;
        }
    }
}
