/*
 * Builds the fixed report menu as three observable groups bound by the view: two business summary
 * reports, two product sales reports and two operation log reports. Each entry gets a localized
 * title and remark, a path that ReportItemViewModel later turns into a manage-site URL, an icon
 * glyph, and a CashierAuthVerify keyed by the CashierAuthKey member matching that report.
 * Replacing a whole group through its property notifies the view; edits inside a collection are
 * reported by ObservableCollection itself.
 */
using PeltaLin.Core;
using System.Collections.ObjectModel;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ReportModule.ViewModels
{
    public class ReportViewModel : Bindable
    {
        private ObservableCollection<ReportItemViewModel> reportItemViewModels;
        private ObservableCollection<ReportItemViewModel> productReportViewModels;
        private ObservableCollection<ReportItemViewModel> operationReportViewModels;
        /// <summary>
        /// All three groups are filled here and nowhere else in this class, so adding a report
        /// means adding an entry to the right collection initializer.
        /// </summary>
        public ReportViewModel()
        {
            ReportItemViewModels = new ObservableCollection<ReportItemViewModel>
            {
                new ReportItemViewModel("实时营业概览".Localize(),"查看实时营业实收和待收银金额".Localize(),"/ClientFrame/Report/RealTimeBusinessSummary","&#xe6bc;",new CashierAuthVerify(CashierAuthKey.RealTimeBusinessSummary,true,1)),
                new ReportItemViewModel("餐时段营业统计".Localize(),"按餐段、时段汇总营业额、营业实收".Localize(),"/ClientFrame/Report/BusinessPeriodSaleStatistics","&#xe6bc;",new CashierAuthVerify(CashierAuthKey.BusinessPeriodSaleStatistics,true,1)),
            };

            ProductReportViewModels = new ObservableCollection<ReportItemViewModel>
            {
                new ReportItemViewModel("菜品销售统计".Localize(),"按商品分类、商品规格统计销售情况".Localize(),"/ClientFrame/Report/ZhengCanProductSale", "&#xe6bc;",new CashierAuthVerify(CashierAuthKey.ZhengCanProductSale,true,1)),
                new ReportItemViewModel("套餐销售统计".Localize(),"统计套餐的销量，实收，折扣".Localize(),"/ClientFrame/Report/PromotionGroupStatistics","&#xe6bc;",new CashierAuthVerify(CashierAuthKey.PromotionGroupStatistics,true,1))
             };

            // These two paths carry a forClientFrame=true query and use a different glyph from the
            // other four entries.
            OperationReportViewModels = new ObservableCollection<ReportItemViewModel>
            {
                new ReportItemViewModel("沽清操作明细".Localize(),"可查询核对门店的沽清操作明细".Localize(),"/ReportV2/EstimateProductStockLog?forClientFrame=true","&#xe6ad;",new CashierAuthVerify(CashierAuthKey.EstimateProductStockLog,true,1)),
                new ReportItemViewModel("权益卡使用明细".Localize(),"可查询核对门店的权益卡使用明细".Localize(),"/CustomerPrivilegeCard/CustomerPrivilegeCardUsageLog?forClientFrame=true", "&#xe6ad;",new CashierAuthVerify(CashierAuthKey.CustomerPrivilegeCardUsageLog,true,1))
             };
        }

        /// <summary>
        /// Assigning a new collection raises the notification; adding or removing items does not go
        /// through this setter.
        /// </summary>
        public ObservableCollection<ReportItemViewModel> ReportItemViewModels
        {
            get { return reportItemViewModels; }
            set
            {
                reportItemViewModels = value;
                RaiseNotifyPropertyChanged("ReportItemViewModels");
            }
        }

        public ObservableCollection<ReportItemViewModel> ProductReportViewModels
        {
            get { return productReportViewModels; }
            set
            {
                productReportViewModels = value;
                RaiseNotifyPropertyChanged("ProductReportViewModels");
            }
        }

        public ObservableCollection<ReportItemViewModel> OperationReportViewModels
        {
            get { return operationReportViewModels; }
            set
            {
                operationReportViewModels = value;
                RaiseNotifyPropertyChanged("OperationReportViewModels");
            }
        }
    }
}
