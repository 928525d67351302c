using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One number shown on the queue-number TV, with how long it stays in the preparing and
    /// waiting-to-collect lists.
    /// </summary>
    [Serializable]
    public class TvMarkVoModel
    {
        /// <summary>
        /// 号码
        /// </summary>
        public string numberName { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string orderType { get; set; }

        /// <summary>
        /// 单据来源
        /// </summary>
        public string orderSource { get; set; }

        /// <summary>
        /// 计餐类型
        /// </summary>
        public int? deliveryType { get; set; }

        /// <summary>
        /// 备货停留时间
        /// </summary>
        public int prepareTvMarkNoStayTime { get; set; }

        /// <summary>
        /// 取货停留时间
        /// </summary>
        public int waitGetTvMarkNoStayTime { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public string dateTime { get; set; }

    }

    /// <summary>
    /// Full state pushed to a queue-number TV screen: the called number, the waiting and preparing
    /// lists, and display options.
    /// </summary>
    [Serializable]
    public class TVModel
    {
        /// <summary>
        /// 号码
        /// </summary>
        public string numberName { get; set; }

        /// <summary>
        /// 叫号信息
        /// </summary>
        public string callMsg { get; set; }

        /// <summary>
        /// 待取餐号码
        /// </summary>
        public List<string> waitGetNumber { get; set; }

        /// <summary>
        /// 备餐号码
        /// </summary>
        public List<string> prepareNumber { get; set; }

        /// <summary>
        /// 待取餐列表可见
        /// </summary>
        public bool isShowWaitGetNumber { get; set; }

        /// <summary>
        /// 是否展示媒体
        /// </summary>
        public bool isShowVideo { get; set; }

        /// <summary>
        /// 1－普通操作
        /// 2－重播上一个			使用号码字段
        /// 3－清空								无使用号码字段
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// Carried with each screen update.
        /// </summary>
        public string serialNumber { get; set; }

        /// <summary>
        /// 号码字体大小
        /// </summary>
        public long? numberTextSize { get; set; }
        /// <summary>
        /// 特定展示叫号信息
        /// </summary>
        public int notificationForTvIndex { get; set; }

        /// <summary>
        /// 号码是否滚动
        /// </summary>
        public bool isNumberScroll { get; set; }

        /// <summary>
        /// 叫号号码
        /// </summary>
        public TvMarkVoModel callTvMarkVo { get; set; }

        /// <summary>
        /// 待取
        /// </summary>
        public List<TvMarkVoModel> waitTvMarkVoList { get; set; }

        /// <summary>
        /// 备餐
        /// </summary>
        public List<TvMarkVoModel> prepareTvMarkVoList { get; set; }


    }
}
