/*
 * Holds a fixed notice text that is localized once at construction. A bindable News property
 * exposes it, and its getter substitutes a localized fallback message when the stored text is
 * null, empty or whitespace.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.SystemModule.SystemInfo.ViewModels
{
    public class RemoteToolDeclarationViewModel : Bindable
    {
        private string news;

        public RemoteToolDeclarationViewModel()
        {
            news = "尊敬的星桥用户：\n\n为提升服务体验和效率，星桥软件允许安装运行远程控制工具。\n\n在此特别提醒您：\n1.请妥善保管敏感资料，切勿透露微信、支付宝、银行卡账号密码、验证码等资金安全重要信息。\n2.拒绝在引导下打开银行或网贷平台进行任何形式的贷款操作。\n\n星桥始终坚守严格的服务规范，禁止向客户索取任何与服务无关的信息，尤其是涉及资金交易的敏感内容。\n\n若您在服务过程中，发现可疑行为，请立即终止远程控制，留存证据，并向星桥合规廉洁部门举报。\n\n· 邮箱：compliance@xingqiao.example\n· 电话：10000000000".Localize();
        }

        /// <summary>
        /// Reading News never yields blank text because the fallback replaces it, while setting it
        /// raises change notification so bound views refresh.
        /// </summary>
        public string News
        {
            get
            {
                if (string.IsNullOrWhiteSpace(news))
                    return "没有更新日志！".Localize();
                else
                    return news;
            }
            set
            {
                news = value;
                RaiseNotifyPropertyChanged("News");
            }
        }
    }
}
