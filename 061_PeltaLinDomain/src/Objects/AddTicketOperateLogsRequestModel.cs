using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Upload batch of ticket operation logs.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 新增单据日志 同步请求模型
    /// </summary>
    public class AddTicketOperateLogsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 操作日志集
        /// </summary>
        public IEnumerable<TicketOperateLog> operateLogs { get; set; }
    }

    /// <summary>
    /// Record of a sell-off clear; optType 1 is normal, 2 is forced; clearSource 1 is manual, 2 is
    /// pending stock.
    /// </summary>
    [Serializable]
    public class SellOffOperateLog : BaseApiModel
    {
        /// <summary>
        /// 管理员密码
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 操作类型，1：常规处理，2：强制处理
        /// </summary>
        public int optType { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public string optTime { get; set; }

        /// <summary>
        /// 清理原因，客户端检索暂用关键词录入
        /// 待售库存清理——》清理原因默认录入“待售库存清理”
        /// Wifi吧点菜归零——》清理原因默认录入“WIFI点菜归零”
        /// 发布活动时点菜归零功能——》清理原因默认录入“点菜归零”
        /// </summary>
        public string clearReason { get; set; }

        /// <summary>
        /// 清理来源
        /// 1：手动
        /// 2：待售库存
        /// </summary>
        public int clearSource { get; set; }

        /// <summary>
        /// 清理数量按菜品归零
        /// </summary>
        public List<SellOffProduct> productList { get; set; }
    }

    /// <summary>
    /// Product and the quantity cleared to zero for it.
    /// </summary>
    [Serializable]
    public class SellOffProduct
    {
        /// <summary>
        /// 服务器端产品UID
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 归零数量
        /// </summary>
        public decimal clearNum { get; set; }
    }
}
