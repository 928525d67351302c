namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 公司信息
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 座机
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string company { get; set; }

        /// <summary>
        /// 公司地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 行业
        /// </summary>
        public string industry { get; set; }

        /// <summary>
        /// 二级行业
        /// </summary>
        public string secondIndustry { get; set; }

        /// <summary>
        /// 类型 1=个人、2=企业
        /// </summary>
        public int userType { get; set; }


        /// <summary>
        /// 企业标识 1=企业、2=个体户、3=不需要企业标识、4=其他
        /// </summary>
        public int enterpriseId { get; set; }

        /// <summary>
        /// 是否为连锁企业， 0=非连锁企业，1=连锁企业
        /// </summary>
        public int isFranchise { get; set; }

        /// <summary> 
        /// 统一社会信用代码
        /// </summary>
        public string number { get; set; }
    }
}
