/*
 * Backs a service-info view. Load first fills the agent name and phone from IBelongerInfoServices.
 * It then works out a service tier label, an expiry notice and a recharge link from
 * ISystemServices, falling back to the locally stored agent record when the service returns no
 * type. Every setter raises a property-change notification so bound controls refresh, and
 * PeltaLinServiceRecharge opens whatever link the last successful query stored.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Diagnostics;

namespace PeltaLin.SystemModule.SystemInfo.ViewModels
{
    public class PeltaLinServiceInfoViewModel : Bindable
    {
        /// <summary>
        /// Written only by QueryPeltaLinServiceLevel; while it is null or empty, recharge is a
        /// no-op.
        /// </summary>
        private string rechargeUrl;
        private string belongerName;
        private string belongerTel;
        private string peltalinServiceLevel;
        private string peltalinServiceNotice;

        /// <summary>
        /// 充值
        /// </summary>
        public void PeltaLinServiceRecharge()
        {
            if (!String.IsNullOrEmpty(rechargeUrl))
            {
                System.Diagnostics.Process.Start(rechargeUrl);
            }
        }

        public void Load()
        {
            // The agent query runs outside any try block, so an exception thrown there reaches the
            // caller and the tier query is skipped.
            QueryBelongerInfo();
            QueryPeltaLinServiceLevel();
        }

        private void QueryBelongerInfo()
        {
            IBelongerInfoServices agent = ObjectsContainer.GetObject<IBelongerInfoServices>(false);
            BelongerInfo info = agent.GetBelongerInfo();

            // With no info returned, both properties keep their previous values.
            if (info != null)
            {
                BelongerName = info.agentName;
                BelongerTel = info.agentTel;
            }
        }

        private void QueryPeltaLinServiceLevel()
        {
            try
            {
                ISystemServices services = ObjectsContainer.GetObject<ISystemServices>(false);
                PosVipType vipType = services.GetPosVipType();

                //获取不到小店宝服务信息（老版小店宝）
                if (vipType == null)
                {
                    //尝试从本地配置文件中获取
                    var optionRepository = ObjectsContainer.GetObject<IVersionOptionRepository>(false);
                    VipUser data = optionRepository.GetAgent();
                    if (data != null)
                    {
                        vipType = new PosVipType();
                        vipType.vipTypeNumber = data.vipTypeNumber;
                        // Days truncates toward zero, so an end 2.9 days away gives 2. A past end
                        // date gives zero or a negative count, which still passes the 30-day check
                        // below.
                        vipType.remainDays = data.endDatetime.Subtract(DateTime.Now).Days;
                    }
                    else return;
                }

                string vipLevel = string.Empty;
                string notice = string.Empty;
                bool showNotice = false;
                bool checkRemainDays = true;

                switch (vipType.vipTypeNumber)
                {
                    // Zero leaves the label empty but still checks remaining days, so a notice can
                    // be produced with no tier name in it.
                    case 0:
                        break;
                    case 102:
                        vipLevel = LocalizeExtensions.Localize("专业版", "PeltaLin.SystemModule");
                        break;
                    case 704:
                        vipLevel = LocalizeExtensions.Localize("企业版", "PeltaLin.SystemModule");
                        break;
                    case 709:
                        vipLevel = LocalizeExtensions.Localize("商业版", "PeltaLin.SystemModule");
                        break;
                    // Any number not listed is shown as standard and never gets an expiry notice.
                    default:
                        vipLevel = LocalizeExtensions.Localize("标准版", "PeltaLin.SystemModule");
                        checkRemainDays = false;
                        break;
                }
                if (checkRemainDays)
                {
                    notice = string.Empty;
                    // Example: tier 102 with 12 days left yields the professional label and a
                    // notice formatted with 12 as {0} and the label as {1}. At 31 days no notice
                    // is built.
                    if (vipType.remainDays <= 30)
                    {
                        notice = string.Format(LocalizeExtensions.Localize("{1}剩余{0}天", "PeltaLin.SystemModule"), vipType.remainDays, vipLevel);
                        showNotice = true;
                    }
                }
                // OEM mode suppresses the notice whatever the tier or remaining days.
                if (PosClientContext.UseOemMode)
                {
                    showNotice = false;
                }

                PeltalinServiceLevel = vipLevel;
                // When the type came from the local record rechargeUrl is never filled in, so
                // PeltaLinServiceRecharge does nothing.
                rechargeUrl = vipType?.rechargeUrl;

                // This method only ever assigns the notice and never clears it, so a later Load
                // that builds no notice leaves the old text showing.
                if (showNotice)
                {
                    PeltalinServiceNotice = notice;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("获取服务信息失败！", ex);
            }
        }

        /// <summary>
        /// Setters notify even when the value is unchanged.
        /// </summary>
        public string BelongerName
        {
            get { return belongerName; }
            set
            {
                belongerName = value;
                base.RaiseNotifyPropertyChanged("BelongerName");
            }
        }

        public string BelongerTel
        {
            get { return belongerTel; }
            set
            {
                belongerTel = value;
                base.RaiseNotifyPropertyChanged("BelongerTel");
            }
        }

        public string PeltalinServiceLevel
        {
            get { return peltalinServiceLevel; }
            set
            {
                peltalinServiceLevel = value;
                base.RaiseNotifyPropertyChanged("PeltalinServiceLevel");
            }
        }

        public string PeltalinServiceNotice
        {
            get { return peltalinServiceNotice; }
            set
            {
                peltalinServiceNotice = value;
                base.RaiseNotifyPropertyChanged("PeltalinServiceNotice");
            }
        }
    }
}
