using System.Collections.Generic;
using System.Linq;

using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The open-table window (KaiTaiActionView, the linked-table KaiTaiActionWindow, ChineseFoodKaiTaiPage): the
    /// guests, children, waiter and remark of a table about to be opened. Confirming writes them into the open
    /// request (<see cref="Content"/>) and closes the window with OK; the caller sends the request.
    /// </summary>
    public class KaiTaiActionViewModel : BaseWinFormViewModel<KaiTaiActionViewModel>
    {
        private string caption;
        private string areaName;
        private int peopleCount;
        private int childrenCount;
        private string guiderKeyword;
        private string remark;
        private bool isPrepare;
        private List<SaleGuider> guiders = new List<SaleGuider>();

        public KaiTaiActionViewModel(KaiTaiRequestModel content, RestaurantTable table)
        {
            this.Content = content ?? new KaiTaiRequestModel();
            this.Table = table;
            var status = this.Content.Status;
            this.peopleCount = status != null && status.PeopleCount > 0 ? status.PeopleCount : (this.Content.PeopleCount > 0 ? this.Content.PeopleCount : 1);
            this.childrenCount = status != null ? status.ChildrenCount : this.Content.ChildrenCount;
            this.remark = status?.Remark;
            this.isPrepare = status != null && status.IsPrepare;
            this.caption = table?.Name;
        }

        /// <summary>The open request the window fills.</summary>
        public KaiTaiRequestModel Content { get; private set; }

        /// <summary>The table to open.</summary>
        public RestaurantTable Table { get; private set; }

        /// <summary>The window showing this model (KaiTaiActionView or KaiTaiActionWindow).</summary>
        public WindowEx KaiTaiActionWindow { get; set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value; NotifyPropertyChanged(o => o.Caption); }
        }

        public string AreaName
        {
            get { return areaName; }
            set { areaName = value; NotifyPropertyChanged(o => o.AreaName); }
        }

        public int PeopleCount
        {
            get { return peopleCount; }
            set { peopleCount = value; NotifyPropertyChanged(o => o.PeopleCount); }
        }

        public int ChildrenCount
        {
            get { return childrenCount; }
            set { childrenCount = value; NotifyPropertyChanged(o => o.ChildrenCount); }
        }

        /// <summary>The job number or name typed in the waiter box.</summary>
        public string GuiderKeyword
        {
            get { return guiderKeyword; }
            set { guiderKeyword = value; NotifyPropertyChanged(o => o.GuiderKeyword); }
        }

        /// <summary>The names of the waiters chosen for the table.</summary>
        public string GuiderNames
        {
            get { return string.Join(",", guiders.Select(o => o.GuiderName)); }
        }

        public string Remark
        {
            get { return remark; }
            set { remark = value; NotifyPropertyChanged(o => o.Remark); }
        }

        /// <summary>Open the table as prepared (the dishes are made before the guests arrive).</summary>
        public bool IsPrepare
        {
            get { return isPrepare; }
            set { isPrepare = value; NotifyPropertyChanged(o => o.IsPrepare); }
        }

        /// <summary>
        /// Looks up the waiter typed in the waiter box (Enter in the open-table view).
        /// </summary>
        public void SearchCashier()
        {
            SearchGuider();
        }

        /// <summary>
        /// Looks up the waiter typed in the waiter box by job number, then by name, and adds it to the table's
        /// waiters; nothing found tells the cashier so.
        /// </summary>
        public void SearchGuider()
        {
            var keyword = (GuiderKeyword ?? string.Empty).Trim();
            if (keyword.Length == 0)
            {
                return;
            }
            var all = ObjectsContainer.GetObject<IGuiderRepository>().GetGuiders() ?? Enumerable.Empty<Guider>();
            var guider = all.FirstOrDefault(o => string.Equals(o.JobNumber, keyword, System.StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(o => string.Equals(o.Name, keyword, System.StringComparison.OrdinalIgnoreCase));
            if (guider == null)
            {
                AppMessageBox.Show("未找到该服务员".Localize());
                return;
            }
            if (!guiders.Any(o => o.GuiderUid == guider.UId))
            {
                guiders.Add(guider.ToSaleGuider());
            }
            GuiderKeyword = string.Empty;
            NotifyPropertyChanged(o => o.GuiderNames);
        }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(o => Confirm()); }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(o => Close(MessageBoxResult.Cancel)); }
        }

        /// <summary>
        /// Writes the guests, waiters and remark into the open request and closes with OK.
        /// </summary>
        public void Confirm()
        {
            if (PeopleCount < 0 || ChildrenCount < 0)
            {
                AppMessageBox.Show("人数不能小于0".Localize());
                return;
            }
            var guiderJson = guiders.Count > 0 ? PeltaLin.Core.Json.JsonHelper.ToJson(guiders) : null;
            Content.PeopleCount = PeopleCount;
            Content.ChildrenCount = ChildrenCount;
            Content.Guiders = guiderJson;
            if (Content.Status != null)
            {
                Content.Status.PeopleCount = PeopleCount;
                Content.Status.ChildrenCount = ChildrenCount;
                Content.Status.Guiders = guiderJson;
                Content.Status.Remark = Remark;
                Content.Status.IsPrepare = IsPrepare;
            }
            Close(MessageBoxResult.OK);
        }

        private void Close(MessageBoxResult result)
        {
            if (KaiTaiActionWindow == null)
            {
                return;
            }
            KaiTaiActionWindow.DialogResultEx = result;
            KaiTaiActionWindow.Close();
        }
    }
}
