/*
 * Builds display state for one request order in a single pass in the constructor. Static Format
 * helpers fill the text properties, and the status picks which buttons show. The three commands
 * each hand the original DTO back to the ViewController. A null DTO is tolerated: text comes out
 * empty or null, all three show flags are false, and every command does nothing. The properties
 * are set once and raise no change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.BeverageDepositModule.ViewModels;

/// <summary>
/// 押酒操作申请单单项视图模型。将接口DTO转换为前端展示友好的属性。
/// </summary>
public class BeverageDepositRequestOrderViewModel : Bindable
{
    /// <summary>
    /// Kept so the commands pass the controller the same instance this row was built from.
    /// </summary>
    private readonly BeverageDepositRequestOrderDto requestOrder;
    private readonly ViewController viewController;

    public BeverageDepositRequestOrderViewModel(
        ViewController viewController,
        BeverageDepositRequestOrderDto requestOrder)
    {
        this.viewController = viewController;
        this.requestOrder = requestOrder;

        RequestOrderNo = requestOrder?.requestOrderNo;
        Requester = FormatRequester(requestOrder);
        // The create time is preferred, and the update time is used only when the create time is
        // null; if both are null, ApplyTimeText is empty.
        ApplyTime = requestOrder?.createDateTime ?? requestOrder?.updateDateTime;
        ApplyTimeText = ApplyTime == null
            ? string.Empty
            : ApplyTime.Value.ToString("yyyy/MM/dd HH:mm:ss");
        Customer = requestOrder?.customerName;
        Tel = requestOrder?.customerTel;
        CustomerDetail = FormatCustomerDetail(requestOrder);
        Table = FormatTable(requestOrder);
        TableNo = requestOrder?.tableNo;
        // The area number is shown only alongside a table number. With no table number AreaNumber
        // is empty, even though Table then falls back to the area number.
        AreaNumber = string.IsNullOrEmpty(requestOrder?.tableNo) ? string.Empty : requestOrder?.areaNumber;
        // A null DTO is looked up as status 0, but the command flags below stay false because they
        // test for null separately.
        Status = FormatStatus(requestOrder?.status ?? 0);
        StatusExtra = FormatStatusExtra(requestOrder);
        DepositOrderNo = requestOrder?.beverageDepositOrderNo;
        ProductSummary = FormatProductSummary(requestOrder?.items);

        // Status 0 shows confirm and void together; any other status, for example -1 or 100, shows
        // only view detail.
        CanShowConfirmCommand = requestOrder != null && requestOrder.status == 0;
        CanShowVoidCommand = requestOrder != null && requestOrder.status == 0;
        // 仅待审核（status==0）时展示确认和作废按钮，其余状态展示查看详情。
        CanShowViewDetailCommand = requestOrder != null && requestOrder.status != 0;

        ConfirmCommandVisibility = CanShowConfirmCommand ? Visibility.Visible : Visibility.Collapsed;
        VoidCommandVisibility = CanShowVoidCommand ? Visibility.Visible : Visibility.Collapsed;
        ViewDetailCommandVisibility = CanShowViewDetailCommand ? Visibility.Visible : Visibility.Collapsed;

        ConfirmCommand = new ActionCommand(OnConfirm);
        VoidCommand = new ActionCommand(OnVoid);
        ViewDetailCommand = new ActionCommand(OnViewDetail);
    }

    /// <summary>
    /// 申请单号。
    /// </summary>
    public string RequestOrderNo { get; private set; }

    /// <summary>
    /// 申请人。
    /// </summary>
    public string Requester { get; private set; }

    /// <summary>
    /// 申请时间。
    /// </summary>
    public DateTime? ApplyTime { get; private set; }

    /// <summary>
    /// 申请时间（展示用格式）。
    /// </summary>
    public string ApplyTimeText { get; private set; }

    /// <summary>
    /// 客户。
    /// </summary>
    public string Customer { get; private set; }

    /// <summary>
    /// 客户手机号。
    /// </summary>
    public string Tel { get; private set; }

    /// <summary>
    /// 客户详情。
    /// </summary>
    public string CustomerDetail { get; private set; }

    /// <summary>
    /// 桌位。
    /// </summary>
    public string Table { get; private set; }

    /// <summary>
    /// 桌号。
    /// </summary>
    public string TableNo { get; private set; }

    /// <summary>
    /// 区域号。
    /// </summary>
    public string AreaNumber { get; private set; }

    /// <summary>
    /// 状态。
    /// </summary>
    public string Status { get; private set; }

    /// <summary>
    /// 状态附加信息。
    /// </summary>
    public string StatusExtra { get; private set; }

    /// <summary>
    /// 寄存单号。
    /// </summary>
    public string DepositOrderNo { get; private set; }

    /// <summary>
    /// 商品摘要。
    /// </summary>
    public string ProductSummary { get; private set; }

    /// <summary>
    /// 是否展示确认操作。
    /// </summary>
    public bool CanShowConfirmCommand { get; private set; }

    /// <summary>
    /// 是否展示作废操作。
    /// </summary>
    public bool CanShowVoidCommand { get; private set; }

    /// <summary>
    /// 是否展示查看详情操作。
    /// </summary>
    public bool CanShowViewDetailCommand { get; private set; }

    /// <summary>
    /// 确认按钮展示样式。
    /// </summary>
    public Visibility ConfirmCommandVisibility { get; private set; }

    /// <summary>
    /// 作废按钮展示样式。
    /// </summary>
    public Visibility VoidCommandVisibility { get; private set; }

    /// <summary>
    /// 查看详情按钮展示样式。
    /// </summary>
    public Visibility ViewDetailCommandVisibility { get; private set; }

    /// <summary>
    /// 确认申请单命令。
    /// </summary>
    public IViewCommand ConfirmCommand { get; private set; }

    /// <summary>
    /// 作废申请单命令。
    /// </summary>
    public IViewCommand VoidCommand { get; private set; }

    /// <summary>
    /// 查看申请单详情命令。
    /// </summary>
    public IViewCommand ViewDetailCommand { get; private set; }

    private void OnConfirm()
    {
        // The guard repeats the visibility rule, so running the command while its button is hidden
        // never reaches the controller.
        if (!CanShowConfirmCommand)
        {
            return;
        }

        viewController.OnConfirmRequestOrder(requestOrder);
    }

    private void OnVoid()
    {
        if (!CanShowVoidCommand)
        {
            return;
        }

        viewController.OnVoidRequestOrder(requestOrder);
    }

    private void OnViewDetail()
    {
        if (!CanShowViewDetailCommand)
        {
            return;
        }

        viewController.OnViewRequestOrder(requestOrder);
    }

    /// <summary>
    /// A non-empty table number wins; otherwise the area number is returned, and it may itself be
    /// null.
    /// </summary>
    private static string FormatTable(BeverageDepositRequestOrderDto order)
    {
        if (order == null)
        {
            return string.Empty;
        }

        if (!string.IsNullOrEmpty(order.tableNo))
        {
            return order.tableNo;
        }

        return order.areaNumber;
    }

    private static string FormatStatus(int status)
    {
        return BeverageDepositRequestOrderPolicy.GetStatusName(status);
    }

    /// <summary>
    /// Returns the cashier name, or an empty string, never null.
    /// </summary>
    private static string FormatRequester(BeverageDepositRequestOrderDto order)
    {
        if (order == null)
        {
            return string.Empty;
        }

        if (!string.IsNullOrEmpty(order.requesterCashierName))
        {
            return order.requesterCashierName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Joins the non-empty phone and customer number with " / ": both give "tel / number", one
    /// gives that value alone, and neither gives an empty string.
    /// </summary>
    private static string FormatCustomerDetail(BeverageDepositRequestOrderDto order)
    {
        if (order == null)
        {
            return string.Empty;
        }

        var parts = new List<string>();
        if (!string.IsNullOrEmpty(order.customerTel))
        {
            parts.Add(order.customerTel);
        }

        if (!string.IsNullOrEmpty(order.customerNumber))
        {
            parts.Add(order.customerNumber);
        }

        return string.Join(" / ", parts);
    }

    /// <summary>
    /// Order of precedence: a void reason for status -1 is checked first. Next comes the deposit
    /// order number, shown only when IsAuditPassed or status 100 holds. Otherwise the result is
    /// empty, so a status -1 order with no reason falls through to the deposit check.
    /// </summary>
    private static string FormatStatusExtra(BeverageDepositRequestOrderDto order)
    {
        if (order == null)
        {
            return string.Empty;
        }

        if (order.status == -1 && !string.IsNullOrEmpty(order.delReason))
        {
            return $"作废原因：{order.delReason}";
        }

        if (!string.IsNullOrEmpty(order.beverageDepositOrderNo) &&
            (BeverageDepositRequestOrderPolicy.IsAuditPassed(order.status) || order.status == 100))
        {
            return $"寄存单：{order.beverageDepositOrderNo}";
        }

        return string.Empty;
    }

    /// <summary>
    /// Counts only after-operation items. For example, deposit quantities 2 and 1.5 give "2种酒水
    /// 3.5瓶". The 0.## format drops trailing zeros, so 3.00 prints as 3.
    /// </summary>
    private static string FormatProductSummary(IEnumerable<BeverageDepositRequestOrderItem> items)
    {
        var afterItems = GetAfterItems(items).ToList();
        if (!afterItems.Any())
        {
            return string.Empty;
        }

        var totalQuantity = afterItems.Sum(o => o.depositQuantity);
        return $"{afterItems.Count}种酒水 {totalQuantity:0.##}瓶";
    }

    /// <summary>
    /// Keeps non-null items with operationStage 2 and status &gt;= 0. A null list yields an empty
    /// sequence, so the summary is empty.
    /// </summary>
    private static IEnumerable<BeverageDepositRequestOrderItem> GetAfterItems(IEnumerable<BeverageDepositRequestOrderItem> items)
    {
        return items?.Where(o => o != null &&
                                 o.operationStage == 2 &&
                                 o.status >= 0) ?? Enumerable.Empty<BeverageDepositRequestOrderItem>();
    }
}
