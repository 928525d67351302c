namespace PeltaLin.ScaleTool
{
    using System.Collections.Generic;
    using PeltaLin.ScaleTool.Models;
    using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

    /// <summary>
    /// Data access for scale rules, download tasks and their products.
    /// </summary>
    public interface IScaleToolRepository
    {
        /// <summary>
        /// 获取传秤路由设置
        /// </summary>
        /// <returns></returns>
        IEnumerable<SyncScaleRule> GetScaleRules();

        /// <summary>
        /// 获取传秤路由所属商品的第一个商品条码
        /// </summary>
        /// <returns></returns>
        Dictionary<long, string> GetScaleRuleItemFirst(long[] ruleUids);

        /// <summary>
        /// 获取秤路由所属商品
        /// </summary>
        /// <returns></returns>
        IEnumerable<ScaleItemProduct> GetScaleRuleProduct(long ruleUid, string entityType);

        /// <summary>
        /// 获取计划任务单列表
        /// </summary>
        /// <returns></returns>
        IEnumerable<ScaleOrderTask> GetOrderTasks(int? executeStatus);

        /// <summary>
        /// 获取计划任务单详情
        /// </summary>
        /// <returns></returns>
        IEnumerable<ScaleItemProduct> GetTaskItemProduct(long orderUid);

        /// <summary>
        /// 获取计划任务所属的秤设备
        /// </summary>
        /// <param name="onlyTaskUid">只获取某一指定任务单</param>
        /// <returns></returns>
        IEnumerable<ScaleToolDeviceSetting> GetOrderTasksToDownload(long onlyTaskUid);

        /// <summary>
        /// 获取计划任务单下载所属的商品
        /// </summary>
        /// <returns></returns>
        List<ProductForBarcodeScaleDto> GetProductForBarcodeScaleDevice(long taskUid, bool isTSDiscountPrice = false);

        /// <summary>
        /// 更新计划任务状态
        /// </summary>
        /// <param name="tasks"></param>
        void UpdateOrderTaskStatus(IEnumerable<ScaleToolDeviceSetting> tasks);

        /// <summary>
        /// 更新秤IP端口
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="ipAddress"></param>
        /// <param name="portNumber"></param>
        void UpdateScaleIpPort(long uid, string ipAddress, string portNumber);
    }
}
