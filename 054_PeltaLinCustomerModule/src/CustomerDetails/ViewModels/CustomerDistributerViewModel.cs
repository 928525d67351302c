using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerDistributerViewModel : Bindable
    {
        
        /// <summary>
        /// The category name is cleared first, so a null distributer or one with uid 0 shows no
        /// name. ExpiredDate is likewise cleared first and set again only when data is present.
        /// </summary>
        public void Init(DistributerBasicInfo distributerInfo)
        {
            this.PartnerCategoryName = string.Empty;
            this.ExpiredDate = null;
            if (distributerInfo == null || distributerInfo.uid == 0L)
            {
                return;
            }
            this.PartnerCategoryName = distributerInfo.partnerCategoryName;
            this.ExpiredDate = distributerInfo.expiredDate;
        }

        public string PartnerCategoryName
        {
            get { return _partnerCategoryName; }
            set { RaiseNotifyPropertyChanged(ref _partnerCategoryName, value, nameof(PartnerCategoryName)); }
        }
        private string _partnerCategoryName;

        public DateTime? ExpiredDate
        {
            get { return _expiredDate; }
            set { RaiseNotifyPropertyChanged(ref _expiredDate, value, nameof(ExpiredDate)); }
        }
        private DateTime? _expiredDate;
    }
}
