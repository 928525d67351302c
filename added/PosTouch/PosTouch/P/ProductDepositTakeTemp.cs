/*
 * This holds the values of one take-out slip. Each value carries a TemplateField or TemplateList
 * attribute whose name matches a placeholder in the template. SetTemplate must run before
 * printing, since it fills every field from the deposit, the member and the signed-in account. The
 * computed properties read values set on the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    /// <summary>
    /// The fields of a member's take-out slip (ProductDepositManager.PrintTakeOrder); the names are the #{...} keys of
    /// ProductDepositTakeTicketDataReader's template.
    /// </summary>
    internal class ProductDepositTakeTemp : BaseTemp
    {
        /// <summary>
        /// The deposit must not be null, because its time and remark are read directly. A null
        /// customer leaves the name and phone empty.
        /// </summary>
        internal void SetTemplate(string title, PeltaLin.Domain.Objects.ProductDeposit deposit, Customer customer, bool isRetryPrint, string endNote)
        {
            Title = title;
            Customer = customer;
            IsRetryPrint = isRetryPrint;
            EndNote = endNote;
            CustomerName = customer == null ? string.Empty : customer.Name;
            CustomerTel = customer == null ? string.Empty : customer.Tel;
            TakeTime = deposit.depositTime;
            Remark = deposit.remark;
            var owner = SecurityContext.Account;
            // The store name is the signed-in account's Company, or empty when no one is signed
            // in.
            StoreName = owner == null ? string.Empty : owner.Company;
            CashierName = Cashier == null ? string.Empty : Cashier.Name;
            // Null items mean a slip with no rows rather than a failure.
            var items = deposit.items ?? new List<PeltaLin.Domain.Objects.DepositItem>();
            // All products are fetched in one lookup, and the rows are then matched to them by
            // uId.
            var products = ProductManager.GetProductByUIds(items.Select(o => o.productUid.ToString()).ToList());
            Items = items.Select(o =>
            {
                var product = products.FirstOrDefault(p => p.uId == o.productUid);
                return new ItemTemp
                {
                    ProductName = product == null ? "未知物品".Localize() : product.name,
                    Attribute = product == null ? null : product.attribute6,
                    TakeQuantity = o.depositQuantity,
                    SurplusQuantity = o.surplusQty
                };
            }).ToList();
        }

        [TemplateField("标题")]
        public string TitleText
        {
            get { return Title; }
        }

        [TemplateField("重打")]
        public string RetryText
        {
            // 重打 appears only on a reprint; otherwise the field is empty.
            get { return IsRetryPrint ? "重打".Localize() : string.Empty; }
        }

        [TemplateField("会员姓名")]
        public string CustomerName { get; set; }

        [TemplateField("会员电话")]
        public string CustomerTel { get; set; }

        [TemplateField("取件时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime TakeTime { get; set; }

        [TemplateField("收银员")]
        public string CashierName { get; set; }

        [TemplateField("门店名称")]
        public string StoreName { get; set; }

        [TemplateField("备注")]
        public string Remark { get; set; }

        [TemplateField("台尾")]
        public string EndNoteText
        {
            get { return EndNote; }
        }

        /// <summary>The rows between the #item markers of the template.</summary>
        [TemplateList]
        internal List<ItemTemp> Items { get; set; }

        internal class ItemTemp
        {
            [TemplateField("商品名称")]
            public string ProductName { get; set; }

            [TemplateField("规格")]
            public string Attribute { get; set; }

            [TemplateField("取件数量", Format = "$", FormatterType = typeof(AppConvertFormatter))]
            public decimal TakeQuantity { get; set; }

            [TemplateField("剩余数量", Format = "$", FormatterType = typeof(AppConvertFormatter))]
            public decimal SurplusQuantity { get; set; }
        }

        /// <summary>
        /// These base-class hooks return fixed values for this slip.
        /// </summary>
        internal override bool ClearTemplate() => true;
        internal override string GetDriveContext() => string.Empty;
        internal override string GetCurrentContext() => string.Empty;
    }
}
