using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{ 
    /// <summary>
    /// This is "PeltaLin Printer Template Resolver" generated file, do not edit it!
    /// </summary>
    public class EnterpriseProductRequestTicketPrint
    {
        public Int32 orderType { get; set; }
        [TemplateField("客户名称")]
        public String enterpriseName { get; set; }
        [TemplateField("业务员")]
        public String guiderName { get; set; }
        [TemplateField("工号")]
        public String jobNumber { get; set; }
        [TemplateField("销售订单号")]
        public String orderNumber { get; set; }
        [TemplateField("开单日期")]
        public String orderDate { get; set; }
        [TemplateField("销售量")]
        public String quantity { get; set; }
        [TemplateField("内部备注")]
        public String innerRemarks { get; set; }
        [TemplateField("单据备注")]
        public String remark { get; set; }
        [TemplateList]
        public List<EnterpriseProductRequestTicketPrintItem> items { get; set; }
        [TemplateField("销售额")]
        public String originalTotalAmount { get; set; }
        [TemplateField("折后金额")]
        public String productAmount { get; set; }
        [TemplateField("优惠折扣")]
        public String orderDiscount { get; set; }
        [TemplateField("优惠金额")]
        public String orderDiscountAmount { get; set; }
        [TemplateField("本单金额")]
        public String totalAmount { get; set; }
        [TemplateField("预收金额")]
        public String paymentAmount { get; set; }
        [TemplateField("账户总欠款")]
        public String enterpriseAmountInArrear { get; set; }
        [TemplateField("账户余额")]
        public String enterpriseBalance { get; set; }
        [TemplateField("挂帐额度")]
        public String enterpriseCreditLimit { get; set; }
        [TemplateField("送达时间")]
        public String deliveryTime { get; set; }
        [TemplateField("收货人")]
        public string consigneeName { get; set; }
        [TemplateField("客户电话")]
        public string consigneeTel { get; set; }
        [TemplateField("客户地址")]
        public string consigneeAddress { get; set; }
    }
    
    public class EnterpriseProductRequestTicketPrintItem {
        
        [TemplateField("商品名称")]
        [TemplateField("品项")]
        public string productName { get; set; }
        
        [TemplateField("条码")]
        public string barcode { get; set; }

        [TemplateField("分类")]
        public string categoryName { get; set; }
        
        [TemplateField("规格")]
        public string attribute6 { get; set; }
        
        [TemplateField("品牌")]
        public string brandName { get; set; }

        [TemplateField("单位")]
        public string unitName { get; set; }

        [TemplateField("配货仓")]
        public string warehouser { get; set; }
        
        [TemplateField("销售量")]
        public string quantity { get; set; }
        
        [TemplateField("折扣")]
        public string discount { get; set; }
        
        [TemplateField("折后单价")]
        public string price { get; set; }

        [TemplateField("折后金额")]
        public string amount { get; set; }

        [TemplateField("优惠折扣")]
        public string discountAfterOrderDiscount { get; set; }

        [TemplateField("优惠后单价")]
        public string sellPriceAfterOrderDiscount { get; set; }

        [TemplateField("优惠后金额")]
        public string amountAfterOrderDiscount { get; set; }
    }
}
