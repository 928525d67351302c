using System;
using ProtoBuf;

namespace PeltaLin.Domain.Objects.DataReport
{
    /// <summary>
    /// 打印任务实体的数据上报实体
    /// </summary>
    public class PrintTaskDataReportModel
    {
        /// <summary>
        /// 打印任务id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 打印任务的类型
        /// </summary>
        public string PrintAction { get; set; }

        /// <summary>
        /// 打印任务的重试次数
        /// </summary>
        public int RetryTimes { get; set; }

        /// <summary>
        /// 打印任务添加到队列中的时间
        /// </summary>
        public DateTime AddQueueTime { get; set; }

        /// <summary>
        /// 打印任务自动选择的打印机（打印的设备）名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 打印任务的商品列表
        /// </summary>
        public string ProductInfo { get; set; }

        /// <summary>
        /// 打印任务的桌台信息（PCC版打印）
        /// </summary>
        public string TableInfo { get; set; }
        /// <summary>
        /// 打印任务的语音播报信息
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// 打印任务的语音播报地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 打印任务的语音播报音色
        /// </summary>
        public string DriverName { get; set; }
    }
}
