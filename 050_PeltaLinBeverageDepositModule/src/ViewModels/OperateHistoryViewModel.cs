/*
 * Prepares one operation log entry for display. It loads the full product and cashier lists to
 * resolve names, then filters the log items and adjusts some of them. It maps the numeric operate
 * type to a localized label and routes the table number into a deposit column or a take column.
 * The constructor writes productName and operateQuantity directly onto the log item objects it
 * keeps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using OperateType = PeltaLin.BeverageDepositModule.ViewModels.BeverageDepositLogOperateType;

namespace PeltaLin.BeverageDepositModule.ViewModels;

public class OperateHistoryViewModel : Bindable
{
    private ObservableCollection<BeverageDepositOrderLogitem> logItems;

    public OperateHistoryViewModel(BeverageDepositOrderOperatelog log, List<BeverageDepositOrderItem> orderItems)
    {
        Log = log;
        var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductList();
        var cashiers = InstanceFactory.Current.GetInstance<ICashierRepository>().GetAllCashier();
        // A null or empty item list leaves LogItems null rather than empty.
        if (Log.logItems != null && Log.logItems.Any())
        {
            LogItems = new ObservableCollection<BeverageDepositOrderLogitem>();
            foreach (var item in Log.logItems)
            {
                // Missing-return entries with zero or negative quantity are dropped from the list.
                if (item.operateType == (int) OperateType.MissingReturn && item.operateQuantity <= 0)
                {
                    continue;
                }
                item.productName = products?.FirstOrDefault(o => o.uId == item.productUid)?.name;
                // Change entries for a product absent from the supplied order items, or when
                // orderItems is null, keep their row but show quantity 0.
                if ((orderItems == null || !(orderItems.Any(o => (o.productUid == item.productUid)))) &&
                    item.operateType == (int) OperateType.Change)
                {
                    item.operateQuantity = 0;
                }
                LogItems.Add(item);
            }
        }
        // The name is null when no cashier matches the log's cashierUid.
        CashierName = cashiers?.FirstOrDefault(o => o.UId == log.cashierUid)?.Name;
    }

    public BeverageDepositOrderOperatelog Log { get; private set; }

    public ObservableCollection<BeverageDepositOrderLogitem> LogItems
    {
        get => logItems;
        private set
        {
            logItems = value;
            RaiseNotifyPropertyChanged(nameof(LogItems));
        }
    }

    public string operateTypeInfo
    {
        get
        {
            var type = string.Empty;
            // Types 1 to 5 and MissingReturn each get a label; any other value yields an empty
            // string.
            switch (Log.operateType)
            {
                case 1: type = "存入".Localize();
                    break;
                case 2: type = "续存".Localize();
                    break;
                case 3: type = "取出".Localize();
                    break;
                case 4: type = "修改".Localize();
                    break;
                case 5: type = "延期".Localize();
                    break;
                case (int)OperateType.MissingReturn: type = "回库".Localize();
                    break;
            }
            return type;
        }
    }

    /// <summary>
    /// The table shows under "take" only for type 3 and under "deposit" only for type 1; otherwise,
    /// or when the table number is empty, the column shows "--".
    /// </summary>
    public string TakeTableNo => string.IsNullOrEmpty(Log.tableNo) || Log.operateType != 3 ? "--" : Log.tableNo;
    public string DepositTableNo => string.IsNullOrEmpty(Log.tableNo) || Log.operateType != 1 ? "--" : Log.tableNo;
    public string CashierName { get; set; }
}
