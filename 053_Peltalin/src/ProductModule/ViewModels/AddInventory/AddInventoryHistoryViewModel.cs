/*
 * Shows a window listing confirmed stock-inflow records within a chosen date range and prints the
 * selected record as a ticket. LoadData asks IStockFlowServices for one page of flows between
 * StartDateTime and EndDateTime, keeps the matching records and wraps each in an item view model
 * with a running index. That index is what SelectItem matches to set IsSelect and SelectedItem.
 * The commands drive the window: search reloads the list, the date shortcuts only move the range,
 * print formats SelectedItem with CT_PrintTemplate, and close ends the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PosTouch.P;

namespace PeltaLin.ProductModule.ViewModels.AddInventory
{
	public class AddInventoryHistoryViewModel : Bindable
	{
		/// <summary>
		/// Assigned from outside; only CloseCommand reads it, so a null reference makes closing do
		/// nothing.
		/// </summary>
		public WindowEx addInventoryHistoryView;
        private ObservableCollection<AddInventoryHistoryItemViewModel> historyItems;
        private DateTime startDateTime;
        private DateTime endDateTime;
        private AddInventoryHistoryItemViewModel selectedItem;
        /// <summary>
        /// TemplateTagProcessor.TransferTemplate interprets these tags in DoPrint, with a
        /// StockFlowTemp as data and a width of 32 columns.
        /// </summary>
        private const string CT_PrintTemplate = "操作时间：#{操作时间}\n打印时间：#{当前时间}\n#line{full}\n#table{*,6,6,6}\n#col{0}商品名称#col{1}[$单价$]-align<right>#col{2}[$数量$]-align<right>#col{3}[$赠送$]-align<right>\n#item\n条码：#{条码}\n#col{0}#{商品名称}#col{1}#{单价}-align<right>#col{2}[$#{数量}#{单位}$]-align<right>#col{3}[$#{赠送数量}#{单位}$]-align<right>\n#item\n#table:end\n#line{full}\n#{描述信息}\n合计金额：#{总金额}\n备注：#{备注}\n\n";

        public AddInventoryHistoryViewModel()
		{
            // The default range starts at midnight two days back, passed through the same clamp
            // the StartDateTime setter uses, so it stays inside the allowed query window without
            // showing a message.
            startDateTime = CashierQueryRangeLimit.Clamp(DateTime.Now.AddDays(-2).Date);
            endDateTime = DateTime.Now;

            // The first load runs inside LockForWPF with a waiting message, and the lambda returns
            // true once LoadData has finished.
            WaitingWorkerThread.LockForWPF("正在查询进货记录，请稍后...".Localize(), () =>
            {
                this.LoadData();
                return true;
            });
        }

        private void LoadData()
        {
            // The old items are cleared before the query, so the list is already empty while the
            // service call is in progress.
            if (null != HistoryItems)
            {
                HistoryItems.Clear();
            }
            // One request of up to 300 records. EndDateTime is passed as the excluded end, and its
            // getter returns the last second of the end day.
            List<StockFlowDetail> stockFlowDetails = InstanceFactory.Current.GetInstance<IStockFlowServices>().QueryStockFlowPages(new QueryStockFlowPagesByStartOfSetRequestModel
            {
                startTime = StartDateTime,
                excludeEndTime = EndDateTime,
                defaultPageSize = 300
            });
            int num = 0;
            List<AddInventoryHistoryItemViewModel> list = new List<AddInventoryHistoryItemViewModel>();
            if (null != stockFlowDetails && stockFlowDetails.Any<StockFlowDetail>())
            {
                // Keeps only confirmed flows whose type number is 12, newest confirmation first.
                // Indexes are given after this sort, so index 0 is always the most recent record.
                stockFlowDetails = (from T in stockFlowDetails
                                    where T.stockflowTypeNumber == 12L && T.confirmed == 1
                                    orderby T.confirmedTime descending
                                    select T).ToList<StockFlowDetail>();
                foreach (StockFlowDetail stockFlowDetail in stockFlowDetails)
                {
                    list.Add(new AddInventoryHistoryItemViewModel(stockFlowDetail, this, num++));
                }
            }
            // A new collection replaces the old one, so bindings get a single HistoryItems change
            // notification instead of one per item.
            HistoryItems = new ObservableCollection<AddInventoryHistoryItemViewModel>(list);
            if (HistoryItems.Count > 0)
            {
                // A non-empty list gets its first (newest) item selected through that item's own
                // SelectCommand. An empty list clears SelectedItem, which makes DoPrint do
                // nothing.
                HistoryItems.FirstOrDefault<AddInventoryHistoryItemViewModel>().SelectCommand.Execute(null);
                return;
            }
            this.SelectedItem = null;
        }

        public ObservableCollection<AddInventoryHistoryItemViewModel> HistoryItems
        {
            get { return this.historyItems; }
            set
            {
                this.historyItems = value;
                base.RaiseNotifyPropertyChanged("HistoryItems");
            }
        }

        public DateTime StartDateTime
        {
            get
            {
                // The read value is kept between one year ago and today. For example, a stored
                // start of 14 months back reads as the date exactly one year ago, and a future
                // date reads as today at midnight.
                if (DateTime.Now.AddYears(-1).Date > startDateTime.Date)
                    return DateTime.Now.AddYears(-1).Date;
                else if (startDateTime.Date > DateTime.Now.Date)
                    return DateTime.Now.Date;
                else
                    return startDateTime;
            }
            set
            {
                var clamped = CashierQueryRangeLimit.Clamp(value);
                // Any value the clamp changes is still stored, but in its clamped form, and the
                // user is told the month limit.
                if (clamped != value)
                {
                    AppMessageBox.Show(string.Format("仅可查询{0}个月内的数据！".Localize(), CashierQueryRangeLimit.GetLimitMonths().GetValueOrDefault()),
                        System.Windows.Forms.FormStartPosition.CenterScreen);
                }
                this.startDateTime = clamped;
                base.RaiseNotifyPropertyChanged("StartDateTime");
            }
        }

        public DateTime EndDateTime
        {
            get
            {
                // Any end day within the last year reads as that day at 23:59:59, 86399 seconds
                // after midnight. This lets a range whose start and end fall on the same day pass
                // the check in SearchCommand.
                if (DateTime.Now.AddYears(-1).Date > endDateTime.Date)
                    return DateTime.Now.AddYears(-1).Date;
                else if (endDateTime.Date > DateTime.Now.Date)
                    return DateTime.Now.Date.AddSeconds(86399);
                else
                    return endDateTime.Date.AddSeconds(86399);
            }
            set
            {
                endDateTime = value;
                base.RaiseNotifyPropertyChanged("EndDateTime");
            }
        }

        public AddInventoryHistoryItemViewModel SelectedItem
        {
            get { return this.selectedItem; }
            set 
            {
                this.selectedItem = value;
                this.RaiseNotifyPropertyChanged("SelectedItem");
            }
        }

        public void SelectItem(Int64 index)
        {
            if (this.HistoryItems != null && this.HistoryItems.Any())
            {
                foreach (var item in this.HistoryItems)
                {
                    // Each item's IsSelect is reset, so only items whose Index equals the argument
                    // stay selected. If none match, SelectedItem becomes null.
                    item.IsSelect = item.Index == index;
                }
                this.SelectedItem = HistoryItems.FirstOrDefault(T => T.IsSelect);
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                // Each read of the property builds a new command. Setting DialogResult to false
                // before Close marks the dialog as cancelled.
                return new ActionCommand(obj =>
                    {
                        if (this.addInventoryHistoryView != null)
                        {
                            this.addInventoryHistoryView.DialogResult = false;
                            this.addInventoryHistoryView.Close();
                        }
                    });
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                    {
                        // Compares the read (clamped) values, not the raw fields.
                        if (this.StartDateTime > this.EndDateTime)
                        {
                            AppMessageBox.Show("起始日期大于结束日期,请重新选择！".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
                            return;
                        }
                        this.LoadData();
                    });
            }
        }
        
        /// <summary>
        ///  打印指定进货信息
        /// </summary>
        private void DoPrint()
        {
            if (null == SelectedItem)
                return;

            //直接打印
            bool HasStockFlowAuth = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.StockFlowAuth, false, 1L));

            int printWidth = 32;
            var template = new StockFlowTemp();
            template.OperateTimeStr = SelectedItem.DateTimeInfo;

            decimal quantity = 0;
            decimal amount = 0;
            foreach (var productItem in SelectedItem.ProductItems)
            {
                var no = productItem.Quantity;
                var noGift = productItem.Gift;
                var product = productItem.Product;
                // A line with no Product is left off the ticket and out of both totals.
                if (product != null)
                {
                    var item = new StockFlowItemTemp();
                    item.Barcode = productItem.Barcode;
                    item.ProductName = productItem.ProductName;
                    if (!string.IsNullOrEmpty(product.attribute6))
                    {
                        item.ProductName += "-" + product.attribute6;
                    }

                    item.Price = HasStockFlowAuth ? productItem.BuyPrice : productItem.SellPrice;
                    item.Quantity = no;
                    item.GiftQuantity = noGift;
                    item.UnitName = productItem.Unit != null ? productItem.Unit.Name : null;

                    template.Items.Add(item);

                    // The piece count includes gifts, but the amount does not. For example, price
                    // 5, quantity 3 and gift 1 adds 4 pieces and 15 to the amount.
                    quantity += no + noGift;
                    amount += AppConvert.ToDecimal((item.Price ?? 0) * no);
                }
            }
            StringBuilder description = new StringBuilder();
            description.Append("从".Localize());
            description.Append(SelectedItem.FromUserCompany);
            description.Append("到".Localize());
            description.Append(SelectedItem.ToUserCompany);
            string str1 = "共进货：".Localize();
            description.Append(str1);
            description.Append(quantity);
            description.Append("件".Localize());
            template.Description = description.ToString();
            template.TotalAmount = amount;
            template.Remark = SelectedItem.Remark;

            string printDetailsContend = PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateTagProcessor.TransferTemplate(CT_PrintTemplate, template, printWidth);
            string noteStr = "进货单".Localize();
            // The header is the company name plus a label, centred in the same 32-column width as
            // the body. The ticket is queued together with the formatted body.
            string str = StringHelper.PushCenter(SecurityContext.Account.Company + noteStr, printWidth);
            AppPrinter.getAppPrinter().AddTicketItem(str, new TextTemp(printDetailsContend));
        }

        public IViewCommand PrintCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    this.DoPrint();
                }
                );
            }
        }
        public IViewCommand DateSelectCommand
        {
            get
            {
                return new ActionCommand(obj => 
                {
                    // An unknown key leaves the start unchanged, but the end is always moved to
                    // now. Each start assignment goes through the clamping setter, and the list is
                    // not reloaded until SearchCommand runs.
                    switch (obj.ToString())
                    {
                        case "One":
                            StartDateTime = DateTime.Today;
                            break;
                        case "Three":
                            StartDateTime = DateTime.Today.AddDays(-3);
                            break;
                        case "Week":
                            StartDateTime = DateTime.Today.AddDays(-7);
                            break;
                        case "Month":
                            StartDateTime = DateTime.Today.AddMonths(-1);
                            break;
                    }
                    EndDateTime = DateTime.Now;
                });
            }
        }
	}
}
