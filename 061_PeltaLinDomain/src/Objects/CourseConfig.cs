using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 课程基础配置 bean
    /// </summary>
    [Serializable]
    public class CourseConfig
    {
        //课程配置id
        public long id { get; set; }
        //门店号
        public long userId { get; set; }
        //课程老师id
        public long guiderUid { get; set; }
        //课程名称
        public string serviceName { get; set; }
        //课程类型
        public int serviceType { get; set; }
        //课程内容
        public long serviceKey { get; set; }
        //课程金额
        public decimal sellPrice { get; set; }
        //首次上课时间
        public DateTime startDatetime { get; set; }
        //课程类型0：单次课 1：循环课 2 团课
        public int classType { get; set; }
        //允许请假次数
        public int allowances { get; set; }
        //循环次数
        public int ocurrences { get; set; }
        //循环规则 注导入的课程没有该内容为空字符串
        public string recurrenceRule { get; set; }
        //状态 0:不可用 1（可用）
        public int status { get; set; }
        //创建时间
        public DateTime createDatetime { get; set; }
        //课程项是否可编辑预约单，0不允许，1允许（此处的可编辑预约单是指已有预约单的编辑，并不涉及新建预约单）
        public int allowEditAppointment { get; set; }
        //是否允许手动补上课0不允许，1允许
        public int allowFilledBackup { get; set; }
    }
}
