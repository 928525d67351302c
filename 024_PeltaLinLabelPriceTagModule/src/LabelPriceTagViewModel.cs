/*
 * View models for the filter panels of a label and price-tag screen. Brand and stock-flow rows are
 * selectable items. Each change to their selection is reported to a parent screen model before the
 * change notification is raised. The create-date panel holds a date range that starts as today. On
 * confirm it checks the range and the number of matching products, copies the range to the page
 * view model and runs the page's screen-confirm command.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using PeltaLin.POSExternalDeviceServiceFramework;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Numerics;
using System.Windows;

namespace PeltaLin.LabelPriceTagModule
{
    #region ItemViewModel
    public class BrandItemViewModel : Bindable
    {
        private bool isSelected;

        public BrandItemViewModel(ProductBrand brand, bool isSelect)
        {
            // A brand without a BrandUid gets Uid 0, so all such brands are reported to the parent
            // under that same key.
            Uid = brand.BrandUid.HasValue ? brand.BrandUid.GetValueOrDefault() : 0;
            Name = brand.Brand;
            // The constructor sets the field directly, bypassing the setter. The initial state is
            // therefore neither reported to ParentModel nor announced.
            isSelected = isSelect;
        }

        public long Uid { get; set; }

        public string Name { get; set; }

        public ScreenBrandViewModel ParentModel { get; set; }

        public bool IsSelected
        {
            get
            { return isSelected; }
            set
            {
                isSelected = value;
                // The parent is told on every set, even when the value is unchanged. The call is
                // skipped while ParentModel is still null.
                ParentModel?.AddToBrandDic(value, Uid, Name);
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }
    }

    public class StockFlowItemViewModel : Bindable
    {
        private bool isSelected;

        public StockFlowItemViewModel(bool isSelect)
        {
            // The selection is stored without notifying a parent, matching BrandItemViewModel.
            isSelected = isSelect;
        }

        public long Uid { get; set; }
        public string OrderNo { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string StockflowType { get; set; }
        public string Confirmed { get; set; }
        public string Remarks { get; set; }
        public int? ProductRequestId { get; set; }

        public string ShowTitle { get; set; }
        public string ShowContent { get; set; }

        public ScreenStockFlowViewModel ParentModel { get; set; }

        public bool IsSelected
        {
            get
            { return isSelected; }
            set
            {
                isSelected = value;
                // The label sent to the parent is ShowTitle and ShowContent joined by two spaces.
                // A null part adds nothing to the text.
                ParentModel?.AddToStockFlowDic(value, Uid, ShowTitle + "  " + ShowContent);
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }
    }

    public class ScreenCreateDateViewModel : Bindable
    {
        private LabelPriceTagViewModel PageViewModel { get; set; }

        public ScreenCreateDateViewModel(LabelPriceTagViewModel viewModel)
        {
            this.PageViewModel = viewModel;
            startCreateDate = DateTime.Now.Date;
            // The end defaults to the last second of today: tomorrow at 00:00:00 minus one second
            // gives 23:59:59 today.
            endCreateDate = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
        }

        private DateTime startCreateDate;

        public DateTime StartCreateDate
        {
            get
            { return startCreateDate; }
            set
            {
                startCreateDate = value;
                this.RaiseNotifyPropertyChanged("StartCreateDate");
            }
        }

        private DateTime endCreateDate;

        public DateTime EndCreateDate
        {
            get
            { return endCreateDate; }
            set
            {
                endCreateDate = value;
                this.RaiseNotifyPropertyChanged("EndCreateDate");
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                // A new command object is built on each read of the property. Closing is delegated
                // to the page's CloseSubViewCommand.
                return new ActionCommand((obj) =>
                {
                    LabelPricePrintHelper.RunCommand(PageViewModel.CloseSubViewCommand, null);
                });
            }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Only the date parts are compared, so an end time earlier in the same day
                    // still passes.
                    if (DateTime.Compare(endCreateDate.Date, startCreateDate.Date) < 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("所选结束日期不能早于开始日期，请确认！"));
                        return;
                    }
                    // With a start of Jan 1, an end of Jan 31 equals start plus 30 and is allowed,
                    // while Feb 1 is rejected.
                    if (DateTime.Compare(endCreateDate.Date, startCreateDate.Date.AddDays(30)) > 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("所选日期区间应小于等于30天，请确认！"));
                        return;
                    }

                    // The count query receives the full date-times with their time parts, unlike
                    // the checks above.
                    int productCount = ProductService.GetProductCountByCreateDatetime(startCreateDate, endCreateDate);
                    // A count of exactly 2000 passes. A count of zero or less falls through to the
                    // no-data message below.
                    if (productCount > 2000)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前获取的商品数过多，已超过2000，请缩小时间范围再搜索！"));
                        return;
                    }
                    if (productCount <= 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查无数据！"));
                        return;
                    }

                    // The range reaches the page model only after every check passes, and before
                    // ScreenConfirmCommand runs.
                    PageViewModel.PageStartDate = startCreateDate;
                    PageViewModel.PageEndDate = endCreateDate;
                    LabelPricePrintHelper.RunCommand(this.PageViewModel.ScreenConfirmCommand, null);
                });
            }
        }
    }
    #endregion
}
