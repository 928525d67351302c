using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{ 
    /// <summary>
    /// This is "PeltaLin Printer Template Resolver" generated file, do not edit it!
    /// </summary>
    public class EnterpriseProductRequestRefundTicketPrint
    {
        public Int32 orderType { get; set; }
        [TemplateField("客户名称")]
        public String enterpriseName { get; set; }
        [TemplateField("业务员")]
        public String guiderName { get; set; }
        [TemplateField("工号")]
        public String jobNumber { get; set; }
        [TemplateField("退货申请单号")]
        public String orderNumber { get; set; }
        [TemplateField("销售订单号")]
        public String sourceOrderNumber { get; set; }
        [TemplateField("开单日期")]
        public String orderDate { get; set; }
        [TemplateField("退货量")]
        public String quantity { get; set; }
        [TemplateField("单据备注")]
        public String remark { get; set; }
        [TemplateList]
        public List<EnterpriseProductRequestRefundTicketPrintItem> items { get; set; }
        [TemplateField("退货金额")]
        public String totalAmount { get; set; }
        [TemplateField("已退金额")]
        public String refundAmount { get; set; }
        [TemplateField("转存金额")]
        public String rechargeAmount { get; set; }
        [TemplateField("退货人")]
        public String consigneeName { get; set; }
        [TemplateField("客户电话")]
        public String consigneeTel { get; set; }
        [TemplateField("客户地址")]
        public String consigneeAddress { get; set; }
    }
    
    public class EnterpriseProductRequestRefundTicketPrintItem {
        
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

        [TemplateField("退货仓")]
        public string warehouser { get; set; }
        
        [TemplateField("退货量")]
        public string quantity { get; set; }
        
        [TemplateField("退货价")]
        public string price { get; set; }

        [TemplateField("退货金额")]
        public string amount { get; set; }
    }
}
