/*
 * Models course recurrence: RecurrenceRule keeps a type code, a format version and the rule text,
 * and Rule gives the day and hour range of one repeat.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class RecurrenceRule
    {
        //循环课类型(0:不重复,1:日重复,2:周重复,3:月重复,4:年重复)
        public int type { get; set; }
        //数据规则存储格式版本
        public string version { get; set; }
        //数据规则(目前只兼容0000升级版本规则->version：001)
        public string rule { get; set; }
    }
    [Serializable]
    public class Rule
    {
        //重复天(返回Java下周日为1|返回c2#下周日为7)
        public int dayType { get; set; }
        //重复时间-开始(24小时制)
        public int hourStart { get; set; }
        //重复时间-结束(24小时制)
        public int hourEnd { get; set; }
    }

}
