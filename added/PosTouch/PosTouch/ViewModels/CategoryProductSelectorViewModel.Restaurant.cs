using System.Collections.Generic;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels
{
    public partial class CategoryProductSelectorViewModel
    {
        private bool isShowDelayedProduction;
        private bool showRemark;

        /// <summary>The restaurant cart's selector offers delayed production (dishes held back for the kitchen).</summary>
        public bool IsShowDelayedProduction
        {
            get { return isShowDelayedProduction; }
            set { isShowDelayedProduction = value; RaiseNotifyPropertyChanged("IsShowDelayedProduction"); }
        }

        /// <summary>The restaurant cart's selector offers the order remark.</summary>
        public bool ShowRemark
        {
            get { return showRemark; }
            set { showRemark = value; RaiseNotifyPropertyChanged("ShowRemark"); }
        }

        /// <summary>The restaurant cart's selector offers printing the bill.</summary>
        public bool IsShowBillPrint { get; set; }

        /// <summary>The selector shows the period (time-of-day) menus.</summary>
        public bool IsShowPeriodTimeMenu { get; set; }

        /// <summary>The dishes the table has already ordered, by product uid (shown on the product buttons).</summary>
        public Dictionary<long, decimal> OrderedProductCountDic { get; set; }

        /// <summary>The dishes the table has already ordered, by category uid (shown on the category buttons).</summary>
        public Dictionary<long, decimal> OrderedCategoryCountDic { get; set; }

        /// <summary>The selector offers making a temporary dish.</summary>
        public bool IsShowTemporaryProduct { get; set; }

        /// <summary>The selector picks for a booking or a sell-off (not the selling screen's cart).</summary>
        public bool IsFromAppointmentOrSellOff { get; set; }

        /// <summary>
        /// Starts the RFID basket's reading when the till uses one (SystemSettingKey.IsUseRFIDBasket): each code
        /// read goes to the selector's input as a search key.
        /// </summary>
        public void StartRFIDReadData()
        {
            if (!ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.IsUseRFIDBasket, "1"))
            {
                return;
            }
            var args = new ExtDeviceModuleArgs(ExtDeviceEventAction.RFIDBasketReadContinue)
            {
                RFIDDataCallBackAction = data =>
                {
                    var codes = data is string ? new[] { (string)data } : data as IEnumerable<string>;
                    foreach (var code in codes ?? new string[0])
                    {
                        if (!string.IsNullOrEmpty(code))
                        {
                            ProductInput?.OnSearchKeyChanged(code);
                        }
                    }
                }
            };
            new ExtDeviceModuleEvent().RaiseEvent(args);
        }
    }
}
