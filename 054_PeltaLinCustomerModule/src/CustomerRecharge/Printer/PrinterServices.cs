/*
 * Builds member receipts and queues them on the application printer: a recharge receipt, a
 * pass-product purchase receipt and a gift-package sale receipt. The recharge path fills a
 * RechargeTicketTemplate in steps: the recharge project, the gift lines (as a text block and as
 * structured items), the shopping cards with a balance and, when its conditions hold, an invoice
 * QR code URL. It then queues the template with the configured charge print type. Gift lines from
 * a ChargeRule or a ChargeRuleGiftItem both go through one shared AddRechargeGiftItemTemp
 * overload. The gift-package receipt is instead built as plain text sized to
 * GlobalProperty.TicketPrintSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Domain.Objects;
using PosTouch;
using PosTouch.DAL;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.P;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.CustomerModule.CustomerRecharge.Printer
{
    class PrinterServices
    {
        /// <summary>
        /// 打印充值小票
        /// </summary>
        /// <param name="isPrintQRCode">是否打印二维码发票打印</param>
        public static void RechargePrinter(Customer customer, decimal price, decimal gift, decimal originalMoney, string payMethod, string guiderName = "", RechargeOnlineRequestModel rechargeOnlineRequestModel = null, bool isPrintQRCode = false, int refundType = 1, RechargeDelayEffectiveLog delayEffectiveLog = null)
        {
            // Any failure while building or queuing the receipt is logged and then rethrown, so
            // the caller still sees the exception and no receipt is queued.
            try
            {
                RechargeTicketTemplate ticketTemplate = new RechargeTicketTemplate();
                // SetTemplate fills the basic recharge fields; RechargeProject, GiftItems,
                // ShoppingCards and the QR fields are set or overwritten by the steps below.
                ticketTemplate.SetTemplate(customer, price, gift, originalMoney, payMethod, guiderName, rechargeOnlineRequestModel, refundType, delayEffectiveLog);

                ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                // userconfig may be null; both the rule-loading test and the QR test treat a null
                // setting as invoice printing being off.
                InvoiceUserSetting userconfig = ObjectsContainer.GetObject<IInvoiceUserSettingRepository>().GetInvoiceUserSetting(SecurityContext.Account.UserId);

                List<ChargeRule> chargeRules = null;
                // Charge rules are loaded only when a later step can read them: for the gift
                // section when a rule uid is given, for the QR decision when no rule uid is given
                // and no QR code was requested, or when the user's invoice setting is on with a
                // print type other than 1; in any other case chargeRules stays null.
                if ((rechargeOnlineRequestModel?.chargeRuleUid??0)!=0 || (rechargeOnlineRequestModel?.chargeRuleUid??0)==0 && !isPrintQRCode || (userconfig != null && userconfig.clientCustomerRechargeInvoiceSetting == 1 && userconfig?.rechargePrintType != 1))
                {
                    chargeRules = ChargeRuleService.GetAllChargeRule();
                }

                // Default project for a plain balance recharge; it is replaced only when the
                // request's rule uid matches a loaded charge rule.
                ticketTemplate.RechargeProject = "通用余额".Localize();
                if ((rechargeOnlineRequestModel?.chargeRuleUid ?? 0) != 0)
                {
                    // A non-zero rule uid always satisfies the loading condition above, so
                    // chargeRules is loaded here; the null-conditional only guards an empty
                    // result.
                    ChargeRule chargeRule = chargeRules?.FirstOrDefault(o => o.Uid == rechargeOnlineRequestModel.chargeRuleUid);

                    // A rule uid that matches no loaded rule leaves the default project and prints
                    // no gift section.
                    if (chargeRule != null)
                    {
                        IShoppingCardRuleRepository shoppingCardRuleRepository = ObjectsContainer.GetObject<IShoppingCardRuleRepository>();
                        ICouponRepository couponRepository = ObjectsContainer.GetObject<ICouponRepository>();

                        // The full card-rule, pass-product and coupon lists are read once and
                        // passed down, so gift names can be looked up by uid without further
                        // queries.
                        List<ShoppingCardRule> shoppingCardRules = shoppingCardRuleRepository.GetAllShoppingCardRule().ToList();
                        List<PassProduct> passProducts = PassProductService.GetAllPassProductWithoutFilter();
                        List<PromotionCoupon> coupons = couponRepository.GetAllPromotionCouponsWithoutFilter();

                        // For a shopping-card rule whose card rule is missing or unnamed, this
                        // sets the project to an empty string rather than the default.
                        ticketTemplate.RechargeProject = GetRechargeProject(chargeRule, shoppingCardRules);

                        StringBuilder giftItems = new StringBuilder();
                        giftItems.AppendLine("赠送项目：".Localize());

                        // With this gift type the gifts are stored as separate items under the
                        // rule and each gets its own line; otherwise the rule's own gift fields
                        // describe a single gift.
                        if (chargeRule.GiftType==(int)ChargeGiftType.ORChargeRuleGiftItem)
                        {
                            IRechargeRepository rechargeRepository = InstanceFactory.Current.GetInstance<IRechargeRepository>();
                            // chargeRuleUid is non-zero in this branch, so the fallback to 0 is
                            // never used.
                            foreach (ChargeRuleGiftItem giftItem in rechargeRepository.GetByChargeRuleUid(rechargeOnlineRequestModel.chargeRuleUid??0))
                            {
                                giftItems.Append("  ");
                                giftItem.giftToStringNew(giftItems, shoppingCardRules, coupons, passProducts);

                                AddRechargeGiftItemTemp(ticketTemplate,giftItem, shoppingCardRules, coupons, passProducts);

                                string giftRemark = giftItem.ToRemark();
                                // The remark is appended in brackets after the gift text, except
                                // for the ZERO gift type, which carries no gift.
                                if (!string.IsNullOrEmpty(giftRemark) && giftItem.GiftType != (int)ChargeGiftType.ZERO)
                                {
                                    giftItems.Append($"  [{giftRemark}]");
                                }
                                giftItems.AppendLine();
                            }
                        }
                        else
                        {
                            giftItems.Append("  ");
                            chargeRule.giftToStringNew(giftItems, shoppingCardRules, coupons, passProducts);

                            AddRechargeGiftItemTemp(ticketTemplate, chargeRule, shoppingCardRules, coupons, passProducts);

                            giftItems.AppendLine();
                        }

                        ticketTemplate.GiftItems = giftItems.ToString();
                    }
                }

                // Only cards with a positive balance are listed; if the customer has cards but
                // none has a balance, ShoppingCards is an empty list rather than null.
                List<ShoppingCardDto> shoppingCards = customer.ShoppingCards;
                if (shoppingCards != null && shoppingCards.Count > 0)
                {
                    ticketTemplate.ShoppingCards = new List<ShoppingCardTemp>();

                    foreach (ShoppingCardDto shoppingCardDto in shoppingCards)
                    {
                        if (shoppingCardDto.Balance > 0)
                        {
                            ShoppingCardTemp shoppingCardTemp = new ShoppingCardTemp()
                            {
                                Name = shoppingCardDto.Name,
                                Balance = RechargeTicketTemplate.FormatMoney(shoppingCardDto.Balance),
                                StartUseDateTime= shoppingCardDto.StartUseDateTime,
                                ExpireDateTime= shoppingCardDto.ExpireDateTime
                                
                            };
                            ticketTemplate.ShoppingCards.Add(shoppingCardTemp);
                        }
                    }
                }


                // All of these must hold for an invoice QR code: no QR code was requested by the
                // caller; the invoice setting is not on with a print type other than 1; the pay
                // method is one of the three localized online methods; and either the matched rule
                // has ChargeType 0, or no rule uid is given and payMethodCode is 2. A rule uid
                // with no matching rule gives a null ChargeType, which fails the first
                // alternative.
                if (!isPrintQRCode && (userconfig == null || !(userconfig.clientCustomerRechargeInvoiceSetting == 1 && userconfig?.rechargePrintType != 1))
                && (payMethod == "微信支付".Localize() || payMethod == "银联支付".Localize()|| payMethod == "支付宝支付".Localize())
                && ((chargeRules?.FirstOrDefault(o=>o.Uid == rechargeOnlineRequestModel?.chargeRuleUid))?.ChargeType == 0 
                || (rechargeOnlineRequestModel?.chargeRuleUid == null || rechargeOnlineRequestModel?.chargeRuleUid==0) && rechargeOnlineRequestModel?.payMethodCode == 2)
                )
                {
                    ticketTemplate.IsPrintQRCode = true;
                    // On tickets narrower than 40 characters a size suffix is appended to the URL
                    // text.
                    string InvoiceQRCodeUrlSpec = GlobalProperty.TicketPrintSize < 40 ? "-#大小<200 * 200>".Localize() : string.Empty;
                    // The rechargeOnlineRequestModel uid goes into the query string; with no
                    // request model it is empty.
                    string InvoiceQRCodeUrl = $"{APIHelper.GetRechargeInvoiceApiUrl()}?account={SecurityContext.Account.Account}&uid={rechargeOnlineRequestModel?.uid}";
                    ticketTemplate.InvoiceQRCodeUrl = StringHelper.PushCenter(InvoiceQRCodeUrl + InvoiceQRCodeUrlSpec);
                }

                // The cash box opens only when payMethod equals the localized cash label.
                bool isAutoOpenCashBox = "现金".Localize() == payMethod;

                // A missing setting defaults to "1"; a non-numeric value makes Convert.ToInt32
                // throw, which the catch logs and rethrows.
                int printType = Convert.ToInt32(systemSettingRepository.GetValue(SystemSettingKey.PRINT_CHARGE_TYPE, "1"));
                AppPrinter.getAppPrinter().AddTagTicketItem(0, ticketTemplate, new RechargeTicketDataReader() { IsAutoOpenCashBox = isAutoOpenCashBox }, printType);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("打印充值小票异常", ex);
                throw;
            }
        }

        /// <summary>
        /// 获取充值项目（操作明细选中的金额信息）
        /// </summary>
        private static string GetRechargeProject(ChargeRule rule, List<ShoppingCardRule> shoppingCardRules)
        {
            //普通充值
            if (rule == null || rule.ChargeType == 0)
            {
                // A missing rule or ChargeType 0 is a plain balance recharge.
                return "通用余额".Localize();
            }

            //充值购物卡，余额是购物卡余额
            if (rule.ChargeType == 1)
            {
                // For ChargeType 1 the project is the name of the shopping-card rule the recharge
                // goes to, found through ChargeShoppingCardRuleUid.
                ShoppingCardRule shoppingCardRule = shoppingCardRules?.FirstOrDefault(o => o.Uid == rule.ChargeShoppingCardRuleUid);

                if (!string.IsNullOrEmpty(shoppingCardRule?.Name))
                {
                    return shoppingCardRule.Name;
                }
            }

            // Any other ChargeType, or a type-1 rule whose card rule is missing or unnamed, yields
            // an empty project.
            return "";
        }

        /// <summary>
        /// Unpacks a ChargeRule's own gift fields into the shared overload; a null rule adds
        /// nothing.
        /// </summary>
        private static void AddRechargeGiftItemTemp(RechargeTicketTemplate ticketTemplate, ChargeRule rule, List<ShoppingCardRule> shoppingCardRules, List<PromotionCoupon> coupons, List<PassProduct> passProducts)
        {
            if (rule == null)
            {
                return;
            }
            AddRechargeGiftItemTemp(ticketTemplate,
                rule.GiftType,
                rule.GiftAmount,
                rule.GiftPoint,
                rule.GiftCouponUid,
                rule.RewardTimes,
                rule.GiftShoppingCardRuleUid,
                rule.GiftPassProductUid,
                shoppingCardRules,
                coupons,
                passProducts
                );
        }

        /// <summary>
        /// Same as the ChargeRule overload, for one gift item of a multi-gift rule; a null item
        /// adds nothing.
        /// </summary>
        private static void AddRechargeGiftItemTemp(RechargeTicketTemplate ticketTemplate, ChargeRuleGiftItem giftItem, List<ShoppingCardRule> shoppingCardRules, List<PromotionCoupon> coupons, List<PassProduct> passProducts)
        {
            if (giftItem == null)
            {
                return;
            }

            AddRechargeGiftItemTemp(ticketTemplate,
                giftItem.GiftType,
                giftItem.GiftAmount,
                giftItem.GiftPoint,
                giftItem.GiftCouponUid,
                giftItem.RewardTimes,
                giftItem.GiftShoppingCardRuleUid,
                giftItem.GiftPassProductUid,
                shoppingCardRules,
                coupons,
                passProducts
                );
        }

        /// <summary>
        /// Turns one gift into a name and quantity entry on the template; a null template or gift
        /// type adds nothing.
        /// </summary>
        private static void AddRechargeGiftItemTemp(RechargeTicketTemplate ticketTemplate, int? giftType, decimal? giftAmount, decimal? giftPoint, long? giftCouponUid, int? rewardTimes, long? giftShoppingCardRuleUid, long? giftPassProductUid, List<ShoppingCardRule> shoppingCardRules, List<PromotionCoupon> coupons, List<PassProduct> passProducts)
        {
            if (ticketTemplate == null || giftType == null)
            {
                return;
            }

            string name = "";
            string quantity = "";

            // A gift type not listed here leaves name empty, so the check below returns without
            // adding an item.
            switch (giftType)
            {
                case (int)ChargeGiftType.ZERO:
                    {
                        return;
                    }
                case (int)ChargeGiftType.SINGLE_SHOPPINGCARDRULE:
                    {
                        ShoppingCardRule shoppingCardRule = shoppingCardRules?.FirstOrDefault(o => o.Uid == (giftShoppingCardRuleUid ?? 0));

                        // A shopping-card gift whose rule is not found, or has no name, is printed
                        // with the generic shopping-card label.
                        name = string.IsNullOrEmpty(shoppingCardRule?.Name) ? "购物卡".Localize() : shoppingCardRule.Name;
                        // The shopping-card quantity is the gift amount in money format; a null
                        // amount prints as zero money.
                        quantity = RechargeTicketTemplate.FormatMoney(giftAmount ?? 0);
                        break;
                    }
                case (int)ChargeGiftType.POINT:
                    {
                        name = "会员积分".Localize();
                        // Points print with up to two decimals and no trailing zeros, for example
                        // 12.50 gives "12.5" and 10 gives "10".
                        quantity = (giftPoint ?? 0).ToString("0.##");
                        break;
                    }
                case (int)ChargeGiftType.ORCHARGERULEGITEMTYPE_COUPON:
                    {
                        PromotionCoupon coupon = coupons?.FirstOrDefault(o => o.Uid == (giftCouponUid ?? 0));

                        name = string.IsNullOrEmpty(coupon?.Name) ? "优惠券".Localize() : coupon.Name;
                        // Coupons and pass products print a count from rewardTimes rather than an
                        // amount.
                        quantity = GetGiftQuantity(rewardTimes);
                        break;
                    }
                case (int)ChargeGiftType.ORCHARGERULEGITEMTYPE_PASSPRODUCT:
                    {
                        PassProduct passProduct = passProducts?.FirstOrDefault(o => o.Uid == (giftPassProductUid ?? 0));

                        name = string.IsNullOrEmpty(passProduct?.Description) ? "次卡".Localize() : passProduct.Description;
                        quantity = GetGiftQuantity(rewardTimes);
                        break;
                    }
            }

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // The item list is created lazily, so a ticket with no printable gifts keeps
            // RechargeGiftItems null.
            if (ticketTemplate.RechargeGiftItems == null)
            {
                ticketTemplate.RechargeGiftItems = new List<RechargeGiftItemTemp>();
            }

            ticketTemplate.RechargeGiftItems.Add(new RechargeGiftItemTemp()
            {
                Name = name,
                Quantity = quantity
            });
        }

        /// <summary>
        /// Turns a reward count into printable text with a minimum of one: null, 0 or -2 give "1",
        /// while 3 gives "3".
        /// </summary>
        private static string GetGiftQuantity(int? rewardTimes)
        {
            int quantity = rewardTimes ?? 0;

            if (quantity <= 0)
            {
                quantity = 1;
            }

            return quantity.ToString();
        }

        #region 打印购买次卡
        /// <summary>
        /// 打印购买次卡小票
        /// </summary>
        public static void PrintBuyPassProduct(CustomerPassProduct customerPassProduct, SaleGuider saleGuider, decimal price)
        {
            BuyPassProductTicketTemplate ticketTemplate = new BuyPassProductTicketTemplate();
            // The customer comes from the current recharge view rather than from
            // customerPassProduct, and the buy date and pay method come from the purchased pass
            // product.
            ticketTemplate.SetTemplate(Cashier.Current, saleGuider, customerPassProduct.BuyDate, customerPassProduct.PayMethod, RechargeViewController.Current.Customer);

            PassProduct passProduct = customerPassProduct.BelongPassProduct;
            // The purchased line always has quantity 1, with the times it still has available and
            // the price passed in by the caller.
            PassProductItemTemp passProductItemTemp = new PassProductItemTemp()
            {
                Name = passProduct.Description,
                Times = customerPassProduct.AvailableTimes,
                Qty = 1,
                Price = price
            };

            ticketTemplate.PassProductItems = new List<PassProductItemTemp>()
            {
                passProductItemTemp
            };

            // With no current customer the lookup uses uid 0.
            List<CustomerPassProduct> customerPassProducts = CustomerPassProductService.GetAllPassProductOfCustomer(RechargeViewController.Current.Customer?.UId ?? 0, true);
            if (customerPassProducts != null && customerPassProducts.Any())
            {
                ticketTemplate.CustomerPassProducts = new List<PassProductItemTemp>();

                foreach (CustomerPassProduct productItem in customerPassProducts)
                {
                    StringBuilder passProductInfo = new StringBuilder();

                    passProductInfo.Append(productItem.BelongPassProduct.Description);
                    // TimeLimitable 0 means unlimited use; otherwise the remaining times are
                    // printed, for example " 剩余:5" followed by the times unit.
                    if (productItem.BelongPassProduct.TimeLimitable == 0)
                    {
                        passProductInfo.Append(" 不限次数".Localize());
                    }
                    else
                    {
                        passProductInfo.Append(" 剩余:".Localize() + productItem.AvailableTimes);
                        passProductInfo.Append("次".Localize());
                    }

                    // The expiry shown prefers the customer's own ExpireDate, then the product's
                    // limitEndDateTime; with neither, no expiry text is added.
                    if (productItem.ExpireDate.HasValue)
                    {
                        passProductInfo.AppendFormat(",将于{0}过期".Localize(), productItem.ExpireDate.Value.ToString("yy-MM-dd"));
                    }
                    else if (productItem.BelongPassProduct.limitEndDateTime.HasValue)
                    {
                        passProductInfo.AppendFormat(",将于{0}过期".Localize(), productItem.BelongPassProduct.limitEndDateTime.Value.ToString("yy-MM-dd"));
                    }

                    // Each owned pass product becomes one entry carrying only the composed info
                    // text; the variable is reused and no longer refers to the purchased line.
                    passProductItemTemp = new PassProductItemTemp()
                    {
                        PassProductInfo = passProductInfo.ToString()
                    };
                    ticketTemplate.CustomerPassProducts.Add(passProductItemTemp);
                }
            }

            // The ticket is queued with PrintAction.None and no cash-box flag.
            AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.None, ticketTemplate, new BuyPassProductTicketDataReader());
        }
        #endregion



        #region 打印购买礼品包
        /// <summary>
        /// 打印购买礼品包小票
        /// </summary>
        public static void PrintBuyGiftPackage(Customer customer, string PayMethod,GiftPackage giftPackageItem, List<SaleGuider> saleGuiders)
        {
            #region 打印
            StringBuilder sbPrint = new StringBuilder();
            int ticketPrintSize = GlobalProperty.TicketPrintSize;
            // The dash line is cut to the ticket width so the separator fits the paper.
            string seperateLine = StringHelper.SubStr("-----------------------------------------------", ticketPrintSize, "", true);
            sbPrint.Append("礼品包销售\n".Localize());
            sbPrint.AppendFormat("门店：{0}\n".Localize(), SecurityContext.Account.Company);
            sbPrint.AppendFormat("收银员：{0}\n".Localize(), Cashier.Current.Name);

            if (saleGuiders != null && saleGuiders.Any())
            {
                List<string> guiderName = new List<string>();
                foreach (var guider in saleGuiders)
                {
                    guiderName.Add(guider.GuiderName + "/" + guider.GuiderJobNumber);
                }
                // Guiders are joined as "Name/JobNumber" separated by "、" and wrapped to the
                // ticket width.
                var tempGuider = StringHelper.CutStringNewLine(string.Format("导购员：{0}".Localize(), string.Join("、", guiderName.ToArray())), GlobalProperty.TicketPrintSize, " ", "");
                sbPrint.AppendLine(tempGuider);
            }
            sbPrint.AppendFormat("购买时间：{0}\n".Localize(), DateTime.Now.ToString("yy-MM-dd HH:mm"));
            sbPrint.AppendLine(seperateLine);

            sbPrint.AppendLine("* 本次购买的礼品包：".Localize());
            sbPrint.Append("  ");
            sbPrint.Append(giftPackageItem.Name);
            sbPrint.Append("(");
            sbPrint.Append("售价：".Localize());
            sbPrint.Append(giftPackageItem.SellPrice);
            sbPrint.Append(")");
            sbPrint.AppendLine();

            // Adds an indented blank line after the package line.
            sbPrint.Append("  ");
            sbPrint.AppendLine();

            sbPrint.AppendLine(seperateLine);
            sbPrint.AppendFormat("会员姓名：{0}".Localize(), customer?.Name);
            sbPrint.AppendLine();
            sbPrint.AppendFormat("手机号：{0}".Localize(), customer?.Tel);
            sbPrint.AppendLine();
            sbPrint.AppendFormat("总数：{0}".Localize(), 1);
            sbPrint.AppendLine();
            // The total is right-padded to ticketPrintSize - 26 and the pay method left-padded to
            // 18, so both share one line; for a 32-character ticket the total field is 6 wide.
            sbPrint.AppendFormat("总额：{0}".Localize(),StringHelper.PadRight(AppConvert.ToMoney(giftPackageItem.SellPrice,false), ticketPrintSize - 26, " ", true));
            sbPrint.Append(StringHelper.PadLeft(string.Format("支付方式：{0}".Localize(), PayMethod), 18, " ", true));
            sbPrint.AppendLine();
            // The cash box opens only when PayMethod is exactly "Cash"; unlike the recharge
            // receipt, this is a plain string comparison with no localization.
            AppPrinter.getAppPrinter().AddTicketItem("礼品包销售".Localize(), new TextTemp(sbPrint.ToString()), PayMethod == "Cash", 0, false, "");
            #endregion
        }
        #endregion

    }
}
