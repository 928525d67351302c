/*
 * Builds a selectable, searchable supplier list for a product. The constructor loads the enabled
 * suppliers and, for an existing product, keeps those that have a supply record from the
 * stock-flow service and attaches that record to each. Each supplier is wrapped in a
 * SupplyItemViewModel that holds a reference back to this parent, so its SelectedCommand can clear
 * the selection across the whole list. Setting KeyWork hides the items whose name does not contain
 * the keyword.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit;
using PosTouch;

namespace PeltaLin.ProductModule.Views.Inventory
{
    public class SelectedSupplierViewModel: Bindable
    {
        /// <summary>
        /// 选择的供应商Uid
        /// </summary>
        public long? SupplierUid { get; set; }

        /// <summary>
        /// Backing field; SearchInputKey reads both this field and the property, which refer to the
        /// same collection.
        /// </summary>
        private ObservableCollection<SupplyItemViewModel> supplierList;
        /// <summary>
        /// 供应商列表
        /// </summary>
        public ObservableCollection<SupplyItemViewModel> SupplierList
        {
            get { return supplierList; }
            set
            {
                supplierList = value;
                base.RaiseNotifyPropertyChanged("SupplierList");
            }
        }
        /// <summary>
        /// Builds the supplier list from the enabled suppliers; productUid 0 (the default) means a
        /// new product, so every enabled supplier is shown without narrowing. supplierUid is the
        /// product's current supplier, kept in the list under "stockflowin" even when not active.
        /// </summary>
        public SelectedSupplierViewModel(long productUid = 0, long? supplierUid = null)
        {
            // Stored first because the filtering below reads it to decide which supplier without a
            // record to keep.
            SupplierUid = supplierUid;
            SupplierList = new ObservableCollection<SupplyItemViewModel>();
            List<Supplier> supplierlist = null;
            var iSupplierRepository = InstanceFactory.Current.GetInstance<ISupplierRepository>();
            var listInUs = iSupplierRepository?.GetSupplierList();
            supplierlist = listInUs?.ToList();//已启用供应商集合
            // With no repository, a null list or no enabled suppliers, the constructor returns
            // here and SupplierList stays empty.
            if (supplierlist == null || !supplierlist.Any()) return;
            if (productUid > 0)//不是新增，需要根据开关加载此商品供应商信息
            {
                string message = "";
                // A non-empty message means the query failed; the user is told, but the code goes
                // on with whatever records came back.
                var supplierGoodsUses = InstanceFactory.Current.GetInstance<IStockFlowServices>().QueryPageByProductUid(productUid, out message);
                if (!string.IsNullOrEmpty(message))
                {
                    AppMessageBox.Show($"{"获取商品供应商信息失败".Localize()}：{message}");
                }
                // When the product has no records, no narrowing happens and every enabled supplier
                // is listed.
                if (supplierGoodsUses != null && supplierGoodsUses.Any())
                {
                    var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                    // Stays 0 unless the config lists "stockflowin" and a current supplier above 0
                    // was passed in; it names the one supplier kept even though it has no record.
                    long DefaultSupplierUid = 0;
                    //默认供应商将提前加载不管该供应商是否已经停用还是处于同一个商品激活不激活状态
                    if (userConfigRepository.GetValue(UserConfigKeys.ConfigSettingViewItems).Contains("stockflowin"))
                    {
                        // SupplierUid is the current supplier the caller passed in; without one
                        // DefaultSupplierUid stays 0.
                        if (SupplierUid > 0)
                        {
                            DefaultSupplierUid = SupplierUid ?? 0;
                        }
                    }
                    // Keyed by supplier uid for lookup; ToDictionary throws if two records share a
                    // SupplierUid, so each supplier must appear only once.
                    var per = supplierGoodsUses.ToDictionary(T => T.SupplierUid);
                    // Walks backwards so RemoveAt only shifts items already visited. For example,
                    // uids [1,2,3] with records for 1 and 3 and default 0: index 2 keeps 3, index
                    // 1 removes 2, index 0 keeps 1, leaving [1,3].
                    for (int i = supplierlist.Count - 1; i >= 0; i--)
                    {
                        Supplier supplier = supplierlist[i];
                        if (per.ContainsKey(supplier.uid))//说明此商品此供应商激活
                        {
                            // Attaches this product's supply record to the Supplier object, which
                            // each row later exposes as CurrentSupplier.
                            supplier.SupplierRange = per[supplier.uid];
                        }
                        else
                        {
                            if (supplier.uid != DefaultSupplierUid)//默认供应商将提前加载
                            {
                                supplierlist.RemoveAt(i);//不是此供应商的跳出此此次循环
                            }
                        }
                    }
                }
            }
            // Each surviving supplier becomes a row with this view model as its parent, in
            // repository order.
            foreach (Supplier supplierView in supplierlist)
            {
                SupplierList.Add(new SupplyItemViewModel(supplierView, this));
            }
        }



        /// <summary>
        /// 输入关键字
        /// </summary>
        private string keyWork;
        /// <summary>
        /// 输入关键字
        /// </summary>
        public string KeyWork
        {
            get { return keyWork; }
            set
            {
                // Only a changed value re-runs the search and raises the change notification.
                if (keyWork != value)
                {
                    keyWork = value;
                    SearchInputKey();
                    base.RaiseNotifyPropertyChanged("KeyWork");
                }

            }
        }
        /// <summary>
        /// 搜索，获取输入关键字
        /// </summary>
        private void SearchInputKey()
        {
            // Posted with DispatcherPriority.Send. The closure reads keyWork when it runs, not
            // when it is queued.
            PeltalinApplication.BeginInvoke(() =>
            {
                // A blank or whitespace-only keyword makes every supplier visible again.
                if (string.IsNullOrWhiteSpace(keyWork))
                {
                    foreach (var item in SupplierList)
                    {
                        item.SetIsVisibility(true);
                    }
                    return;
                }
                // Case-sensitive substring match on the name. datas is a lazy query, so it is
                // re-evaluated for each item in the loop below.
                var datas = SupplierList.Where((SupplyItemViewModel T) => T.SupplyName.ToString().Contains(keyWork));
                foreach (var item in supplierList)
                {
                    item.SetIsVisibility(datas.Contains(item));
                }
            }, DispatcherPriority.Send);
        }

        public IViewCommand ClearCommand
        {
            get
            {
                // Setting KeyWork to empty already runs the search when it held text; the explicit
                // call also resets visibility when it was already empty.
                return new ActionCommand<bool>(obj =>
                {
                    KeyWork = string.Empty;
                    SearchInputKey();
                    
                });
            }
        }
    }

    /// <summary>
    /// One row of the supplier list. It copies the name and uid from the Supplier, keeps the
    /// Supplier itself, and holds the parent list so selection can be made exclusive.
    /// </summary>
    public class SupplyItemViewModel : Bindable
    {
        public long SupplyUid { get; set; }
        public string SupplyName { get; set; }
        public Supplier CurrentSupplier;//供应商对象

        private SelectedSupplierViewModel _selectedSupplierViewModel;
        public SupplyItemViewModel(Supplier supplier, SelectedSupplierViewModel selectedSupplierViewModel)
        {
            SupplyName = supplier.name;
            SupplyUid = supplier.uid;
            CurrentSupplier = supplier;
            _selectedSupplierViewModel = selectedSupplierViewModel;
            IsVisibility = true;
        }

        /// <summary>
        /// The IsVisibility setter raises no change notification, so visibility changes must go
        /// through this method to reach the view.
        /// </summary>
        internal void SetIsVisibility(bool isVisibility)
        {
            IsVisibility = isVisibility;
            RaiseNotifyPropertyChanged("IsVisibility");
        }
        /// <summary>
        /// 是否是选中供应商	
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// 是否是选中供应商	
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaiseNotifyPropertyChanged("IsSelected"); }
        }
        public bool IsVisibility { get; set; }

        public IViewCommand SelectedCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Clears every item, this one included, so the toggle below always yields
                    // true: a click selects this supplier and deselects all the others.
                    _selectedSupplierViewModel.SupplierList.ForEach(supplier => supplier.IsSelected = false);
                    IsSelected = !IsSelected;
                });
            }
        }
    }
}
