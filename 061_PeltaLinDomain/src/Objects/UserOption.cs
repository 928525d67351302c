/*
 * Holds a merchant's option settings loaded from one database row and derives printing and
 * checkout choices from them. Create copies each named column into a property. The extension
 * methods in UserOptionExtensions then read those properties: they pick a printer template and its
 * size from the selected paper size, test the stock and balance-window flags, and choose a
 * wipe-zero mode by a fixed precedence. Every extension accepts a null option and answers with an
 * empty string, 32, false, 0 or WipeZeroMode.None. Only GetChitPrinterTemplate also consults the
 * repository's extended option record, and it does so only when the client runs the Fresh industry
 * version.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Repositories;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class UserOption
    {
        public long UserId
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        /// <summary>
        /// This property and the wrapped ones after it, through TicketPrinterTemplate110, only
        /// forward to the private fields declared further down. No setter checks its input, so
        /// negative numbers and null strings are stored as given.
        /// </summary>
        public decimal AmountExchangePoint
        {
            get
            {
                return this.amountExchangePoint;
            }
            set
            {
                this.amountExchangePoint = value;
            }
        }

        public decimal PointExchangeAmount
        {
            get
            {
                return this.pointExchangeAmount;
            }
            set
            {
                this.pointExchangeAmount = value;
            }
        }

        /// <summary>
        /// This is a byte, so Create passes (byte)0 as its default to make GetValue produce the
        /// same type.
        /// </summary>
        public byte PopulateFromStore
        {
            get
            {
                return this.populateFromStore;
            }
            set
            {
                this.populateFromStore = value;
            }
        }

        public decimal WeeklySalesTarget
        {
            get
            {
                return this.weeklySalesTarget;
            }
            set
            {
                this.weeklySalesTarget = value;
            }
        }

        /// <summary>
        /// The backing field starts as an empty string, but Create overwrites it with whatever
        /// GetValue yields for a null default. A row-built object can therefore hold null here, and
        /// GetTicketTemplate turns that null back into an empty string.
        /// </summary>
        public string TicketPrinterTemplate
        {
            get
            {
                return this.ticketPrinterTemplate;
            }
            set
            {
                this.ticketPrinterTemplate = value;
            }
        }

        /// <summary>
        /// GetNotBarcodeProductPoint returns this unchanged and substitutes 0 only when the option
        /// object itself is null.
        /// </summary>
        public int BarcodeProductPoint
        {
            get
            {
                return this.barcodeProductPoint;
            }
            set
            {
                this.barcodeProductPoint = value;
            }
        }

        /// <summary>
        /// DisableSaleWithStockBelowZero treats only the value 1 as set; 0, 2 or -1 all read as
        /// off.
        /// </summary>
        public int StockBelowZero
        {
            get
            {
                return this.stockBelowZero;
            }
            set
            {
                this.stockBelowZero = value;
            }
        }

        /// <summary>
        /// EnableBalanceKeepWindow likewise reacts only to exactly 1.
        /// </summary>
        public int BalanceKeepWindow
        {
            get
            {
                return this.balanceKeepWindow;
            }
            set
            {
                this.balanceKeepWindow = value;
            }
        }

        /// <summary>
        /// GetWipeZeroMode checks this flag, the three below it and BalanceRoundingYuan in a fixed
        /// order, and the first one equal to 1 decides the mode. If several are set at once,
        /// precedence picks one and nothing is rejected.
        /// </summary>
        public int BalanceWipeZeroJiao
        {
            get
            {
                return this.balanceWipeZeroJiao;
            }
            set
            {
                this.balanceWipeZeroJiao = value;
            }
        }

        public int BalanceWipeZeroFen
        {
            get
            {
                return this.balanceWipeZeroFen;
            }
            set
            {
                this.balanceWipeZeroFen = value;
            }
        }

        public int BalanceRoundingJiao
        {
            get
            {
                return this.balanceRoundingJiao;
            }
            set
            {
                this.balanceRoundingJiao = value;
            }
        }

        public int BalanceRoundingFen
        {
            get
            {
                return this.balanceRoundingFen;
            }
            set
            {
                this.balanceRoundingFen = value;
            }
        }

        public int BalanceRoundingYuan
        {
            get
            {
                return this.balanceRoundingYuan;
            }
            set
            {
                this.balanceRoundingYuan = value;
            }
        }

        /// <summary>
        /// GetWipeZeroMode reads this only when none of the five flags equals 1, and casts the
        /// integer straight to WipeZeroMode.
        /// </summary>
        public int BalanceWipeMode
        {
            get
            {
                return this.balanceWipeMode;
            }
            set
            {
                this.balanceWipeMode = value;
            }
        }

        public string TicketReceiptMessage
        {
            get
            {
                return this.ticketReceiptMessage;
            }
            set
            {
                this.ticketReceiptMessage = value;
            }
        }

        public int WebOrderRewarning
        {
            get
            {
                return this.webOrderRewarning;
            }
            set
            {
                this.webOrderRewarning = value;
            }
        }

        public int CustomerPayAuth
        {
            get
            {
                return this.customerPayAuth;
            }
            set
            {
                this.customerPayAuth = value;
            }
        }

        public int CustomerPaidSendSms
        {
            get
            {
                return this.customerPaidSendSms;
            }
            set
            {
                this.customerPaidSendSms = value;
            }
        }

        /// <summary>
        /// GetLabelMessage returns an empty string in place of null here.
        /// </summary>
        public string LabelMessage
        {
            get
            {
                return this.labelMessage;
            }
            set
            {
                this.labelMessage = value;
            }
        }

        /// <summary>
        /// This value chooses the receipt template and its size together. 110 gives
        /// TicketPrinterTemplate110 and size 66, 80 gives TicketPrinterTemplate80 and 48, and any
        /// other value, including 0 and 58, gives TicketPrinterTemplate and 32.
        /// </summary>
        public int SelectedTicketPrinterTemplate
        {
            get
            {
                return this.selectedTicketPrinterTemplate;
            }
            set
            {
                this.selectedTicketPrinterTemplate = value;
            }
        }

        public string TicketPrinterTemplate80
        {
            get
            {
                return this.ticketPrinterTemplate80;
            }
            set
            {
                this.ticketPrinterTemplate80 = value;
            }
        }

        public string TicketPrinterTemplate110
        {
            get
            {
                return this.ticketPrinterTemplate110;
            }
            set
            {
                this.ticketPrinterTemplate110 = value;
            }
        }

        /// <summary>
        /// The type is nullable, yet Create wraps the decimal it reads, so a row-built object never
        /// holds null here or in ServiceFeeRate; the default passed for both is 0.
        /// </summary>
        public decimal? TaxFeeRate { get; set; }

        public decimal? ServiceFeeRate { get; set; }

        public int CustomerRechargeToHeadquarter { get; set; }

        /// <summary>
        /// Only 80 switches kitchen output to KitchenPrinterTemplate80 and size 48; every other
        /// value, 110 included, uses KitchenPrinterTemplate and size 32.
        /// </summary>
        public int SelectedKitchenPrinterTemplate { get; set; }

        public string KitchenPrinterTemplate { get; set; }

        public string KitchenPrinterTemplate80 { get; set; }

        public string KitchenPrinterTemplate110 { get; set; }

        public string ChitPrinterTemplate { get; set; }

        public string ChitPrinterTemplate80 { get; set; }

        /// <summary>
        /// Create always assigns a non-null value here. In GetChitPrinterTemplate and
        /// GetChitPrinterSize only 80 selects ChitPrinterTemplate80 and size 48; null, 58 or any
        /// other value means ChitPrinterTemplate and 32.
        /// </summary>
        public int? SelectedChitPrinterTemplate { get; set; }

        /// <summary>
        /// 仅快店使用，会员号是否在销售端隐私显示（1显示，0不显示）
        /// </summary>
        public int? showcustomersecretinfoatterminal { get; set; }

        /// <summary>
        /// 仅N店使用，余额要保留的口袋名称（null不保留、空串保留所有）
        /// </summary>
        public string BalanceWipeLimitPayMethods { get; set; }

        private long userId;

        private decimal amountExchangePoint;

        private decimal pointExchangeAmount;

        private byte populateFromStore;

        private decimal weeklySalesTarget;

        /// <summary>
        /// The empty-string start applies only to objects made with new; Create replaces it with
        /// the row's value.
        /// </summary>
        private string ticketPrinterTemplate = string.Empty;

        private int barcodeProductPoint;

        private int stockBelowZero;

        private int balanceKeepWindow;

        private int balanceWipeZeroJiao;

        private int balanceWipeZeroFen;

        private int balanceRoundingJiao;

        private int balanceRoundingFen;

        private int balanceRoundingYuan;

        private int balanceWipeMode;

        /// <summary>
        /// As with ticketPrinterTemplate, Create overwrites this empty-string start.
        /// </summary>
        private string ticketReceiptMessage = string.Empty;

        private int webOrderRewarning;

        private int customerPayAuth;

        private int customerPaidSendSms;

        private string labelMessage;

        private int selectedTicketPrinterTemplate;

        private string ticketPrinterTemplate80;

        private string ticketPrinterTemplate110;

        /// <summary>
        /// Reads each column by the camel-case name given and passes a typed default such as 0, 0L,
        /// default(decimal), (byte)0 or null, so GetValue returns the property's type. No setter
        /// depends on another property, so the order of the assignments has no effect.
        /// </summary>
        public static UserOption Create(DataRow row)
        {
            UserOption userOption = new UserOption
            {
                UserId = row.GetValue("userId", 0L)
            };
            userOption.AmountExchangePoint = row.GetValue("amountExchangePoint", default(decimal));
            userOption.PointExchangeAmount = row.GetValue("pointExchangeAmount", default(decimal));
            userOption.PopulateFromStore = row.GetValue("populateFromStore", (byte)0);
            userOption.WeeklySalesTarget = row.GetValue("weeklySalesTarget", default(decimal));
            userOption.TicketPrinterTemplate = row.GetValue<string>("ticketPrinterTemplate", null);
            userOption.BarcodeProductPoint = row.GetValue("barcodeProductPoint", 0);
            userOption.StockBelowZero = row.GetValue("stockBelowZero", 0);
            userOption.BalanceKeepWindow = row.GetValue("balanceKeepWindow", 0);
            userOption.BalanceWipeZeroJiao = row.GetValue("balanceWipeZeroJiao", 0);
            userOption.BalanceWipeZeroFen = row.GetValue("balanceWipeZeroFen", 0);
            userOption.BalanceRoundingJiao = row.GetValue("balanceRoundingJiao", 0);
            userOption.BalanceRoundingFen = row.GetValue("balanceRoundingFen", 0);
            userOption.BalanceRoundingYuan = row.GetValue("balanceRoundingYuan", 0);
            userOption.TicketReceiptMessage = row.GetValue<string>("ticketReceiptMessage", null);
            userOption.WebOrderRewarning = row.GetValue("webOrderRewarning", 0);
            userOption.CustomerPayAuth = row.GetValue("customerPayAuth", 0);
            userOption.CustomerPaidSendSms = row.GetValue("customerPaidSendSms", 0);
            userOption.LabelMessage = row.GetValue<string>("labelMessage", null);
            userOption.TicketPrinterTemplate80 = row.GetValue<string>("ticketPrinterTemplate80", null);
            userOption.TicketPrinterTemplate110 = row.GetValue<string>("ticketPrinterTemplate110", null);
            userOption.SelectedTicketPrinterTemplate = row.GetValue("selectedTicketPrinterTemplate", 0);
            // Wrapping the result in new decimal? makes it a non-null value, so these two rates
            // never come out null; the GetNullableValue call below is the one that keeps null.
            userOption.TaxFeeRate = new decimal?(row.GetValue("taxFeeRate", default(decimal)));
            userOption.ServiceFeeRate = new decimal?(row.GetValue("serviceFeeRate", default(decimal)));
            userOption.CustomerRechargeToHeadquarter = row.GetValue("customerRechargeToHeadquarter", 0);
            userOption.KitchenPrinterTemplate = row.GetValue<string>("kitchenPrinterTemplate", null);
            userOption.KitchenPrinterTemplate80 = row.GetValue<string>("kitchenPrinterTemplate80", null);
            userOption.SelectedKitchenPrinterTemplate = row.GetValue("selectedKitchenPrinterTemplate", 0);
            userOption.ChitPrinterTemplate = row.GetValue<string>("chitPrinterTemplate", null);
            userOption.ChitPrinterTemplate80 = row.GetValue<string>("chitPrinterTemplate80", null);
            // The same wrapping applies here, so the chit selection is always set. When the 0
            // default applies, the chit methods treat it like any value other than 80.
            userOption.SelectedChitPrinterTemplate = new int?(row.GetValue("selectedChitPrinterTemplate", 0));
            // This setting is read through GetNullableValue with a null default, so it can stay
            // null, unlike the int? properties set above.
            userOption.showcustomersecretinfoatterminal = row.GetNullableValue<int>("showcustomersecretinfoatterminal", null);
            userOption.BalanceWipeLimitPayMethods = row.GetValue<string>("balanceWipeLimitPayMethods", null);
            userOption.BalanceWipeMode = row.GetValue("balanceWipeMode", 0);
            return userOption;
        }
    }
    /// <summary>
    /// These are extension methods, so calling one on a null UserOption runs the method body
    /// without throwing. Each body checks for null before touching a property.
    /// </summary>
    public static class UserOptionExtensions
    {
        public static string GetKitchenTemplate(this UserOption userOption)
        {
            // Example: SelectedKitchenPrinterTemplate 80 with KitchenPrinterTemplate80 null yields
            // an empty string rather than the other template. A selection of 58 or 0 yields
            // KitchenPrinterTemplate, or an empty string if that is null.
            return (userOption == null) ? string.Empty : ((userOption.SelectedKitchenPrinterTemplate != 80) ? (userOption.KitchenPrinterTemplate ?? string.Empty) : (userOption.KitchenPrinterTemplate80 ?? string.Empty));
        }

        public static string GetTicketTemplate(this UserOption userOption)
        {
            if (userOption == null)
            {
                return string.Empty;
            }
            int selectedTicketPrinterTemplate = userOption.SelectedTicketPrinterTemplate;
            // Checks 110 before 80 and falls back to TicketPrinterTemplate for every other value;
            // GetTicketPrintSize branches the same way, so the template and its size stay paired.
            if (selectedTicketPrinterTemplate == 110)
            {
                return userOption.TicketPrinterTemplate110 ?? string.Empty;
            }
            if (selectedTicketPrinterTemplate != 80)
            {
                return userOption.TicketPrinterTemplate ?? string.Empty;
            }
            return userOption.TicketPrinterTemplate80 ?? string.Empty;
        }

        public static string GetChitPrinterTemplate(this UserOption userOption)
        {
            // Picks a chit template in two stages. In the Fresh industry version, a non-empty
            // order-voucher template from the extended options wins. Otherwise, or when that
            // template is empty, the chit selection on UserOption decides.
            if (userOption == null)
            {
                return string.Empty;
            }
            if (PosClientContext.IndustryVersion == IndustryVersion.Fresh)
            {
                // The repository is resolved and the extended record loaded on every call, so each
                // Fresh chit lookup repeats this work; a null record skips straight to the chit
                // selection.
                IUserOptionRepository @object = ObjectsContainer.GetObject<IUserOptionRepository>(false);
                UserOptionExt userOptionExtInfo = @object.GetUserOptionExtInfo();
                if (userOptionExtInfo != null)
                {
                    var selectedOrderVoucherPrinterTemplate2 = userOptionExtInfo.SelectedOrderVoucherPrinterTemplate;
                    // Zero or a negative number means no order-voucher choice. For 58, 80 or 110
                    // the matching template is returned only if it is non-empty. An empty
                    // template, or any other positive number such as 76, breaks out and falls
                    // through. Example: selection 80 with an empty OrderVoucherPrinterTemplate80
                    // continues to SelectedChitPrinterTemplate.
                    if (selectedOrderVoucherPrinterTemplate2 > 0)
                    {
                        switch (userOptionExtInfo.SelectedOrderVoucherPrinterTemplate)
                        {
                            case 58:
                                if (!string.IsNullOrEmpty(userOptionExtInfo.OrderVoucherPrinterTemplate))
                                {
                                    return userOptionExtInfo.OrderVoucherPrinterTemplate;
                                }
                                break;
                            case 80:
                                if (!string.IsNullOrEmpty(userOptionExtInfo.OrderVoucherPrinterTemplate80))
                                {
                                    return userOptionExtInfo.OrderVoucherPrinterTemplate80;
                                }
                                break;
                            case 110:
                                if (!string.IsNullOrEmpty(userOptionExtInfo.OrderVoucherPrinterTemplate110))
                                {
                                    return userOptionExtInfo.OrderVoucherPrinterTemplate110;
                                }
                                break;
                        }
                    }
                }
            }
            // Only 80 picks ChitPrinterTemplate80; null, 58 and every other value land on
            // ChitPrinterTemplate, with null turned into an empty string in both cases.
            int? selectedChitPrinterTemplate = userOption.SelectedChitPrinterTemplate;
            if (selectedChitPrinterTemplate!=null)
            {
                switch (selectedChitPrinterTemplate.GetValueOrDefault())
                {
                    case 80:
                        return userOption.ChitPrinterTemplate80 ?? string.Empty;
                }
            }
            return userOption.ChitPrinterTemplate ?? string.Empty;
        }

        public static int GetKitchenPrintSize(this UserOption userOption)
        {
            if (userOption == null)
            {
                return 32;
            }
            // Mirrors GetKitchenTemplate: 80 gives 48 and anything else gives 32, the same size
            // returned for a null option.
            int selectedKitchenPrinterTemplate = userOption.SelectedKitchenPrinterTemplate;
            if (selectedKitchenPrinterTemplate != 80)
            {
                return 32;
            }
            return 48;
        }

        public static int GetTicketPrintSize(this UserOption userOption)
        {
            if (userOption == null)
            {
                return 32;
            }
            int selectedTicketPrinterTemplate = userOption.SelectedTicketPrinterTemplate;
            // 110 gives 66, 80 gives 48 and everything else 32, matching the branches of
            // GetTicketTemplate.
            if (selectedTicketPrinterTemplate == 110)
            {
                return 66;
            }
            if (selectedTicketPrinterTemplate != 80)
            {
                return 32;
            }
            return 48;
        }

        public static int GetChitPrinterSize(this UserOption userOption)
        {
            if (userOption == null)
            {
                return 32;
            }
            // The size follows SelectedChitPrinterTemplate alone: 80 gives 48, while 58, null and
            // all other values give 32. The order-voucher selection that GetChitPrinterTemplate
            // may use in the Fresh version does not affect it, so a 110 voucher template is still
            // paired with the size of the chit selection.
            int? selectedChitPrinterTemplate = userOption.SelectedChitPrinterTemplate;
            if (selectedChitPrinterTemplate!=null)
            {
                switch (selectedChitPrinterTemplate.GetValueOrDefault())
                {
                    case 58:
                        return 32;
                    case 80:
                        return 48;
                }
            }
            return 32;
        }

        /// <summary>
        /// 不足0，禁止出售
        /// </summary>
        /// <param name="userOption"></param>
        /// <returns></returns>
        public static bool DisableSaleWithStockBelowZero(this UserOption userOption)
        {
            // The null-conditional yields int?, and null compared with 1 is false. A null option
            // therefore returns false, as does any value other than 1.
            return userOption?.StockBelowZero == 1;
        }

        public static bool EnableBalanceKeepWindow(this UserOption userOption)
        {
            // Applies the same only-1 rule, with an explicit null check.
            return userOption != null && userOption.BalanceKeepWindow == 1;
        }

        public static string GetLabelMessage(this UserOption userOption)
        {
            return userOption?.LabelMessage ?? string.Empty;
        }

        public static int GetNotBarcodeProductPoint(this UserOption userOption)
        {
            if (userOption == null)
            {
                return 0;
            }
            return userOption.BarcodeProductPoint;
        }

        /// <summary>
        /// 获取消除尾数方式
        /// </summary>
        /// <param name="userOption"></param>
        /// <returns></returns>
        public static WipeZeroMode GetWipeZeroMode(this UserOption userOption)
        {
            if (userOption == null)
            {
                return WipeZeroMode.None;
            }
            // Precedence runs RoundingFen, RoundingJiao, WipeZeroFen, WipeZeroJiao, then
            // RoundingYuan. Example: BalanceRoundingJiao 1 together with BalanceWipeZeroFen 1
            // returns RoundingJiao, because the jiao rounding flag is tested first.
            if (userOption.BalanceRoundingFen == 1)
                return WipeZeroMode.RoundingFen;
            if (userOption.BalanceRoundingJiao == 1)
                return WipeZeroMode.RoundingJiao;
            if (userOption.BalanceWipeZeroFen == 1)
                return WipeZeroMode.WipeZeroFen;
            if (userOption.BalanceWipeZeroJiao == 1)
                return WipeZeroMode.WipeZeroJiao;
            if(userOption.BalanceRoundingYuan == 1)
            {
                return WipeZeroMode.RoundingYuan;
            }
            // When no flag equals 1, the stored number is cast as is. C# allows the cast even when
            // no WipeZeroMode member has that value, so a value like 99 comes back as an unnamed
            // enum value.
            return (WipeZeroMode)userOption.BalanceWipeMode;
        }
    }
}
