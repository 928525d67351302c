using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Each print data type returns a readable label naming what it prints.
    /// </summary>
    public interface IClientPrintData
    {
        string GetPrintTypeInfo();
    }

    /// <summary>
    /// 宠物医院分组模型
    /// </summary>
    [Serializable]
    public class PetHospitalGroup
    {
        /// <summary>
        /// 宠物医院分组uid，唯一标识
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户在pospal的userid
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 分组名称。开方时几个字，和productAttribute2一样
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 分组商品的uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 商品数量单位。如袋等, 和productAttribute3一样
        /// </summary>
        public string numUnit { get; set; }

        /// <summary>
        /// 分组商品名称。如zhenchachengnuo， 和productAttribute4一样
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 分组商品的价格。如928，和productAttribute5一样
        /// </summary>
        public decimal sellPrice { get; set; }

        /// <summary>
        /// 1表示启用， 0表示不启用
        /// </summary>
        public int enable { get; set; }

        /// <summary>
        /// 创建时间，可为空
        /// </summary>
        public DateTime? createdDateTime { get; set; }

        /// <summary>
        /// 更新时间，可为空
        /// </summary>
        public DateTime? updatedDateTime { get; set; }
    }

    /// <summary>
    /// 客户端传递的打印数据类型
    /// </summary>
    [Serializable]
    public class ClientPrintData
    {
        public ClientPrintData()
        {

        }

        public ClientPrintData_KitchenPrint KitchenPrintData { get; set; }

        /// <summary>
        /// 用于打印小票的模型
        /// <para>一般搭配小票单据id调用</para>
        /// </summary>
        public ClientPrintData_TicketPrint TicketData { get; set; }

        public ClientPrintData_BillPrint BillData { get; set; }

        public ClientPrintData_PreOrderPrint PreOrderData { get; set; }

        public ClientPrintData_InvoicePrint InvoiceData { get; set; }

        public ClientPrintData_CashierLabelPrint CashierLabelData { get; set; }

        public ClientPrintData_RefundForWebOrderTicketPrint RefundForWebOrderTicketData { get; set; }

        /// <summary>
        /// Builds a comma-joined list of labels for every print section that is set, in a fixed
        /// order: kitchen, ticket, bill, pre-order, invoice, cashier label. When nothing is set it
        /// returns an empty string, so with only kitchen data set it returns the kitchen label
        /// alone.
        /// </summary>
        public string GetPrintTypeInfo()
        {
            List<IClientPrintData> printDatas = new List<IClientPrintData>();
            if (KitchenPrintData != null)
                printDatas.Add(KitchenPrintData);
            if (TicketData != null)
                printDatas.Add(TicketData);
            if (BillData != null)
                printDatas.Add(BillData);
            if (PreOrderData != null)
                printDatas.Add(PreOrderData);
            if (InvoiceData != null)
                printDatas.Add(InvoiceData);
            if (CashierLabelData != null)//这里作为兼容代码，可能没使用
                printDatas.Add(CashierLabelData);
            if (printDatas.Count > 0)
                return string.Join(",", printDatas.Select(T => T.GetPrintTypeInfo()));
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// 客户端传递的厨打数据类型
    /// </summary>
    public class ClientPrintData_KitchenPrint : IClientPrintData
    {
        /// <summary>
        /// Fixed label naming the kitchen print in this data's print type info.
        /// </summary>
        public string GetPrintTypeInfo()
        {
            return "厨打小票";
        }

        /// <summary>
        /// 桌台信息
        /// </summary>
        public string TableInfo { get; set; }

        /// <summary>
        /// 收银员名称
        /// </summary>
        public string CashierName { get; set; }

        /// <summary>
        /// 系统提示
        /// </summary>
        public string SystemNotice { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 客户电话
        /// </summary>
        public string CustomerTel { get; set; }

        /// <summary>
        /// 导购名称
        /// </summary>
        public string GuiderName { get; set; }

        /// <summary>
        /// 订单操作人名称
        /// </summary>
        public string OrderOperationName { get; set; }

        /// <summary>
        /// 日流水号
        /// </summary>
        public string DaySeq { get; set; }

        /// <summary>
        /// 挂单流水号
        /// </summary>
        public string TicketOrderIndex { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// 标记位
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// 商品项
        /// </summary>
        public IEnumerable<PendingOrderItem> ProductItems { get; set; }

        /// <summary>
        /// 不打印商品项
        /// </summary>
        public bool IsNotPrintItems { get; set; }

        /// <summary>
        /// 是否告诉KDS
        /// </summary>
        public bool IsNoticeKDS { get; set; }

        /// <summary>
        /// 厨房状态
        /// </summary>
        public KitchenOrderState KitchenOrderState { get; set; }

        /// <summary>
        /// 更换桌台信息
        /// </summary>
        public ChangeTableInfo ChangeTableInfo { get; set; }

        /// <summary>
        /// 退菜备注
        /// </summary>
        public string RefundRemark { get; set; }

        /// <summary>
        /// 开台操作人ID
        /// </summary>
        public long? OpenTableCashierUid { get; set; }

        /// <summary>
        /// 小票打印数据
        /// </summary>
        public ClientPrintData_TicketPrint TicketPrintData { get; set; }
    }

    /// <summary>
    /// 客户端传递厨打的桌台信息
    /// </summary>
    public class ChangeTableInfo
    {
        /// <summary>
        /// 是否需要清台
        /// </summary>
        public bool isCleanPreOrder { get; set; }

        /// <summary>
        /// 老的预点餐数据
        /// </summary>
        public PendingOrderExtend OldPendingOrderExtend { get; set; }

        /// <summary>
        /// 操作项
        /// </summary>
        public List<PendingOrderItem> ModifyItems { get; set; }

        /// <summary>
        /// 新的预点餐数据
        /// </summary>
        public PendingOrderExtend NewPendingOrderExtend { get; set; }

    }

    /// <summary>
    /// 厨打的商品项
    /// </summary>
    public class ClientPrintData_KitchenPrint_ProductItem
    {
        /// <summary>
        /// 商品项Uid
        /// </summary>
        public long ItemUid { get; set; }

        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 已发送到厨房的商品数量
        /// </summary>
        public decimal HistroyQuantity { get; set; }
    }
}
