namespace PeltaLin.Domain.Log.TraceLog
{
    /// <summary>
    /// 业务痕迹基础字段（对应数据库 trace 的 biz_data）。
    /// </summary>
    public class TraceBizDataBase
    {
        /// <summary>
        /// 线上订单号（前端订单）。
        /// </summary>
        public string WebOrderNo { get; set; }

        /// <summary>
        /// 收银工作簿业务号（本地挂单号）。
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 期望字段：业务结果（success / business_error / exception）。
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// 触发来源（自动轮询 / 用户操作 / 其他调用来源）。
        /// </summary>
        public string TriggerSource { get; set; }

        /// <summary>
        /// 操作人 UID。
        /// </summary>
        public long? OperatorUid { get; set; }

        /// <summary>
        /// 页面模块（预留，未识别时可留空）。
        /// </summary>
        public string UiPage { get; set; }

        /// <summary>
        /// 动作描述（短动词优先）。
        /// </summary>
        public string UiAction { get; set; }

        /// <summary>
        /// 触发控件（预留，未识别时可留空）。
        /// </summary>
        public string UiControl { get; set; }

        /// <summary>
        /// 入口方式（预留，未识别时可留空）。
        /// </summary>
        public string EntryMethod { get; set; }

        /// <summary>
        /// 业务耗时（毫秒）。
        /// </summary>
        public ulong? Cost { get; set; }
    }

    /// <summary>
    /// WebOrder 业务痕迹字段（对应数据库 trace 的 biz_data）。
    /// </summary>
    public class WebOrderTraceBizData : TraceBizDataBase
    {
        /// <summary>
        /// 线上订单来源（小程序 / 外卖）。
        /// </summary>
        public string OrderSource { get; set; }

        /// <summary>
        /// 状态变更前（state_before）。
        /// </summary>
        public int? StateBefore { get; set; }

        /// <summary>
        /// 状态变更后（state_after）。
        /// </summary>
        public int? StateAfter { get; set; }

        /// <summary>
        /// 配置键（仅配置类接口使用）。
        /// </summary>
        public string ConfigKey { get; set; }

        /// <summary>
        /// 配置值（仅配置类接口使用）。
        /// </summary>
        public string ConfigValue { get; set; }
    }
}
