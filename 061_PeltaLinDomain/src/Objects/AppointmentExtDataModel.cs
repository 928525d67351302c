using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单中extData的解析Model
    /// </summary>
    [Serializable]
    public class AppointmentExtDataModel
    {
        /// <summary>
        /// 宠物UId
        /// </summary>
        public string petUid { get; set; }
        /// <summary>
        /// 宠物名称
        /// </summary>
        public string petName { get; set; }
        /// <summary>
        /// 宠物类型
        /// </summary>
        public string petType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 服务
        /// </summary>
        public string service { get; set; }
        /// <summary>
        /// 是否进食
        /// </summary>
        public string eat { get; set; }
        /// <summary>
        /// 是否如厕
        /// </summary>
        public string potty { get; set; }
        /// <summary>
        /// 预约单使用护理师的开始时间
        /// </summary>
        public string start { get; set; }
        /// <summary>
        /// 预约单使用护理师的结束时间
        /// </summary>
        public string end { get; set; }
        /// <summary>
        /// 服务对应员工Uid
        /// </summary>
        public string staffUid { get; set; }
        /// <summary>
        /// 服务Uid
        /// </summary>
        public string serviceUid { get; set; }
        /// <summary>
        /// 服务对应价格
        /// </summary>
        public string servicePrice { get; set; }
        /// <summary>
        /// 预约单使用护理师的日期
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// 用户指定的时间
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// 员工名称
        /// </summary>
        public string staff { get; set; }
        /// <summary>
        /// 服务售价
        /// </summary>
        public decimal sellPrice { get; set; }

    }
}
