/*
 * Lets the user pick one or several cashiers from every cashier held by the repository. The
 * constructor wraps each stored cashier in an item view model, marked selected when its UId is
 * among the passed cashiers, and fills Items. SearchKeyword rebuilds Items from that full list,
 * and because the same item objects are reused, selection flags survive filtering. In
 * single-select mode each item's command calls back into RefreshSelectedItems to clear the others,
 * and Confirm then gathers the selected items from the shown Items into SelectedCashiers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class CashierViewModel : Bindable
    {
        /// <summary>
        /// Stays null until Confirm runs.
        /// </summary>
        public List<Cashier> SelectedCashiers;

        /// <summary>
        /// Unfiltered list that every search filters; Items only ever holds objects taken from it.
        /// </summary>
        private List<CashierItemViewModel> allCashierItems;

        private ObservableCollection<CashierItemViewModel> items;

        public CashierViewModel(IEnumerable<Cashier> cashiers, bool isMultiSelectEnabled = false)
        {
            IsMultiSelectEnabled = isMultiSelectEnabled;
            InitData(cashiers);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        void InitData(IEnumerable<Cashier> cashiers)
        {
            var dbCashiers = InstanceFactory.Current.GetInstance<ICashierRepository>().GetAllCashier();

            // The null-conditional with == true makes a null cashiers argument select nothing
            // rather than throw.
            allCashierItems =
                new List<CashierItemViewModel>(dbCashiers.Select(o => new CashierItemViewModel(o, RefreshSelectedItems) { IsSelected = cashiers?.Any(p => p.UId == o.UId) == true }));
            RefreshItems(string.Empty);
        }

        /// <summary>
        /// 业务员列表
        /// </summary>
        public ObservableCollection<CashierItemViewModel> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaiseNotifyPropertyChanged("Items");
            }
        }

        private string _searchKeyword;

        /// <summary>
        /// 查询条件
        /// </summary>
        public string SearchKeyword
        {
            get { return _searchKeyword; }
            set
            {
                _searchKeyword = value;
                RefreshItems(value);
                RaiseNotifyPropertyChanged("SearchKeyword");
            }
        }

        /// <summary>
        /// 是否开启多选
        /// </summary>
        public bool IsMultiSelectEnabled { get; private set; }

        /// <summary>
        /// 刷新Items
        /// </summary>
        /// <param name="keyword"></param>
        void RefreshItems(string keyword)
        {
            // Assigning a new collection through the property raises the Items change, so bindings
            // switch to the rebuilt list.
            Items = new ObservableCollection<CashierItemViewModel>();
            var filterItems = allCashierItems;
            if (!string.IsNullOrEmpty(keyword))
            {
                // Case-sensitive substring match on job number or name; e.g. keyword "01" matches
                // number "1001" and name "01A".
                filterItems = allCashierItems.Where(o => o.Number.Contains(keyword) ||
                                                     o.Name.Contains(keyword)).ToList();
            }

            foreach (var cashieritem in filterItems)
            {
                Items.Add(cashieritem);
            }
        }

        /// <summary>
        /// 刷新已选业务员
        /// </summary>
        /// <param name="uid"></param>
        void RefreshSelectedItems(long uid)
        {
            // In multi-select mode this returns without touching any flag, so each item keeps its
            // own IsSelected.
            if (Items?.Any() == true && !IsMultiSelectEnabled)
            {
                foreach (var item in Items)
                {
                    // When uid is 0, as SelectCommand sends for an item already selected, every
                    // item whose UId is not 0 is cleared.
                    if (item.Cashier.UId != uid)//非点击的地方
                    {
                        item.IsSelected = false;
                    }
                    else//点击的地方
                    {
                        if (!item.IsSelected)
                        {
                            item.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 确定已选业务员
        /// </summary>
        public void Confirm()
        {
            SelectedCashiers = new List<Cashier>();
            // Reads only the currently shown Items, so selected cashiers hidden by the active
            // search are not added.
            foreach (var item in Items)
            {
                if (item.IsSelected)
                {
                    SelectedCashiers.Add(item.Cashier);
                }
            }
        }
    }

    /// <summary>
    /// Wraps one Cashier with bindable name, job number and selection flag, and reports clicks
    /// through SelectedAction.
    /// </summary>
    public class CashierItemViewModel : Bindable
    {
        string name;
        string number;
        bool isSelected;
        public Action<long> SelectedAction { get; private set; }

        public CashierItemViewModel(Cashier cashier, Action<long> selectedAction = null)
        {
            SelectedAction = selectedAction;
            Cashier = cashier;
            Name = cashier.Name;
            Number = cashier.JobNumber;
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                RaiseNotifyPropertyChanged("Number");
            }
        }

        public Cashier Cashier { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// A new command is built on each read; it sends 0 when the item is already selected,
        /// otherwise the cashier's UId, or 0 when Cashier is null.
        /// </summary>
        public IViewCommand SelectCommand => new ActionCommand((obj) =>
        {
            if (isSelected)
            {
                SelectedAction?.Invoke(0);
                return;
            }
            SelectedAction?.Invoke(Cashier?.UId ?? 0);
        });
    }
}
