/*
 * Builds the printable text of a discard (write-off) ticket from an editable template file.
 * Current creates a fresh instance and makes sure the template file exists; the caller then fills
 * it through SetParam, and GetCurrentContext or GetDriveContext renders it. Rendering replaces the
 * template placeholders with the stored totals and a per-item table, hiding prices as "**" where
 * they must not be shown. V_DiscardInventoryItem is the item type that exposes the fields the
 * table reads through IDiscardInventoryItem.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PosTouch.P
{
    internal class DiscardTemp : BaseTemp
    {
        /// <summary>
        /// Replaced on every read of Current, so any values set through SetParam live only on the
        /// instance the caller took.
        /// </summary>
        private static DiscardTemp current;
        private string CashierName { get; set; }
        /// <summary>
        /// Filled by SetParam with the cashier's name when no separate discarder is given.
        /// </summary>
        private string DiscardName { get; set; } //报损人，不为空时使用
        private string DiscardTime { get; set; }
        private int TotalProductNum { get; set; }
        private int TotalQuantity { get; set; }
        private decimal TotalPurchaseAmount { get; set; }
        private decimal TotalSaleAmount { get; set; }

        public string Remark { get; set; }
        public List<IDiscardInventoryItem> DiscardItems { get; set; }

        //是否显示进价
        public bool IsShowBuyPrice { get; set; }

        protected string defaultTempate = string.Empty;

        protected string drivePrintTempateDirectoryName = string.Empty;

        protected string drivePrintTempateFileName = string.Empty;

        /// <summary>
        /// Template text cached by getContext after its first file read. Each new instance starts
        /// empty and so reads the file again.
        /// </summary>
        protected string currentTempate = string.Empty;


        private DiscardTemp()
        {
            ClearTemplate();
        }

        /// <summary>
        /// Each access builds a new instance. Take Current once and call SetParam and the render
        /// method on that same object.
        /// </summary>
        public static DiscardTemp Current
        {
            get
            {
                init();
                return current;
            }
        }

        /// <summary>
        /// Totals treat a null quantity or price as 0. TotalQuantity truncates each item's quantity
        /// to int before adding, so quantities 1.5 and 2.5 give 1 + 2 = 3. A null list gives zero
        /// totals and an empty DiscardItems.
        /// </summary>
        public void SetParam(string cashierName, string discardTime, string remark, List<IDiscardInventoryItem> discardItems, bool isShowBuyPrice = false, string discardName = "")
        {
            CashierName = cashierName;
            DiscardName = string.IsNullOrEmpty(discardName) ? cashierName : discardName;
            DiscardTime = discardTime;
            Remark = remark;

            int productNum = 0;
            int qty=0;
            decimal purchaseAmount = 0;//总进价
            decimal saleAmount = 0;//总售价
            if (discardItems!=null)
            {
                productNum = discardItems.Count;
                foreach (var ditem in discardItems)
	            {
                    qty += (int)(ditem.quantity??0);
                    purchaseAmount += (ditem.quantity ?? 0) * (ditem.buyPrice ?? 0);
                    saleAmount += (ditem.quantity ?? 0) * (ditem.sellPrice ?? 0);
	            }
            }
            TotalProductNum = productNum;
            TotalQuantity = qty;
            TotalPurchaseAmount = purchaseAmount;
            TotalSaleAmount = saleAmount;
            DiscardItems = discardItems ?? new List<IDiscardInventoryItem>();
            IsShowBuyPrice = isShowBuyPrice;
            
        }

        /// <summary>
        /// Both paths are built from the application directory, so the template sits in a DPT
        /// subfolder beside the program.
        /// </summary>
        static void init()
        {
            current = new DiscardTemp();
            current.drivePrintTempateDirectoryName = SysHelperBase.APPCURRPATH + @"DPT";
            current.drivePrintTempateFileName = SysHelperBase.APPCURRPATH + @"DPT\discard.dpt";

            current.CheckAndCreateDrivePrintTemplate();
        }

        /// <summary>
        /// Writes the default text only when the file is missing, so a template that has been
        /// edited on disk is kept.
        /// </summary>
        protected void CheckAndCreateDrivePrintTemplate()
        {
            string tempateDirectoryName = drivePrintTempateDirectoryName;
            if (!File.Exists(drivePrintTempateFileName))
            {
                if (!Directory.Exists(tempateDirectoryName))
                {
                    Directory.CreateDirectory(tempateDirectoryName);
                }
                File.WriteAllText(drivePrintTempateFileName, getDefaultTemplate());
            }
        }

        /// <summary>
        /// Lines that are not placeholders print as written. The summary placeholders take values
        /// from SetParam, and the item placeholder receives the table built by getContext.
        /// </summary>
        protected string getDefaultTemplate()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("#{店名}\r\n");
            sb.Append("收银员：#{收银员}\r\n");
            sb.Append("报损人：#{报损人}\r\n");
            sb.Append("报损时间：#{报损时间}\r\n");
            sb.Append("#{商品信息}\r\n");
            sb.Append("#{总款数}款商品报损，共#{总数量}件，总进价#{总进价}\r\n");
            sb.Append("报损金额小计：#{报损金额小计}\r\n");
            sb.Append("备注：#{备注}");

            return sb.ToString();
        }

        /// <summary>
        /// IsShowBuyPrice is not reset here, so it keeps its value until SetParam sets it again.
        /// </summary>
        internal override bool ClearTemplate()
        {
            CashierName = string.Empty;
            DiscardName = string.Empty;
            DiscardTime = string.Empty;
            Remark = string.Empty;
            TotalProductNum = 0;
            TotalQuantity = 0;
            TotalPurchaseAmount = 0;
            TotalSaleAmount = 0;
            DiscardItems = new List<IDiscardInventoryItem>();
            return true;
        }

        internal override string GetCurrentContext()
        {
            return getContext();
        }

        internal override string GetDriveContext()
        {
            return getContext();
        }

        /// <summary>
        /// Renders the ticket by filling the cached template. The discard subtotal is computed here
        /// item by item, not taken from SetParam's totals.
        /// </summary>
        private string getContext()
        {
            if (currentTempate == string.Empty)
            {
                CheckAndCreateDrivePrintTemplate();
                currentTempate = File.ReadAllText(current.drivePrintTempateFileName);
            }
            // Product ids in this list are valued at sell price and always show it. Every other
            // product is valued at buy price.
            List<Int64> listFreeProductUids = DAL.ProductCommonAttributeService.GetCommonAttributeForDiscardPriceType();
            decimal amount = 0;

            string context = currentTempate;

            context = context.Replace("#{店名}", SecurityContext.Account.Company);
            string splitString = StringHelper.SubStr("-----------------------------------------------", GlobalProperty.TicketPrintSize, "", true);
            StringBuilder template3 = new StringBuilder();
            template3.AppendLine(splitString);

            // The name column is 18 characters narrower than the ticket width; the header text
            // fills the remaining 18.
            template3.AppendLine(StringHelper.PadRight("商品名称", GlobalProperty.TicketPrintSize - 18, " ", true) + "单价   数量   原因");

            bool isFill = true;
            foreach (var item in DiscardItems)
            {
                // The price column shows "**" unless the product is in the sell-price list or buy
                // prices may be shown.
                string sellPrice = "**";
                if (listFreeProductUids.Contains(item.productUid))
                {
                    amount += (item.sellPrice ?? 0) * (item.quantity ?? 0);
                }
                else
                {
                    amount += (item.buyPrice ?? 0) * (item.quantity ?? 0);
                }
                if (listFreeProductUids.Contains(item.productUid))
                {
                    sellPrice = item.sellPrice.ToString();
                }
                else if (this.IsShowBuyPrice)
                {
                    sellPrice = item.buyPrice.ToString();
                }

                // Once any item's price is hidden, isFill stays false and the subtotal prints as
                // "**". For example, item A in the list (sell 5, qty 2) plus item B outside it,
                // with buy prices hidden: A shows 5, B shows "**", and the subtotal is masked even
                // though amount holds 10 plus B's cost. With no items, the subtotal prints 0.
                if (isFill)
                    isFill = !sellPrice.Equals("**");

                // The name and reason are broken into lines at their column widths. The rows are
                // then built side by side, so a two-line name with a one-line reason gives two
                // rows, and price and quantity appear only on the first row.
                string name = StringHelper.Insert(item.Name, GlobalProperty.TicketPrintSize - 18, "\n", true, 1);
                string reason = StringHelper.Insert(item.Reason, 12, "\n", true, 1);
                string[] names = name.Split(new string[] { "\n" }, StringSplitOptions.None);
                string[] reasons = reason.Split(new string[] { "\n" }, StringSplitOptions.None);
                int max = Math.Max(names.Length, reasons.Length);
                StringBuilder template2 = new StringBuilder();

                for (int i = 0; i < max; i++)
                {
                    if (i > 0)
                        template2.Append("\n");
                    template2.Append(StringHelper.PadRight(names.Length > i ? names[i] : "", GlobalProperty.TicketPrintSize - 18, " ", true));
                    template2.Append((i==0?sellPrice:"").PadLeft(2).PadRight(7));
                    template2.Append((i==0?item.quantity.ToString():"").PadLeft(2).PadRight(7));
                    template2.Append(StringHelper.PadRight(reasons.Length > i ? reasons[i] : "", 12, " ", true));
                }

                template3.Append(template2.ToString() + "\n");
            }
            template3.Append(splitString);

            // The purchase and sale totals are hidden unless IsShowBuyPrice is set. The sale-total
            // and divider placeholders take effect only if the template file contains them, since
            // the default template does not.
            context = context.Replace("#{收银员}", this.CashierName)
                .Replace("#{报损人}", this.DiscardName)
                .Replace("#{报损时间}", this.DiscardTime)
                .Replace("#{总款数}", this.TotalProductNum.ToString())
                .Replace("#{总数量}", this.TotalQuantity.ToString())
                .Replace("#{总进价}", IsShowBuyPrice ? this.TotalPurchaseAmount.ToString() : "**")
                .Replace("#{报损金额小计}", isFill ? amount.ToString() : "**")
                .Replace("#{总售价}", IsShowBuyPrice ? this.TotalSaleAmount.ToString() : "**")
                .Replace("#{分割线}", splitString)
                .Replace("#{备注}", StringHelper.Insert(this.Remark, GlobalProperty.TicketPrintSize - 4, "\n", true, 1))
                .Replace("#{商品信息}", template3.ToString());

            // Bracket markers in the template become printer control codes: "[%" switches to bold,
            // "[[" to large text, and both closing markers return to normal text.
            context = context.Replace("[%", TicketPrinter.blodFont).Replace("[[", TicketPrinter.bigFont).Replace("%]", TicketPrinter.normalFont).Replace("]]", TicketPrinter.normalFont);

            // For this one application edition, a card term in the rendered text is renamed.
            if (PeltaLin.Domain.Objects.PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix") {
                context = context.Replace("预付卡", "集团卡");
            }
            return context;
        }
    }


    /// <summary>
    /// Properties marked JsonIgnore are for display and are left out of Json.NET serialization.
    /// Batch, ShowBuyPrice, the batch costs and enableSn are serialized.
    /// </summary>
    [System.Serializable]
    internal class V_DiscardInventoryItem : DiscardInventoryItem, IDiscardInventoryItem
    {
        [Newtonsoft.Json.JsonIgnore]
        public string Barcode { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Name { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Category { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Color { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Rule { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Reason { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Unit { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Attribute6 { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string Stock { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public Product BelongProduct { get; set; }
        public string Batch { get; set; }
        public string ShowBuyPrice { get; set; }

        public List<ProductBatchCost> lstBatchCosts { get; set; }

        public bool enableSn { get; set; }

        /// <summary>
        /// Returns an empty string outside the IMEI mobile-shop setup or when there is no product
        /// id. Otherwise it returns "-" when serial numbers are off, or selected count over
        /// quantity, where a null serial list counts as 0 and a null quantity shows as 1.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ProductSnInfo {
            get {
                string result = "";
                if (PosClientContext.IndustryVersion == IndustryVersion.IMEI && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.MobileShop && this.productUid > 0)
                {
                    if(enableSn)
                        result = "已选 {0}/{1}".FormatWith(this.productSns?.Count??0, this.quantity??1);
                    else
                        result = "-";
                }

                return result;
            }
        }

        #region IDiscardInventoryItem 
        /// <summary>
        /// These explicit implementations expose the inherited item fields under the interface that
        /// DiscardTemp reads.
        /// </summary>
        long IDiscardInventoryItem.productUid
        {
            get { return this.productUid; }
        }

        decimal? IDiscardInventoryItem.quantity
        {
            get { return this.quantity; }
        }

        decimal? IDiscardInventoryItem.buyPrice
        {
            get { return this.buyPrice; }
        }

        decimal? IDiscardInventoryItem.sellPrice
        {
            get { return this.sellPrice; }
        }
        #endregion

    }


    
}
