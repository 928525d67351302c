namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 用户注册
    /// </summary>
    public class UserRegesterRequestModel : BaseApiModel
    {
        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 公司地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 座机
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string company { get; set; }

        /// <summary>
        /// 注册来源  PELTALIN_STORE PELTALIN_CLIENT
        /// </summary>
        public string source { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string encryptPassword { get; set; }

        /// <summary>
        /// 行业
        /// </summary>
        public string industry { get; set; }

        /// <summary>
        /// 二级行业
        /// </summary>
        public string secondIndustry { get; set; }

        /// <summary>
        /// 系列号
        /// </summary>
        public string sn { get; set; }
    }
}
