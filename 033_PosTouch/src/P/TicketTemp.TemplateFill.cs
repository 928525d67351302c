/*
 * Builds the final text of a printed ticket from a template string by replacing `#{...}`
 * placeholders with values from the ticket, its items, payments, member and web order.
 * `getContent` first reads per-placeholder formats with `getKeyFormat`, which takes the template
 * by ref. It then expands the prepaid-card block, optionally merges pet-diagnosis items, renders
 * product lines per cart group through `SetProductContent` and `modifyValue`, and turns font
 * markers into printer commands. After that it fills header, time, total, invoice, member or
 * non-member, discount, barcode and invoice-title fields. Order matters: the QR and invoice
 * patterns that embed other placeholders are handled before those placeholders are replaced. Every
 * remaining brace is turned into a square bracket on return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Utilities;

namespace PosTouch.P
{
    partial class TicketTemp: BaseTemp
    {
        /// <summary>
        /// When isCommand is true, font markers become printer control strings; when false they are
        /// removed, which gives plain text. The method also reassigns `ticketItems`, `TicketItems`,
        /// `Title` and possibly `Payments`, so calling it twice on the same instance works on
        /// already-changed state.
        /// </summary>
        private string getContent(string template, bool isCommand = true)
        {
            var content = template;
            bool notShowProducts = false;
            #region 获取单据中参数的格式
            // `content` is passed by ref, so `getKeyFormat` may rewrite the template. The returned
            // dictionary is what every later `formatValue` call looks up by placeholder name.
            var formatDict = getKeyFormat(ref content, isCommand);
            #endregion

            #region 预付卡小票
            // The helper returns the text between the `#item-预付卡` and `#item` markers. Both
            // replacements below rebuild that whole block with literal `\n` endings to find it in
            // `content`.
            var prepaidTemplate = getPrepaidCardCostValue(content);
            if (!string.IsNullOrEmpty(prepaidTemplate))
            {
                // With no prepaid card costs, the whole marked block, markers included, is removed
                // from the ticket.
                if (PrepaidCardCosts == null || PrepaidCardCosts.Count == 0)
                {
                    content = content.Replace("#item-预付卡\n" + prepaidTemplate + "#item\n", "");
                }
                else
                {
                    var prepaidContent = "";
                    foreach (PrepaidCardCost item in PrepaidCardCosts)
                    {
                        // Cards without a balance are skipped. If every card is skipped,
                        // `prepaidContent` stays empty and the block is removed just as in the
                        // no-cards case.
                        if (item.balance == null)
                        {
                            continue;
                        }
                        var cardContent = prepaidTemplate;

                        // `PadRight` only pads and never truncates. For example, card number
                        // "12345" becomes "12345" followed by five spaces, and an amount of 3.5
                        // formats as "3.50" padded to six characters. A null balance prints as
                        // 0.00 through `GetValueOrDefault`.
                        cardContent = cardContent.Replace("#{预付卡卡号}", item.CardNo.PadRight(10));
                        cardContent = cardContent.Replace("#{预付卡消费}", item.amount.ToString("N2").PadRight(6));
                        cardContent = cardContent.Replace("#{预付卡余额}", item.GetBalanceWithPaid().GetValueOrDefault().ToString("N2"));
                        // Each card gets its own copy of the block template, appended in list
                        // order.
                        prepaidContent = prepaidContent + cardContent;
                    }
                    content = content.Replace("#item-预付卡\n" + prepaidTemplate + "#item\n", prepaidContent);
                }
            }
            #endregion


            #region 宠物医院：将医疗项目品名组合成一条
            // Runs only for the pet-hospital sub-industry of the life-service edition, and only
            // when the diagnosis-order system setting is "1" (its default is "0").
            if (
           PosClientContext.IndustryVersion == IndustryVersion.LifeService
           && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.PetHospital
           && PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.IsPetHospitalDiagnosisOrder, "0") == "1"
               )
            {
                // The new list starts with one synthetic combined item, followed by every
                // non-diagnosis item in its original order. The combined item is added even when
                // no diagnosis items exist, in which case its price is 0.
                List<TicketItemTemp> petDiagnosisGroups = new List<TicketItemTemp>();
                decimal sum = 0;
                decimal itemTotalMoney;
                TicketItemTemp policemanTicketItem = new TicketItemTemp
                {
                    ProductName = "医疗项目",
                    IsPetDiagnosisOrderItem = true,
                    Qty = "1"
                };
                petDiagnosisGroups.Add(policemanTicketItem);
                foreach (var item in ticketItems)
                {
                    if (item.IsPetDiagnosisOrderItem)
                    {

                        // Amounts are strings; a value that does not parse is left out of the sum
                        // rather than failing. For example, diagnosis amounts "30" and "12.5" give
                        // sum 42.5.
                        if (decimal.TryParse(item.GetAmount(), out itemTotalMoney))
                        {
                            sum = sum + itemTotalMoney;
                        }

                    }
                    else
                    {
                        petDiagnosisGroups.Add(item);
                    }
                }
                // The combined item is already in the list, so setting its price after the loop
                // updates the entry that gets printed.
                policemanTicketItem.Price = sum;
                policemanTicketItem.Amount = sum.ToString();
                // Replacing `ticketItems` means product rendering below sees one combined
                // diagnosis line instead of the separate items.
                ticketItems = petDiagnosisGroups;
            }
            #endregion


            // `SetTakeAwayNum` returns a list that is assigned back to `TicketItems` before
            // products are rendered.
            TicketItems = SetTakeAwayNum(TicketItems);

            #region 商品信息
            // Filled through the out parameters of `SetProductContent`. It is used later only for
            // the membership savings hint shown to non-members.
            List<TicketItemTemp> itemTemps_Suit_Advertise = new List<TicketItemTemp>();//用来存放打印小票时使用的ticketItems
            string content_Sub = "";
            // Must run before the grouping below, because grouping keys on `PocketDetail?.CartId`.
            // Items without pocket detail fall into the null-key group.
            SetPocketInfo(ticketItems);
            var pocketItems = ticketItems.GroupBy(T=>T.PocketDetail?.CartId);
            // With one group, or none, the items are rendered once with no heading. With several,
            // each group is rendered separately, and cart groups get a "* " heading line with the
            // pocket name.
            if (pocketItems.Count() > 1)
            {
                foreach (var pocketItem in pocketItems)
                {
                    if (string.IsNullOrEmpty(pocketItem.Key))
                    {
                        // The keyless group writes straight into the shared list via out.
                        // `notShowProducts` is overwritten on each call, so the value from the
                        // last group rendered is the one used later.
                        content_Sub = content_Sub + SetProductContent(ref content, pocketItem.ToList(), formatDict, out notShowProducts, out itemTemps_Suit_Advertise);
                    }
                    else
                    { 
                        // Cart groups collect their items in a separate list and append it, so
                        // items from several carts build up in the shared list.
                        List<TicketItemTemp> itemTemps_Suit_Advertise_Pocket = new List<TicketItemTemp>();
                        content_Sub = content_Sub + "* " + pocketItem.FirstOrDefault()?.PocketDetail?.PocketName + System.Environment.NewLine;
                        content_Sub = content_Sub + SetProductContent(ref content, pocketItem.ToList(), formatDict, out notShowProducts, out itemTemps_Suit_Advertise_Pocket);
                        itemTemps_Suit_Advertise.AddRange(itemTemps_Suit_Advertise_Pocket);
                    }
                }
            }
            else
            {
                content_Sub = SetProductContent(ref content, ticketItems, formatDict, out notShowProducts, out itemTemps_Suit_Advertise);
            }



            // `modifyValue` merges the rendered product text into the template.
            content = modifyValue(content, content_Sub);
            #endregion

            #region 替换文本中的命令
            // `[[` starts the big font and `[%` starts bold. Both closing markers map to the
            // normal font command.
            content = content.Replace("[[", isCommand ? TicketPrinter.bigFont : "");
            content = content.Replace("]]", isCommand ? TicketPrinter.normalFont : "");
            content = content.Replace("[%", isCommand ? TicketPrinter.blodFont : "");
            content = content.Replace("%]", isCommand ? TicketPrinter.normalFont : "");

            // `Title` is converted here, before `#{店名}` is filled, so the store name carries the
            // same printer commands. The property itself is changed.
            if (Title.Contains("[["))
            {
                Title = Title.Replace("[[", isCommand ? TicketPrinter.bigFont : "");
                Title = Title.Replace("]]", isCommand ? TicketPrinter.normalFont : "");
            }
            if (Title.Contains("[%"))
            {
                Title = Title.Replace("[%", isCommand ? TicketPrinter.blodFont : "");
                Title = Title.Replace("%]", isCommand ? TicketPrinter.normalFont : "");
            }
            #endregion

            // Each `formatValue` call applies the format that `getKeyFormat` stored for the given
            // name to the value.
            content = content.Replace("#{店名}", formatValue(formatDict, "店名", Title));
            content = content.Replace("#{收银员姓名}", formatValue(formatDict, "收银员姓名", Cashier.Name));
            content = content.Replace("#{收银员工号}", formatValue(formatDict, "收银员工号", Cashier.JobNumber));
            // Both guide placeholders print "无" when `GuiderName` is null; the guide number prints
            // empty instead.
            content = content.Replace("#{导购员}", formatValue(formatDict, "导购员", GuiderName ?? "无"));
            content = content.Replace("#{导购员姓名}", formatValue(formatDict, "导购员姓名", GuiderName ?? "无"));
            content = content.Replace("#{导购员编号}", formatValue(formatDict, "导购员编号", GuiderNumber ?? ""));
            content = content.Replace("#{单据号}", formatValue(formatDict, "单据号", getSN(Sn)));
            // `单号` prefers the web order number and falls back to `getSN(Sn)` when there is none.
            content = content.Replace("#{单号}", formatValue(formatDict, "单号", string.IsNullOrEmpty(webOrderNo) ? getSN(Sn) : webOrderNo));
            content = content.Replace("#{网单流水号}", formatValue(formatDict, "网单流水号", webOrderNo));

            //厨房直通车牌号,打印牌号二维码
            content = content.Replace("#QRC{kds://huacai?p=#{牌号}}", formatValue(formatDict, "牌号", string.IsNullOrEmpty(LineUP) ? "" : 
                "#QRC{kds://huacai?p=\\{" + LineUP + "\\}}"));
            //该替换只是为了兼容
            content = content.Replace("#QRC{kds://huacai?p={#{牌号}}}", formatValue(formatDict, "牌号", string.IsNullOrEmpty(LineUP) ? "" :
                "#QRC{kds://huacai?p=\\{" + LineUP + "\\}}"));

            // The table number is preferred over `LineUP`, and "无" prints if both are empty. This
            // plain replacement runs after the QR forms above, which embed `#{牌号}`; running it
            // first would break their literal match.
            string MysTabletNumber = string.IsNullOrEmpty(this.TabletNumber) ? LineUP : this.TabletNumber;
            content = content.Replace("#{牌号}", formatValue(formatDict, "牌号", string.IsNullOrEmpty(MysTabletNumber) ? "无" : MysTabletNumber));

            //订单序号
            int ticketOrderIndex = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ITicketServices>().GetTicketOrderIndex(Sn, WebOrderNo, 100);
            string orderIndex = string.Empty;
            // A returned index of -1 leaves `#{订单序号}` blank.
            if (ticketOrderIndex != -1)
            {
                orderIndex = ticketOrderIndex.ToString();
            }
            content = content.Replace("#{订单序号}", formatValue(formatDict, "订单序号", orderIndex));

            content = content.Replace("#{支付方式}", formatValue(formatDict, "支付方式", PayMethod));
            content = content.Replace("#{支付方式券售价}", formatValue(formatDict, "支付方式券售价", payMethodForSellingPrice));

            // Delivery text wins when set. Otherwise the reservation type maps to self-pickup or
            // delivery, and any other type, or no type, leaves "无".
            var deliver = "无";
            if (!string.IsNullOrEmpty(Deliver))
            {
                deliver = Deliver;
            }
            else if (ReservationDeliveryType != null)
            {
                if (ReservationDeliveryType == (int)ReservationDeliveryEnum.货到即提)
                {
                    deliver = "自提";
                }
                else if (ReservationDeliveryType == (int)ReservationDeliveryEnum.已下单并且配送时间按经度纬度计算)
                {
                    deliver = "配送";
                }
            }
            content = content.Replace("#{点送方式}", formatValue(formatDict, "点送方式", deliver));

            // The order time is the hang-order time if set, then the create date, then the current
            // time. The checkout time below uses only the create date or now.
            DateTime ticketTime = DateTime.Now;

            if (HangOrderTime != null)
            {
                ticketTime = HangOrderTime.Value;
            }
            else if (CreateDate != null)
            {
                ticketTime = createDate.Value;
            }

            content = content.Replace("#{下单时间}", formatValue(formatDict, "下单时间", ticketTime.ToString("yyyy-MM-dd HH:mm:ss")));
            content = content.Replace("#{结账时间}", formatValue(formatDict, "结账时间", (CreateDate ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss")));
            content = content.Replace("#{当前时间}", formatValue(formatDict, "当前时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            content = content.Replace("#{到店时间}", formatValue(formatDict, "到店时间", ReservationTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? ""));

            //api下单由YYYY-MM-DD HH:MM:SS转换到预约开始时间、预约结束时间。所以预约时间要优先采用socketOrder的
            if (socketOrder != null && SocketOrder.IsReservationOrDeliveryTimeEndValid(socketOrder.GetReservationOrDeliveryTime(), socketOrder.ReservationOrDeliveryTimeEnd))
            {
                // A socket order with a valid reservation range takes priority, because API orders
                // carry their own start and end times.
                content = content.Replace("#{预约时间}", formatValue(formatDict, "预约时间", FormatReservationTime()));
            }
            else if (ReservationBeginTime != null && ReservationEndTime != null)
            {
                // The start shows a two-digit year through minutes; the end shows only hour and
                // minute, joined by " 至 ".
                content = content.Replace("#{预约时间}", formatValue(formatDict, "预约时间", ReservationBeginTime.Value.ToString("yy-MM-dd HH:mm") + " 至 " + ReservationEndTime.Value.ToString("HH:mm")));
            }
            else
            {
                content = content.Replace("#{预约时间}", formatValue(formatDict, "预约时间", "无"));
            }

            // A people count of zero or less prints "无".
            content = content.Replace("#{就餐人数}", formatValue(formatDict, "就餐人数", PeopleQty > 0 ? PeopleQty.ToString() : "无"));

            // Empty when there is no hang time. Otherwise it is the minutes from hang time to
            // create date (or now) with one decimal; for example, 95 seconds gives "1.6分钟".
            content = content.Replace("#{就餐时长}", formatValue(formatDict, "就餐时长", !HangOrderTime.HasValue ? "" : ((CreateDate ?? DateTime.Now) - (HangOrderTime ?? DateTime.Now)).TotalMinutes.ToString("f1") + "分钟"));

            // Product details are dropped when `SetProductContent` reported that products should
            // not be shown.
            var productsStr = notShowProducts ? "" : getProductsInfo();
            content = content.Replace("#{商品信息}", productsStr);
            content = content.Replace("#{总计}", formatValue(formatDict, "总计", AppConvert.ToString(TotalAmount)));
            content = content.Replace("#{含税总计}", formatValue(formatDict, "含税总计", AppConvert.ToString(totalMoneyWithTax ?? 0)));
            content = content.Replace("#{会员价总计}", formatValue(formatDict, "会员价总计", AppConvert.ToString(TotalCustomerPrice)));
            content = content.Replace("#{商品抹零后总计}", formatValue(formatDict, "总计", AppConvert.ToString(WeightBarcodeTotalAmount)));
            content = content.Replace("#{总数}", formatValue(formatDict, "总数", AppConvert.ToString(TotalQty, 1000)));
            // The "0.###" format keeps up to three decimals and drops trailing zeros, so 2.500
            // becomes "2.5" and 3 becomes "3".
            content = content.Replace("#{总件数}", formatValue(formatDict, "总件数", TotalCase.ToString("0.###")));
            content = content.Replace("#{应收}", formatValue(formatDict, "应收", AppConvert.ToString(DiscountTotalAmount)));
            // The whole-order discount value is printed followed by a percent sign.
            content = content.Replace("#{整单折扣}", formatValue(formatDict, "整单折扣", AppConvert.ToString(TotalDicount) + "%"));
            content = content.Replace("#{节省金额}", formatValue(formatDict, "节省金额", AppConvert.ToString(this.SaveAmount)));
            content = content.Replace("#{优惠金额含四舍五入金额}", formatValue(formatDict, "优惠金额含四舍五入金额", AppConvert.ToString(this.DiscountAmountWithRounding)));
            content = content.Replace("#{优惠金额不含四舍五入金额}", formatValue(formatDict, "优惠金额不含四舍五入金额", AppConvert.ToString(this.DiscountAmountNoWithRounding)));
            content = content.Replace("#{四舍五入金额}", formatValue(formatDict, " 四舍五入金额 ", AppConvert.ToString(this.DiscountAmountRounding)));
            // Unlike `#{四舍五入金额}`, this placeholder is left blank when the rounding amount is zero.
            content = content.Replace("#{抹零}", this.DiscountAmountRounding == 0 ? "" : formatValue(formatDict, "抹零", AppConvert.ToString(this.DiscountAmountRounding)));

            content = content.Replace("#{实收}", formatValue(formatDict, "实收", Receivable));

            // When part of the change is deposited, the change amount is reformatted and followed
            // by " 转存:" and the deposited amount; otherwise `KeepChange` prints as is.
            if (TransferDeposit > 0)
            {
                content = content.Replace("#{找零}", formatValue(formatDict, "找零", AppConvert.ToString(AppConvert.ToDecimal(KeepChange)) + " 转存:" + AppConvert.ToString(TransferDeposit)));
            }
            else
            {
                content = content.Replace("#{找零}", formatValue(formatDict, "找零", KeepChange));
            }

            content = content.Replace("#{存零}", formatValue(formatDict, "存零", AppConvert.ToString(TransferDeposit)));

            // The end note is passed through `StringHelper.FilterPrintContent` before formatting.
            content = content.Replace("#{备注}", formatValue(formatDict, "备注", StringHelper.FilterPrintContent(EndNote)));
            // Tax and service fee print only when positive; null or zero leaves the placeholder
            // blank.
            content = content.Replace("#{税费}", (TaxFee != null && TaxFee > 0) ? formatValue(formatDict, "税费", AppConvert.ToString(TaxFee.Value)) : "");
            content = content.Replace("#{服务费}", (ServiceFee != null && ServiceFee > 0) ? formatValue(formatDict, "服务费", AppConvert.ToString(ServiceFee.Value)) : "");

            // Reads from the original template parameter, not from the partly filled `content`.
            content = content.Replace("#{营养成分}", getNutrientContent(template));

            // Computed as amount due minus tax and service fee, with null counted as 0; for
            // example, 110 − 6 − 4 = 100. This value is not passed through `formatValue`.
            content = content.Replace("#{商品售价合计}", AppConvert.ToString(DiscountTotalAmount - (TaxFee ?? 0) - (ServiceFee ?? 0)));

            // With the electronic-invoice setting off (its default is "1"), the invoice
            // placeholder is removed early, so the branches below find nothing to replace.
            if (PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.ElectronicInvoice, "1") != "1")
            {
                content = content.Replace("#{电子发票}", "");
            }

            // Refund and reverse-checkout titles, or a zero total, suppress the invoice QR, points
            // used, debt and pre-payment balance. The title checks see `Title` after its font
            // markers were converted.
            if (Title == "退货小票"
                || Title.StartsWith("*退货小票*")
                || Title == "反结账单据"
                || Title.StartsWith("*反结账单据*")
                || Title.EndsWith("(退)")
                || Title.EndsWith("退款小票")
                || TotalAmount == 0)
            {
                //去掉电子发票二维码
                content = content.Replace("#{电子发票}", "");
                // Removes a fixed invoice QR form whose query still contains the literal `#{用户信息}`
                // and `#{流水号}` placeholders. It must run before those placeholders are replaced
                // further down.
                var regex = new Regex(@"#QRC\{https://.*?\.peltalin\.example/invoice/Vcommerce/toVcommerce\?account=#\{用户信息\}&sn=#\{流水号\}\}");
                content = regex.Replace(content, "");

                content = content.Replace("#{消耗积分}", "");
                content = content.Replace("#{本单欠款}", "-");

                // Each placeholder is removed with `\r\n` first, then `\n`, then bare, so its line
                // break goes with it. This same pattern is used throughout the rest of the method.
                content = content.Replace("#{消费前余额}\r\n", "");
                content = content.Replace("#{消费前余额}\n", "");
                content = content.Replace("#{消费前余额}", "");
            }
            else
            {
                // Tracks whether the web order came from a delivery platform, which selects the
                // invoice print flag below.
                bool isWaimaiOrder = false;
                if (!string.IsNullOrEmpty(webOrderNo))
                {
                    // Reuses the already loaded socket order and looks it up by web order number
                    // only when none is loaded.
                    SocketOrder so = socketOrder == null ? DAL.SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo) : socketOrder;
                    // For this application edition, open-API orders get no invoice code.
                    if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ" && so != null && so.OrderSource == "openApi")
                    {
                        //特定版本的开放接口订单，不打印发票码
                        content = content.Replace("#{电子发票}", "");
                    }

                    if (so != null)
                    {
                        // Only these order-source codes count as delivery-platform orders.
                        if (so.OrderSource == "MEITUAN_WAIMAI" || so.OrderSource == "ELEME_WAIMAI" || so.OrderSource == "ELEBE_WAIMAI" || so.OrderSource == "KOUBEI_WAIMAI" || so.OrderSource == "OBBEVAN_WAIMAI" || so.OrderSource == "JDDJ_MIAOSONG" || so.OrderSource == "OBBEVAN_HOUR" 
                            || so.OrderSource == "AOXIANG")
                        {
                            isWaimaiOrder = true;
                        }
                    }
                }

                content = content.Replace("#{消耗积分}", formatValue(formatDict, "消耗积分", AppConvert.ToString(CustomerPoint)));

                var invoiceUserSettingRepository = InstanceFactory.Current.GetInstance<IInvoiceUserSettingRepository>();
                InvoiceUserSetting setting = invoiceUserSettingRepository.GetInvoiceUserSetting(SecurityContext.Account.UserId);

                // A null list is replaced with an empty one on the instance. With no payments,
                // `enableInvoice` ends up false.
                if (Payments == null)
                {
                    Payments = new List<TicketPayment>();
                }
                // Invoicing is enabled when a user setting exists and at least one payment method
                // is allowed. The numeric method code is checked when present; otherwise the
                // method name is checked.
                bool enableInvoice = setting != null && Payments.Any(o =>
                    {
                        if (o.PayMethodCode.HasValue)
                        {
                            return setting.AllowPaymethodCode(o.PayMethodCode.Value);
                        }

                        return setting.AllowPaymethodCode(o.PayMethod);
                    });


                // Delivery-platform orders use `IsPrintInvoiceQRcodeWaiMai`, other orders use
                // `IsPrintInvoiceQRcode`, and both also require `enableInvoice`.
                if ((!isWaimaiOrder && IsPrintInvoiceQRcode && enableInvoice) || (isWaimaiOrder && IsPrintInvoiceQRcodeWaiMai && enableInvoice))
                {
                    // Doubled braces in `string.Format` produce literal braces, giving
                    // `#QRC{url?account=...&ticketSn=...}`. The final brace conversion on return
                    // turns these into square brackets.
                    content = content.Replace("#{电子发票}", string.Format("#QRC{{{0}?account={1}&ticketSn={2}}}", APIHelper.GetInvoiceApiUrl(), SecurityContext.Account.Account, Sn));
                }
                else
                {
                    content = content.Replace("#{电子发票}", "");
                }

                // Debt prints as an absolute value, so a negative credit amount shows without its
                // sign.
                content = content.Replace("#{本单欠款}", formatValue(formatDict, "本单欠款", AppConvert.ToString(Math.Abs(CreditAmount))));
            }

            // These run after the invoice branch, so the regex above could still match their raw
            // placeholders. `#{消费时间}` is filled with the raw tick count, not a formatted time.
            content = content.Replace("#{用户信息}", SecurityContext.Account.Account);
            content = content.Replace("#{流水号}", sn);
            content = content.Replace("#{消费时间}", DateTime.Now.Ticks.ToString());
            content = content.Replace("#{消费金额}", formatValue(formatDict, "应收", AppConvert.ToString(DiscountTotalAmount)));
            content = content.Replace("#{预付卡余额}", formatValue(formatDict, "预付卡余额", AppConvert.ToString(PrepaidCardBalance)));


            //店铺资料
            var account = SecurityContext.Account;
            // The store phone comes from the logged-in account, and "无" prints when it is missing.
            if (account != null && !string.IsNullOrEmpty(account.Tel))
            {
                content = content.Replace("#{联系电话}", formatValue(formatDict, "联系电话", account.Tel));
            }
            else
            {
                content = content.Replace("#{联系电话}", formatValue(formatDict, "联系电话", "无"));
            }

            // Member fields are filled only for a customer with a positive `UId`; otherwise the
            // else branch strips them.
            if (Customer != null && Customer.UId > 0)
            {
                IUserConfigRepository userConfigBusiness = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IUserConfigRepository>();
                string userConfigDesensitization = Customer.Number;
                // The member number is masked only when the desensitization setting is "1".
                if (userConfigBusiness.EqualsValue(UserConfigKeys.IsOpenDesensitization, "1"))
                {
                    userConfigDesensitization = HideInfoHelper.HideSensitiveInfo(userConfigDesensitization, 0, 3, true);
                }
                //姓名加密
                string customerName = Customer.Name;
                if (userConfigBusiness.EqualsValue(UserConfigKeys.IsOpenTelephoneNumberDesensitization, "1") && !string.IsNullOrEmpty(customerName))
                {
                    // The name is masked with the phone mask only when it is exactly 11 characters
                    // long; other names print unchanged.
                    customerName = customerName.Length == 11 ? HideInfoHelper.HideSensitiveInfo(customerName, 3, 4, false) : customerName;
                }

                // The store address is filled in this member branch and, under a different rule,
                // in the non-member branch.
                content = content.Replace("#{店址}", formatValue(formatDict, "店址", SecurityContext.Account.Address));
                content = content.Replace("#{会员姓名}", formatValue(formatDict, "会员姓名", "会员：" + customerName));
                content = content.Replace("#{会员号}", formatValue(formatDict, "会员号", userConfigDesensitization));
                content = content.Replace("#{会员等级}", formatValue(formatDict, "会员等级", !string.IsNullOrEmpty(Customer.CustomerCategory?.name) ? Customer.CustomerCategory.name : "-"));
                content = content.Replace("#{余额}", formatValue(formatDict, "余额", "余额：" + AppConvert.ToString(Customer.Money)));

                // The pre-payment balance is the current balance plus the first stored-value
                // payment, matched by code 2 or by name; for example, 80 + 20 = 100. Without such
                // a payment the line is removed.
                if (Payments != null && Payments.Count > 0)
                {
                    var preCardPayment = Payments.FirstOrDefault(T => {
                        return T.PayMethodCode == 2 || T.PayMethod == "储值卡";
                    });
                    if (preCardPayment != null)
                    {
                        content = content.Replace("#{消费前余额}", formatValue(formatDict, "消费前余额", "消费前余额：" + AppConvert.ToString(Customer.Money + preCardPayment.Amount)));
                    }
                    else
                    {
                        content = content.Replace("#{消费前余额}\r\n", "")
                                        .Replace("#{消费前余额}\n", "").Replace("#{消费前余额}", "");
                    }
                }
                content = content.Replace("#{积分}", formatValue(formatDict, "积分", "积分：" + AppConvert.ToString(Customer.Point)));
                content = content.Replace("#{Point}", formatValue(formatDict, "Point", "Point：" + AppConvert.ToString(Customer.Point)));
                content = content.Replace("#{本次积分}", formatValue(formatDict, "本次积分", CustomerRewardPoint));

                // An empty address or phone removes the placeholder together with its line break.
                if (string.IsNullOrEmpty(Customer.Address))
                {
                    content = content.Replace("#{地址}\r\n", "").Replace("#{地址}\n", "").Replace("#{地址}", "");
                }
                else
                {
                    content = content.Replace("#{地址}", formatValue(formatDict, "地址", "地址：" + Customer.Address));
                }
                if (string.IsNullOrEmpty(Customer.Tel))
                {
                    content = content.Replace("#{电话}\r\n", "").Replace("#{电话}\n", "").Replace("#{电话}", "");
                }
                else
                {
                    //手机号加密
                    string userTel = Customer.Tel;
                    if (userConfigBusiness.EqualsValue(UserConfigKeys.IsOpenTelephoneNumberDesensitization, "1"))
                    {
                        userTel = HideInfoHelper.HideSensitiveInfo(userTel, 3, 4, false);
                    }

                    content = content.Replace("#{电话}", formatValue(formatDict, "电话", "电话：" + userTel));
                }
                if (string.IsNullOrEmpty(Customer.Tel))
                {
                    content = content.Replace("#{模糊手机号}\r\n", "").Replace("#{模糊手机号}\n", "").Replace("#{模糊手机号}", "");
                }
                else
                {
                    // Only 11-character numbers are masked, keeping the first three and last four
                    // digits; for example, "12345678901" becomes "123****8901".
                    var desensitizationTelNumber = Customer.Tel.Length == 11 ? Regex.Replace(Customer.Tel, "(\\d{3})\\d{4}(\\d{4})", "$1****$2") : Customer.Tel;
                    content = content.Replace("#{模糊手机号}", formatValue(formatDict, "模糊手机号", desensitizationTelNumber));
                }
                // Members never see the join-membership hint.
                content = content.Replace("#{办会员卡优惠提示}\r\n", "").Replace("#{办会员卡优惠提示}\n", "").Replace("#{办会员卡优惠提示}", "");

                // The coupon header line is added only when there is coupon text.
                string couponsInfo = this.UnUsedCouponsInfo;
                if (!string.IsNullOrEmpty(couponsInfo))
                {
                    couponsInfo = "* 会员剩余优惠券信息：" + Environment.NewLine + couponsInfo;
                }
                content = content.Replace("#{会员剩余优惠券}", formatValue(formatDict, "会员剩余优惠券", couponsInfo));
            }
            else
            {
                // `IndexOf > 0` requires the store-address placeholder to be present and not at
                // the very start. Otherwise the regex deletes the text between `#{余额}` and `#{积分`,
                // and the joined pair collapses to one newline; for example, "#{余额}  #{积分}\n"
                // becomes "\n".
                if (content.IndexOf("#{店址}") > 0)
                {
                    content = content.Replace("#{店址}", "\n" + formatValue(formatDict, "店址", SecurityContext.Account.Address));
                }
                else
                {
                    var tempRegex = new Regex(@"(?<=#{余额}).*?(?=#{积分)", RegexOptions.IgnoreCase);
                    content = tempRegex.Replace(content, "");
                    content = content.Replace("#{余额}#{积分}\r\n", "\n");
                    content = content.Replace("#{余额}#{积分}\n", "\n");
                    content = content.Replace("#{余额}#{积分}", "\n");
                }

                // Longer variants go first so surrounding newlines are removed along with each
                // member placeholder. Bare "等级：" labels are removed too.
                content = content.Replace("\n\n#{会员姓名}", "");
                content = content.Replace("\n#{会员姓名}", "");
                content = content.Replace("#{会员姓名}\r\n", "");
                content = content.Replace("#{会员姓名}\n", "");
                content = content.Replace("#{会员姓名}", "");
                content = content.Replace("#{会员号}\r\n", "");
                content = content.Replace("#{会员号}\n", "");
                content = content.Replace("#{会员号}", "");
                content = content.Replace("#{会员等级}\r\n", "");
                content = content.Replace("#{会员等级}\n", "");
                content = content.Replace("#{会员等级}", "");
                content = content.Replace("等级：\r\n", "");
                content = content.Replace("等级：\n", "");
                content = content.Replace("等级：", "");
                content = content.Replace("#{余额}\r\n", "");
                content = content.Replace("#{余额}\n", "");
                content = content.Replace("#{余额}", "");
                content = content.Replace("#{消费前余额}\r\n", "");
                content = content.Replace("#{消费前余额}\n", "");
                content = content.Replace("#{消费前余额}", "");
                content = content.Replace("#{积分}\r\n", "");
                content = content.Replace("#{积分}\n", "");
                content = content.Replace("#{积分}", "");
                content = content.Replace("#{Point}\r\n", "");
                content = content.Replace("#{Point}\n", "");
                content = content.Replace("#{Point}", "");
                content = content.Replace("#{电话}\r\n", "");
                content = content.Replace("#{电话}\n", "");
                content = content.Replace("#{电话}", "");
                content = content.Replace("#{模糊手机号}\r\n", "");
                content = content.Replace("#{模糊手机号}\n", "");
                content = content.Replace("#{模糊手机号}", "");
                content = content.Replace("#{地址}\r\n", "");
                content = content.Replace("#{地址}\n", "");
                content = content.Replace("#{地址}", "");
                content = content.Replace("#{本次积分}\r\n", "");
                content = content.Replace("#{本次积分}\n", "");
                content = content.Replace("#{本次积分}", "");
                content = content.Replace("#{会员等级}\r\n", "");
                content = content.Replace("#{会员等级}\n", "");
                content = content.Replace("#{会员等级}", "");
                content = content.Replace("#{会员剩余优惠券}\r\n", "");
                content = content.Replace("#{会员剩余优惠券}\n", "");
                content = content.Replace("#{会员剩余优惠券}", "");

                // The hint sums, for each listed item that is not part of a group and has a member
                // price, (promotion price − member price) × quantity, counting only positive
                // differences. For example, 12 − 10 with quantity 3 gives 6, printed "6.0".
                if (content.IndexOf("#{办会员卡优惠提示}") > 0)
                {
                    // Collapses the blank line after the hint into one line break before it is
                    // filled or removed.
                    content = content.Replace("#{办会员卡优惠提示}\n\n", "\n#{办会员卡优惠提示}\n");
                    decimal totalCustomerDiff = 0;
                    decimal thisItemCustomerDiff = 0;
                    foreach (var ticketItemTemp in itemTemps_Suit_Advertise)
                    {
                        if (ticketItemTemp.GroupUId > 0)
                        {
                            continue;
                        }
                        if (ticketItemTemp.CustomerPrice == 0)
                        {
                            continue;
                        }
                        thisItemCustomerDiff = ticketItemTemp.FormatPromotionPrice() - ticketItemTemp.CustomerPrice;
                        if (thisItemCustomerDiff > 0)
                        {
                            // `Qty` is a string here, so it must hold numeric text for
                            // `Convert.ToDecimal`.
                            totalCustomerDiff += thisItemCustomerDiff * Convert.ToDecimal(ticketItemTemp.Qty);
                        }
                    }
                    if (totalCustomerDiff > 0)
                    {
                        content = content.Replace("#{办会员卡优惠提示}", formatValue(formatDict, "办会员卡优惠提示", string.Format("如果您加入本店会员，此单可为您节省{0}元，更多优惠请咨询服务员", totalCustomerDiff.ToString("F1"))));
                    }
                    else
                    {
                        content = content.Replace("#{办会员卡优惠提示}\r\n", "").Replace("#{办会员卡优惠提示}\n", "").Replace("#{办会员卡优惠提示}", "");
                    }
                }

                //门店加入微信会员
                if (this.ActionType == (int)PosAccountType.MainAccount)
                {
                    // Main accounts append the first card configuration's QR code and a prompt
                    // line to the end of the ticket, if a URL exists.
                    List<WxCardConfig> wxCardConfigList = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IWxCardConfigRepository>().GetAll();
                    var qrCodeUrl = string.Empty;
                    if (wxCardConfigList != null && wxCardConfigList.Count > 0)
                    {
                        qrCodeUrl = wxCardConfigList[0].qrCodeUrl;
                    }

                    if (!string.IsNullOrEmpty(qrCodeUrl))
                    {
                        content = content + "\r\n\r\n#QRC{" + qrCodeUrl + "}";
                        content = content + "\r\n #消费成功，获得本店会员卡，扫二维码领取 \r\n ";
                    }
                }
            }

            if (this.DiscountDetails != null && this.DiscountDetails.Count > 0)
            {
                // A single composite-group discount prints no breakdown; any other set of
                // discounts gets the detail list.
                if (this.DiscountDetails.Count == 1 && this.DiscountDetails[0].activityType == (int)DiscountTypeEnum.CompositeGroup)
                {

                    content = content.Replace("#{订单优惠}\r\n", "");
                    content = content.Replace("#{订单优惠}\n", "");
                    content = content.Replace("#{订单优惠}", "");
                }
                else
                {
                    // `TicketPrintSize` sets the line width. Names wrap at width − 11, and any
                    // overflow returned by `getAutoNewLine` is printed on extra indented lines;
                    // for example, width 32 wraps names at 21.
                    int lenghtSize = this.TicketPrintSize;

                    StringBuilder sb = new StringBuilder();
                    sb.Append("* 本单订单优惠明细：");
                    string discountName;
                    string singleDiscountRemark;
                    foreach (Ticket.TicketDiscountDetail item in this.DiscountDetails)
                    {
                        sb.AppendLine();
                        // Each entry shows the activity name in brackets and its use count, with a
                        // null count shown as 0. A minus amount follows, right-aligned in 12
                        // columns.
                        discountName = string.Format("【{0}】×{1}", item.activityName, item.discountTimes ?? 0);
                        singleDiscountRemark = "";
                        discountName = getAutoNewLine(discountName, lenghtSize - 11, out singleDiscountRemark);
                        sb.Append("  " + discountName);
                        sb.Append(StringHelper.PadLeft("-" + AppConvert.ToMoney(item.discountTotalAmount ?? 0, false), 12, " ", true));
                        if (!string.IsNullOrEmpty(singleDiscountRemark))
                        {
                            foreach (var m in singleDiscountRemark.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                sb.AppendLine();
                                sb.Append("  " + m);
                            }
                        }
                    }
                    content = content.Replace("#{订单优惠}", formatValue(formatDict, "订单优惠", sb.ToString()));
                }
            }
            else
            {
                content = content.Replace("#{订单优惠}\r\n", "");
                content = content.Replace("#{订单优惠}\n", "");
                content = content.Replace("#{订单优惠}", "");
            }

            // The barcode is looked up only when the placeholder is present. It is preceded by two
            // blank lines, and an empty code clears the placeholder.
            if (content.Contains("#{美团订单一维码}"))
            {
                string meituanPrintCode = GetWaimaiPrintCode();
                if (!string.IsNullOrEmpty(meituanPrintCode))
                {
                    content = content.Replace("#{美团订单一维码}", "\r\n\r\n#Barcode[" + meituanPrintCode + "]");
                }
                else
                {
                    content = content.Replace("#{美团订单一维码}", "");
                }
            }

            // Invoice title and tax ID are filled only for an invoiced socket order. Missing
            // values, or any other order, remove the lines.
            if (socketOrder != null && socketOrder.HasInvoiced == 1)
            {
                //发票申请使用：开发票时，取的流水小票的抬头和税号不正确。 小票发票抬头，发票税号也缺少单子对应的信息，发票申请的维度和单据缺失不对应，但是账单中是清楚的。
                if (!string.IsNullOrEmpty(socketOrder.InvoiceTitle))
                {
                    content = content.Replace("#{网单发票抬头}", socketOrder.InvoiceTitle);
                }
                else
                {
                    content = content.Replace("#{网单发票抬头}\r\n", "");
                    content = content.Replace("#{网单发票抬头}\n", "");
                    content = content.Replace("#{网单发票抬头}", "");
                }

                if (!string.IsNullOrEmpty(socketOrder.TaxpayerId))
                {
                    content = content.Replace("#{网单发票税号}", socketOrder.TaxpayerId);
                }
                else
                {
                    content = content.Replace("#{网单发票税号}\r\n", "");
                    content = content.Replace("#{网单发票税号}\n", "");
                    content = content.Replace("#{网单发票税号}", "");
                }
            }
            else
            {
                content = content.Replace("#{网单发票抬头}\r\n", "");
                content = content.Replace("#{网单发票抬头}\n", "");
                content = content.Replace("#{网单发票抬头}", "");
                content = content.Replace("#{网单发票税号}\r\n", "");
                content = content.Replace("#{网单发票税号}\n", "");
                content = content.Replace("#{网单发票税号}", "");
            }

            // The whole-order discount is the non-coupon discount plus rounding, and the
            // discounted price is the total minus both; for example, 100, 8 and 0.5 give 8.5 and
            // 91.5.
            content = content.Replace("#{蒲公英整单折扣}", AppConvert.ToString(UsedNonCouponDiscountMoney + Rounding));
            content = content.Replace("#{蒲公英整单折后价}", AppConvert.ToString(TotalAmount - UsedNonCouponDiscountMoney - Rounding));
            content = content.Replace("#{整单抹零}", AppConvert.ToString(Rounding));


            //邀请码相关二维码
            if (GuestInfo != null && GuestInfo.IsTravel && !string.IsNullOrEmpty(GuestInfo.RegisterQRCodeURL))
            {
                // For travel guests with a registration QR URL, the invite text, if any, is
                // appended before the QR code.
                if (!string.IsNullOrEmpty(GuestInfo.InviteInfo))
                {
                    content = content + "\r\n" + (GuestInfo.InviteInfo) + " \r\n ";
                }
                content = content + "\r\n\r\n#QRC{" + GuestInfo.RegisterQRCodeURL + "}";
            }
            //内容中的全角字符替换
            
            return content.Replace("¥","¥").Replace("{", "[").Replace("}", "]")
                .Replace("<###[", " <###{").Replace("]###>", "}###>");
        }
    }
}
