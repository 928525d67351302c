/*
 * Supplies the data and rules for printing cash-register receipts from a `TicketTemp` model.
 * `OnGetTemplate` first asks the user-option repository for a new-structure template matching the
 * size from `OnGetPrinterSize`, and falls back to the stored legacy template. `OnCheckTemplate`
 * appends QR-code and barcode directives to the template text. It also derives a ticket status
 * and, for one application edition, rewrites discount and payment figures on the model itself.
 * `BeforeParseRows` flags reservation orders, and `OnFilterAdapters` limits the job to a fixed set
 * of adapter types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.Printer.PrintDataReader.Ticket
{
    /// <summary>
    /// 小票打印Adapter，从对象中读出值
    /// </summary>
    public class NormalTicketDataReader : TagTicketTempDataReader, IProductNameFullLineProvider
    {
        /// <summary>
        /// Stores the cash-drawer flag in `isAutoOpenCashBox`; the parameterless constructor passes
        /// false.
        /// </summary>
        public NormalTicketDataReader(bool isOpenBox)
        {
            isAutoOpenCashBox = isOpenBox;
        }

        public NormalTicketDataReader() : this(false)
        {
        }

        /// <summary>
        /// 判断是否钱箱打印指令
        /// </summary>
        private bool isAutoOpenCashBox { get; set; }

        /// <summary>
        /// 品名合并为一行显示（仅水果行业）
        /// </summary>
        public bool IsProductNameFullLine => PosClientContext.IndustryVersion == IndustryVersion.Fruit;

        /// <summary>
        /// Uses the ordinal comparer, so a template field must match one of these three names
        /// exactly, character for character.
        /// </summary>
        private static readonly HashSet<string> productNameFields = new HashSet<string>(StringComparer.Ordinal)
        {
            "商品名称", "品名", "品项"
        };

        /// <summary>
        /// 是否品名字段
        /// </summary>
        public bool IsProductNameField(string fieldName)
        {
            // Null or empty names return false before the set is searched.
            return !string.IsNullOrEmpty(fieldName) && productNameFields.Contains(fieldName);
        }

        /// <summary>
        /// Only `TicketTemp` models fill the common property; any other model leaves it untouched.
        /// Example: title "结账单" with 3 items gives the description "结账单 共3个商品", while a null or
        /// empty item list gives just the title.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (model is TicketTemp)
            {
                string itemCount = string.Empty;
                var ticketTemp = model as TicketTemp;
                // With a null `TicketItems` the comparison sees null, which is not greater than 0,
                // so the count suffix stays empty.
                if (ticketTemp.TicketItems?.Count > 0)
                {
                    itemCount = $" 共{ticketTemp.TicketItems.Count}个商品";
                }
                commonProperty.OrderSN = ticketTemp.Sn;
                commonProperty.Description = $"{ticketTemp.Title}{itemCount}";
                commonProperty.DeviceName = $"小票打印机(收银)";
                commonProperty.TableInfo = String.Empty;
            }
        }

        protected override string GetTicketTypeName()
        {
            return "Cash";
        }

        protected override string OnGetTemplate()
        {
            //优先使用新结构，按支持的尺寸获取，获取不到则使用老代码
            IUserOptionRepository userOptionRepostiroy = ObjectsContainer.GetObject<IUserOptionRepository>();
            // Passes a null printer type and the size from `OnGetPrinterSize`, which may itself be
            // null when the stored width is not recognised.
            var printData = userOptionRepostiroy.GetNewTicketTemplate((PrintPrinterType?)null, OnGetPrinterSize());
            if (printData != null)
            {
                return printData.JsonData;
            }
            else
            {
                return userOptionRepostiroy.GetInDB().GetTicketTemplate();
            }
        }

        /// <summary>
        /// A size set on the client wins. Otherwise the stored ticket width in millimetres is
        /// mapped: 58, 80 and 110 give their templates, and any other value, such as 76, gives
        /// null.
        /// </summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            if (ClientPrinterSize != null)
            {
                return GetPrintTemplateSize(ClientPrinterSize.Value);
            }

            int printWidth = ObjectsContainer.GetObject<IUserOptionRepository>().GetInDB()
                .SelectedTicketPrinterTemplate;
            switch (printWidth)
            {
                case 58:
                return PrintTemplateSize.Ticket58;
                case 80:
                return PrintTemplateSize.Ticket80;
                case 110:
                return PrintTemplateSize.Ticket110;
                default:
                return null;
            }
        }

        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.Cash;
        }

        /// <summary>
        /// The base check runs first, so everything appended here lands after the base's result.
        /// The model is cast directly, so a model that is not a `TicketTemp` throws
        /// `InvalidCastException`.
        /// </summary>
        protected override void OnCheckTemplate(object model, ref string template)
        {
            base.OnCheckTemplate(model, ref template);
            TicketTemp ticketTempModel = (TicketTemp)model;

            // Only a travel guest with a registration URL gets the optional invite line plus a
            // #QRC{url} directive at the end of the template.
            if (ticketTempModel.GuestInfo != null && ticketTempModel.GuestInfo.IsTravel &&
                !string.IsNullOrEmpty(ticketTempModel.GuestInfo.RegisterQRCodeURL))
            {
                if (!string.IsNullOrEmpty(ticketTempModel.GuestInfo.InviteInfo))
                {
                    template = template + "\r\n" + ticketTempModel.GuestInfo.InviteInfo + " \r\n ";
                }

                template = template + "\r\n\r\n#QRC{" +
                                       ticketTempModel.GuestInfo.RegisterQRCodeURL + "}";
            }

            // Status is derived only when the template shows the status placeholder and none was
            // set. `GetTicketStatus` must read the original title before the title is overwritten
            // with the company name.
            if (template.Contains("#{票据状态}") && string.IsNullOrEmpty(ticketTempModel.TicketStatus))
            {
                ticketTempModel.TicketStatus = GetTicketStatus(ticketTempModel.Title);
                ticketTempModel.Title = SecurityContext.Account.Company;
            }

            // A non-empty certificate number becomes a #BARCODE{...} directive after any QR code
            // added above.
            if (ticketTempModel.OKPayInfo != null && !string.IsNullOrEmpty(ticketTempModel.OKPayInfo.CertificateNumber))
            {
                template = template + "\r\n\r\n#BARCODE{" + ticketTempModel.OKPayInfo.CertificateNumber + "}";
            }

            // Runs last; it changes only the model, not the template text.
            DoCustomized(ticketTempModel);
        }

        public override void BeforeParseRows(TemplateBuildArgs args,
            object model,
            IList<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows.TemplateRow> rows)
        {
            TicketTemp ticketTempModel = (TicketTemp)model;
            // A null model skips the reservation check but is still passed to the base.
            if (ticketTempModel != null)
            {
                var socketOrder = ticketTempModel.GetSocketOrder();
                if (socketOrder != null)
                {
                    // `default(DateTime)` is the smallest `DateTime`, so any reservation or
                    // delivery time that has been set counts. When there is no socket order,
                    // `IsReservation` keeps its current value.
                    ticketTempModel.IsReservation = (socketOrder.ReservationTime > default(DateTime) || socketOrder.DeliveryTime > default(DateTime));
                }
            }

            base.BeforeParseRows(args, model, rows);
        }
        #region 客制化

        /// <summary>
        /// Acts only in the "PC_POS_Special_DQ" edition, and only when the first offline-coupon
        /// payment has a positive `PaymentDiscountAmount`. Example: coupon Amount 20 with discount
        /// 5, `DiscountTotalAmount` 3 and Receivable "50" become 8 and "55", and the rebuilt coupon
        /// payment shows Amount 25 with discount 0.
        /// </summary>
        private void DoCustomized(TicketTemp model)
        {
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
            {
                if (model.Payments == null)
                {
                    return;
                }
                var ticketPayment = model.Payments.FirstOrDefault(T => T.PayMethodCode == (int)PayMethodCode.PeltaLin_OfflineCoupon);
                if (ticketPayment == null || ticketPayment.PaymentDiscountAmount <= 0)
                {
                    return;
                }
                model.DiscountTotalAmount = model.DiscountTotalAmount + ticketPayment.PaymentDiscountAmount;
                // `Receivable` is held as a string; it is rewritten only when it converts to a
                // value above zero.
                var receivable = AppConvert.ToDecimal(model.Receivable);
                if (receivable > 0)
                {
                    model.Receivable = AppConvert.ToString(receivable + ticketPayment.PaymentDiscountAmount);
                }
                //----------- 和客户那边的需求，商品优惠金额展示的和实际支付方式上对应的金额不符
                if (model.TicketItems != null && model.TicketItems.Count > 0)
                {
                    foreach (TicketItemTemp item in model.TicketItems)
                    {
                        if (item.DiscountDetails != null)
                        {
                            var itemdd = item.DiscountDetails.FirstOrDefault(T => T.discountType == "HE_KA_ICE_CREAM");
                            if (itemdd != null)
                            {
                                // With a null `discountAmount`, `<= 0` is false, so the branch is
                                // entered but `GetValueOrDefault` adds 0.
                                if (!(itemdd.discountAmount <= 0))
                                {
                                    item.PromotionPrice = item.PromotionPrice + itemdd.discountAmount.GetValueOrDefault();
                                }
                            }
                        }
                    }
                }
                var paymentdetail = "";
                // Payments go through JSON and back into a `List<TicketPayment>`; the edits below
                // act on that list, which then replaces `model.Payments`.
                var payments = model.Payments.ToJson().ToObject<List<TicketPayment>>();
                // An empty or null result leaves `PayMethod` and `Payments` unchanged.
                if (payments != null && payments.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (TicketPayment payment in payments)
                    {
                        if (payment.PayMethodCode == (int)PayMethodCode.PeltaLin_OfflineCoupon)
                        {
                            // This applies to every offline-coupon payment in the list, not just
                            // the one found above.
                            payment.Amount = payment.Amount + payment.PaymentDiscountAmount;
                            payment.PaymentDiscountAmount = 0;
                        }
                        // Each payment's `ToString` is followed by ";", so two payments give
                        // "A;B;", trailing separator included.
                        sb.Append(payment.ToString());
                        sb.Append(";");
                    }
                    paymentdetail = sb.ToString();
                    model.PayMethod = paymentdetail;
                    model.Payments = payments;
                }
                //---------- 和客户那边的需求，商品优惠金额展示的和实际支付方式上对应的金额不符
            }
        }
        #endregion

        /// <summary>
        /// Strips the company name from the title, then tests keywords in a fixed order; the first
        /// match wins. Example: "某店退货小票" becomes "退货小票" and gives "退货单据". A title holding both "补"
        /// and "退款小票" gives "补打单据", because "补" is tested first. An empty title gives an empty
        /// status.
        /// </summary>
        private string GetTicketStatus(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                return string.Empty;
            }

            // Only the part of the title outside the company name is searched.
            title = title.Replace(SecurityContext.Account.Company, "");
            if (title.Contains("退货小票") || title.Contains("(退)"))
            {
                return "退货单据";
            }
            else if (title.Contains("反结账单据"))
            {
                return "反结账单据";
            }
            else if (title.Contains("补"))
            {
                return "补打单据";
            }
            else if (title.Contains("退款小票"))
            {
                return "退款单据";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Keeps only the seven listed adapter types. A null input, or no adapter of those types,
        /// returns null rather than an empty sequence; otherwise `GetPrintAdapters` chooses among
        /// the survivors for this model.
        /// </summary>
        protected override IEnumerable<IPrintAdapter> OnFilterAdapters(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            var filteredPrinters = printers?.Where(T => T.PrintAdapterType == PrintAdapterType.SumUpPrint
                                || T.PrintAdapterType == PrintAdapterType.DK
                                || T.PrintAdapterType == PrintAdapterType.COMServiceAgent
                                || T.PrintAdapterType == PrintAdapterType.OneQrCode
                                || T.PrintAdapterType == PrintAdapterType.OneQrCodeSend
                                || T.PrintAdapterType == PrintAdapterType.FrenchLaFoodCooking
                                || T.PrintAdapterType == PrintAdapterType.LocalPrinter);
            IEnumerable<IPrintAdapter> result = null;
            if (filteredPrinters != null && filteredPrinters.Any())
            {
                result = GetPrintAdapters(filteredPrinters, model);
            }
            return result;
        }
    }
}
