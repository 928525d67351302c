using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户亲属信息
    /// </summary>
    [Serializable]
    public class CustomerKinShip
    {
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? birthDay { get; set; }
        
        /// <summary>
        /// 创建日期时间
        /// </summary>
        public DateTime? createDateTime { get; set; }
        
        /// <summary>
        /// 更新日期时间
        /// </summary>
        public DateTime? updateDateTime { get; set; }
        
        /// <summary>
        /// 生日年月日（MM-dd）
        /// </summary>
        public int birthMonthDay { get; set; }
        
        /// <summary>
        /// 生日年份
        /// </summary>
        public int birthYear { get; set; }
        
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }
        
        /// <summary>
        /// 创建用户ID
        /// </summary>
        public long createUserId { get; set; }
        
        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }
        
        /// <summary>
        /// 客户用户ID
        /// </summary>
        public long customerUserId { get; set; }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        public int enable { get; set; }
        
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }
        
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }
        
        /// <summary>
        /// 关系
        /// </summary>
        public int relativeType { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        
        /// <summary>
        /// 性别
        /// </summary>
        public int sex { get; set; }
        
        /// <summary>
        /// 手机号码
        /// </summary>
        public string tel { get; set; }
        
        /// <summary>
        /// 记录UID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// This returns exactly three strings: the relative type, the sex code, and the birthday as
        /// "yy-MM-dd". For example, a birthday of 15 March 2021 gives "21-03-15".
        /// </summary>
        public string[] GetData()
        {
            var retVal = new string[3];
            retVal[0] = relativeType.ToString();
            retVal[1] = sex.ToString();
            // The null-conditional operator leaves the third item null when there is no birthday,
            // so callers must handle a null entry. A two-digit year cannot tell 1921 from 2021.
            retVal[2] = this.birthDay?.ToString("yy-MM-dd");

            return retVal;
        }
    }
}
