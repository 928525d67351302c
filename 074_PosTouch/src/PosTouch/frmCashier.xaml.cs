/*
 * Completes a checkout by turning the cashier's current sale into a saved ticket. It first fills
 * in the ticket's amounts, queue number, coupons and sales guiders. Next it walks the current
 * items once to send each to the receipt template, total the original and discount amounts, and
 * build a map of new stock levels per product. It then applies customer balance, points, deposit
 * and cash-coupon figures and saves everything through TicketManager.AddTicketAndUpdateStock. Only
 * when the save succeeds does it consume coupons, cards and passes, send kitchen orders, call
 * endTicket and clear the form's and GlobalProperty's per-sale state, returning true.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.P;
using PosTouch.ViewModels.SystemSettings.SettingProjects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PosTouch
{
	public partial class frmCashier : BaseForm, IEnableSearch
	{
		/// <summary>
		/// pStocks maps a product uid to its stock after this sale; callers may pass null or a
		/// partly filled map, and this method adds to it before handing it to the save.
		/// </summary>
		public bool confirmTicket(Customer customer, Ticket ticket, List<TicketItem> ticketItems, V_Ticket vTicket, Guider guider, decimal finalTotalAmout, List<TicketPayment> payments, decimal takeMoney, decimal gc, decimal transferDeposit, bool isEmptyMarkNO, List<long> lstMarkNOs, bool syncSub, bool applyCustomerPoint, bool isRefundSecond, Dictionary<long, decimal> pStocks)
		{
			// Stays -1 and is used only as the multiplier that negates the nullable original-price
			// totals on refund clones.
			int num = -1;
			if (pStocks == null)
			{
				pStocks = new Dictionary<long, decimal>();
			}
			VTicketManager.GetTicketFeeOrignAndDiscountDetails(ticket, vTicket);
			// Any operation-log data already held for this ticket uid is removed before the submit
			// time and item count are logged again.
			IAIOperationLogRepository @object = ObjectsContainer.GetObject<IAIOperationLogRepository>();
			@object.RemoveCompleteTicketData(ticket.UId);
			AIProductSettings.AddAIOperationLogData(AIOperationLogType.SubmitTicketTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
			int totalNum = 0;
			// Quantities are truncated to whole numbers by Convert.ToInt32 before being summed, so
			// the logged count is not exact for fractional quantities.
			ticketItems.ForEach(delegate(TicketItem o)
			{
				totalNum += Convert.ToInt32(o.Quantity);
			});
			AIProductSettings.AddAIOperationLogData(AIOperationLogType.TotalProductNumberInTicket, totalNum.ToString());
			AIProductSettings.AddAIOperationLogData(ticket.UId);
			bool flag = false;
			// Rounding is the gap between the form's total plus its rounding and the final amount,
			// e.g. 100.00 + 0 - 99.50 = 0.50; a gap of 1 or more, e.g. 100 - 98 = 2, is treated as
			// not rounding and reset to zero.
			decimal num2 = _currTotalAmount + _currRounding - finalTotalAmout;
			if (num2 >= decimal.One)
			{
				num2 = 0.000000m;
			}
			decimal refundMoney = vTicket.FreePayment?.RefundMoney ?? Decimal.Zero;
			ticket.TakeMoney = takeMoney;
			ticket.ChangeMoney = gc;
			// The stored total adds pass-product value, deposit and any free-payment refund to the
			// final amount paid, so it can exceed finalTotalAmout.
			ticket.TotalAmount = finalTotalAmout + _passProductTotalAmount + (vTicket?.Deposit ?? Decimal.Zero) + refundMoney;
			ticket.Rounding = num2;
			ticket.Discount = _currDiscount;
			if (_hangOrderTime.HasValue)
			{
				ticket.ReservationTime = vTicket?.ReservationTime;
			}
			ITicketServices @object2 = ObjectsContainer.GetObject<ITicketServices>();
			// A queue number is fetched only for tickets that are not hung orders; a hung order
			// keeps the current LineUp value.
			if (ticket.IsHangOrder != 1L)
			{
				LineUp = @object2.GetLineUp(LineUp, string.IsNullOrEmpty(ticket.WebOrderNO) ? TicketType.StoreTicket : TicketType.WebOrder, ticket.orderSource, ticket.WebOrderNO);
			}
			ticket.TabletNO = LineUp;
			ticket.Peoples = peopleQty;
			// Coupons are consumed only once per sale: UsedCoupon is set only when every coupon in
			// GlobalProperty.CURRENTTICKET succeeds, so a failure leaves the flag false and a
			// later call tries them all again.
			if (vTicket != null && vTicket.UsedCoupons?.Count > 0 && !vTicket.UsedCoupon)
			{
				bool flag2 = true;
				ICouponServices object3 = ObjectsContainer.GetObject<ICouponServices>();
				foreach (PromotionCoupon usedCoupon in GlobalProperty.CURRENTTICKET.UsedCoupons)
				{
					if (!object3.UseCoupon(customer?.UId, ticket.UId, usedCoupon, out string _))
					{
						flag2 = false;
					}
				}
				if (flag2)
				{
					vTicket.UsedCoupon = true;
				}
			}
			List<NewSchemeCommission> commissionList2 = new List<NewSchemeCommission>();
			NewSchemeCommission item;
			// A commission entry is built only when a current guider is set; the list may stay
			// empty and is attached only in the pass-product case below.
			if (GlobalProperty.CURRENTGUIDER != null && GlobalProperty.CURRENTGUIDER.UId > 0)
			{
				item = new NewSchemeCommission
				{
					GuiderType = ((!GlobalProperty.CURRENTGUIDER.IsDesignated) ? SaleGuiderType.RANDOM : SaleGuiderType.DESIGNATED),
					CommissionRuleSourceType = CommissionRuleSourceType.None
				};
				commissionList2.Add(item);
			}
			bool flag3 = false;
			if (guider != null && guider.UId > 0)
			{
				if (ticket.saleGuiderList == null)
				{
					ticket.saleGuiderList = new List<SaleGuider>();
				}
				// flag3 becomes true when, in the Leisure industry version, any current item used
				// a customer pass product; it decides whether guiders carry the commission list,
				// here and on each item before saving.
				if (PosClientContext.IndustryVersion == IndustryVersion.Leisure && _VticketItems != null && _VticketItems.Any())
				{
					foreach (V_TicketItem vticketItem in _VticketItems)
					{
						if (vticketItem.AppliedCustomerPassProductUid > 0)
						{
							flag3 = true;
							break;
						}
					}
				}
				// A guider already listed on the ticket is not added twice.
				if (!ticket.saleGuiderList.Any((SaleGuider o) => o.GuiderUid == guider.UId))
				{
					if (flag3)
					{
						ticket.saleGuiderList.Add(new SaleGuider
						{
							GuiderUid = guider.UId,
							GuiderJobNumber = guider.JobNumber,
							GuiderName = guider.Name,
							GuiderType = ((!guider.IsDesignated) ? SaleGuiderType.RANDOM : SaleGuiderType.DESIGNATED),
							NewSchemeCommissions = commissionList2
						});
					}
					else
					{
						ticket.saleGuiderList.Add(new SaleGuider
						{
							GuiderUid = guider.UId,
							GuiderJobNumber = guider.JobNumber,
							GuiderName = guider.Name,
							GuiderType = ((!guider.IsDesignated) ? SaleGuiderType.RANDOM : SaleGuiderType.DESIGNATED)
						});
					}
				}
			}
			TicketTemp template = TicketTemp.GetTemplate(true);
			// For refund submissions the first template is cached in refundTicketTemp and reused
			// by later calls, so its printed content carries across them.
			if (RefundSubimtType > 0)
			{
				if (refundTicketTemp == null)
				{
					refundTicketTemp = template;
				}
				else
				{
					template = refundTicketTemp;
				}
			}
			template.isRefund = Refund;
			AttrPrinter attrPrinter = new AttrPrinter();
			template.PrepaidCardCosts = ticket.PrepaidCardCosts ?? _prepaidCardCosts;
			template.DiscountDetails = ticket.discountDetails;
			template.IsPrintInvoiceQRcode = isInvoicePrinter;
			decimal num3 = 0m;
			decimal d = 0m;
			decimal d2 = 0m;
			decimal num4 = 0m;
			List<Dictionary<string, Image>> list = null;
			List<TicketItem> list2 = new List<TicketItem>();
			// Items whose product has attribute1 equal to "y", in any letter case, are collected
			// to size the grouping passed to addToPrint.
			foreach (TicketItem item2 in _currTicketItem)
			{
				if (item2.SdkProduct != null && (item2.SdkProduct.attribute1 ?? "").ToLower() == "y")
				{
					list2.Add(item2);
				}
			}
			ISystemSettingRepository object4 = ObjectsContainer.GetObject<ISystemSettingRepository>();
			IProductRepository object5 = ObjectsContainer.GetObject<IProductRepository>();
			// d3 is the count of those items when the GroupNumber setting is "1", otherwise their
			// total quantity; e.g. flagged quantities 2 and 3 give 2 or 5.
			decimal d3 = (object4.EqualsValue(SystemSettingKey.GroupNumber, "1") ? ((decimal)list2.Count()) : list2.Sum((TicketItem t) => t.Quantity));
			// num5 is the running position of the next flagged item in that group, starting at 1;
			// with quantities 2 and 3 and no per-item step, the items start at 1 and 3.
			decimal num5 = decimal.One;
			foreach (TicketItem ticketItem in _currTicketItem)
			{
				d = ticketItem.BuyPrice;
				// The discount total sums the per-unit gap between sell and real price times
				// quantity plus attribute savings; num3 sums original money, falling back to sell
				// price times quantity plus attribute price.
				num4 += (ticketItem.SellPrice - ticketItem.RealPrice) * ticketItem.Quantity;
				num4 += ticketItem.GetAttrSavePrice();
				num3 += ((ticketItem.TotalOriginalMoney != null) ? ticketItem.TotalOriginalMoney.GetValueOrDefault() : (ticketItem.SellPrice * ticketItem.Quantity + ticketItem.GetAttrPrice(true, true)));
				List<Dictionary<string, Image>> itemImages;
				// On refund a clone with negated quantity, totals and profit is printed, so the
				// stored ticketItem itself keeps positive values.
				if (Refund)
				{
					TicketItem ticketItem2 = ticketItem.Clone() as TicketItem;
					ticketItem2.Quantity *= decimal.MinusOne;
					ticketItem2.TotalAmount *= decimal.MinusOne;
					TicketItem obj = ticketItem2;
					Decimal? num6 = ticketItem2.TotalOriginalMoney;
					decimal num7 = num;
					obj.TotalOriginalMoney = ((num6 != null) ? new decimal?(num6.GetValueOrDefault() * num7) : null);
					TicketItem obj2 = ticketItem2;
					num6 = ticketItem2.TotalOriginalPriceWithoutTax;
					num7 = num;
					obj2.TotalOriginalPriceWithoutTax = ((num6 != null) ? new decimal?(num6.GetValueOrDefault() * num7) : null);
					TicketItem obj3 = ticketItem2;
					num6 = ticketItem2.TotalOriginalPriceWithTax;
					num7 = num;
					obj3.TotalOriginalPriceWithTax = ((num6 != null) ? new decimal?(num6.GetValueOrDefault() * num7) : null);
					ticketItem2.TotalProfit *= decimal.MinusOne;
					addToPrint(ticketItem2, _currTicket.Sn, payments, _currTicket.TabletNO, isEmptyMarkNO, out itemImages, template, attrPrinter, num5, d3, _currTicket.WebOrderNO, customer, ticket.Remark);
				}
				else
				{
					addToPrint(ticketItem, _currTicket.Sn, payments, _currTicket.TabletNO, isEmptyMarkNO, out itemImages, template, attrPrinter, num5, d3, _currTicket.WebOrderNO, customer, ticket.Remark);
				}
				if (ticketItem.SdkProduct != null && (ticketItem.SdkProduct.attribute1 ?? "").ToLower() == "y")
				{
					// A flagged item advances the position by 1 when GroupNumber is "1" or it is a
					// weighed product in Pharmacy or Cafe versions, otherwise by its quantity.
					num5 += (object4.EqualsValue(SystemSettingKey.GroupNumber, "1") | ((PosClientContext.IndustryVersion == IndustryVersion.Pharmacy || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Cafe) && object5.IsWeighProduct(ticketItem.ProductUId))) ? decimal.One : ticketItem.Quantity;
				}
				if (itemImages != null && itemImages.Count > 0)
				{
					if (list == null)
					{
						list = new List<Dictionary<string, Image>>();
					}
					list.AddRange(itemImages);
				}
				// Items without a product are printed and totalled but skip all stock, remark and
				// profit handling below.
				Product sdkProduct = ticketItem.SdkProduct;
				if (sdkProduct == null)
				{
					continue;
				}
				// Each attribute's flavor product consumes stock: its quantity, scaled by the unit
				// exchange rate for "productUid-unitUid", times the item quantity, negative on
				// sale and positive on refund.
				List<ProductAttribute> list3 = JsonHelper.ToObject<List<ProductAttribute>>(ticketItem.ProductAttribute);
				IProductAttributeRepository object6 = ObjectsContainer.GetObject<IProductAttributeRepository>();
				if (list3 != null && list3.Count > 0)
				{
					foreach (ProductAttribute item3 in list3)
					{
						FlavorProduct flavorProduct = object6.GetFlavorProduct(item3.uid).FirstOrDefault();
						if (flavorProduct != null)
						{
							string text = flavorProduct.productUid + "-" + flavorProduct.productUnitUid;
							decimal num8 = flavorProduct?.productQuantity ?? 0m;
							if (ProductUnitManager.ProductUnitExchange.ContainsKey(text))
							{
								num8 *= ProductUnitManager.ProductUnitExchange[text];
							}
							decimal num9 = ((Refund ? 1 : (-1)) * num8 * ticketItem.Quantity);
							// The first entry for a product is seeded from its current stock plus
							// the change; later lines only add, e.g. stock 10 selling 2 gives 8,
							// then another 1 gives 7.
							if (pStocks.ContainsKey(flavorProduct.productUid))
							{
								pStocks[flavorProduct.productUid] += num9;
							}
							else
							{
								// A flavor product not found by ProductManager is left out of the
								// map.
								Product productByUId = ProductManager.GetProductByUId(flavorProduct.productUid);
								if (productByUId != null)
								{
									Dictionary<long, decimal> dictionary = pStocks;
									long productUid = flavorProduct.productUid;
									decimal? stock = productByUId.stock;
									dictionary.Add(productUid, (stock.HasValue ? stock.GetValueOrDefault() : 0m) + num9);
								}
							}
						}
					}
				}
				// Non-case items change their own stock by the signed quantity, seeded from the
				// product's stock (null counts as 0).
				if (ticketItem.IsCaseProduct != 1)
				{
					decimal num10 = (decimal)(Refund ? 1 : (-1)) * ticketItem.Quantity;
					if (pStocks.ContainsKey(ticketItem.ProductUId))
					{
						pStocks[ticketItem.ProductUId] += num10;
					}
					else
					{
						Dictionary<long, decimal> dictionary2 = pStocks;
						long productUId = ticketItem.ProductUId;
						decimal? stock = sdkProduct.stock;
						dictionary2.Add(productUId, (stock.HasValue ? stock.GetValueOrDefault() : 0m) + num10);
					}
				}
				else
				{
					// Case items draw stock for their component products from the quantities
					// waiting in GlobalProperty.AWAITCASEITEM, converted by the component's unit
					// exchange rate.
					Dictionary<long, decimal> aWAITCASEITEM = GlobalProperty.AWAITCASEITEM;
					Dictionary<long, List<CaseProductItem>> cURRENTCASEPRODUCTITEM = GlobalProperty.CURRENTCASEPRODUCTITEM;
					if (aWAITCASEITEM != null && cURRENTCASEPRODUCTITEM.ContainsKey(sdkProduct.uId))
					{
						IEnumerable<string> source = from T in cURRENTCASEPRODUCTITEM[sdkProduct.uId]
						select T.caseItemProductUid.ToString();
						List<string> list4 = ((source != null) ? source.ToList() : null);
						if (list4 != null && list4.Count > 0)
						{
							List<Product> productByUIds = ProductManager.GetProductByUIds(list4);
							foreach (Product caseProductItem in productByUIds)
							{
								if (!aWAITCASEITEM.ContainsKey(caseProductItem.uId))
								{
									continue;
								}
								decimal num11 = aWAITCASEITEM[caseProductItem.uId];
								CaseProductItem caseProductItem2 = cURRENTCASEPRODUCTITEM[sdkProduct.uId].FirstOrDefault((CaseProductItem T) => T.caseItemProductUid == caseProductItem.uId);
								if (caseProductItem2 != null)
								{
									string arg = caseProductItem.uId + "-" + caseProductItem2.caseItemProductUnitUid;
									if (ProductUnitManager.ProductUnitExchange.ContainsKey(arg))
									{
										decimal num12 = ProductUnitManager.ProductUnitExchange[arg];
										num11 *= num12;
									}
								}
								// Both branches write the product's stock minus the converted
								// quantity (0 when stock is null), so any earlier entry for that
								// component is replaced rather than added to, and refund mode does
								// not change the sign here.
								if (pStocks.ContainsKey(caseProductItem.uId))
								{
									Dictionary<long, decimal> dictionary3 = pStocks;
									long uId = caseProductItem.uId;
									decimal? stock = caseProductItem.stock;
									decimal num7 = num11;
									decimal? num13;
									if (!stock.HasValue)
									{
										Decimal? num6 = null;
										num13 = num6;
									}
									else
									{
										num13 = new decimal?(stock.GetValueOrDefault() - num7);
									}
									decimal? num14 = num13;
									dictionary3[uId] = (num14.HasValue ? num14.GetValueOrDefault() : 0m);
								}
								else
								{
									Dictionary<long, decimal> dictionary4 = pStocks;
									long uId2 = caseProductItem.uId;
									decimal? stock = caseProductItem.stock;
									decimal num7 = num11;
									decimal? num13;
									if (!stock.HasValue)
									{
										Decimal? num6 = null;
										num13 = num6;
									}
									else
									{
										num13 = new decimal?(stock.GetValueOrDefault() - num7);
									}
									decimal? num14 = num13;
									dictionary4.Add(uId2, (num14.HasValue ? num14.GetValueOrDefault() : 0m));
								}
							}
						}
					}
				}
				// When attribute9 is "1", the item's own entry is dropped and the signed quantity
				// is spread over the sub-products in proportion to the values from
				// GetCombProductSubStock, each share rounded to two places.
				if (sdkProduct.attribute9 == "1")
				{
					pStocks.Remove(sdkProduct.uId);
					decimal num15 = (decimal)(Refund ? 1 : (-1)) * ticketItem.Quantity;
					Dictionary<long, decimal> combProductSubStock = ProductManager.GetCombProductSubStock(sdkProduct.uId);
					decimal num16 = 0m;
					foreach (KeyValuePair<long, decimal> item4 in combProductSubStock)
					{
						num16 += item4.Value;
					}
					// With all values zero nothing is spread; a new key is seeded with its value
					// plus its share.
					if (num16 > 0m)
					{
						decimal num17 = 0m;
						decimal num18 = 0m;
						long key = 0L;
						foreach (KeyValuePair<long, decimal> item5 in combProductSubStock)
						{
							num18 = num15 * Math.Round(item5.Value / num16, 2);
							if (pStocks.ContainsKey(item5.Key))
							{
								pStocks[item5.Key] += num18;
							}
							else
							{
								pStocks.Add(item5.Key, num18 + item5.Value);
							}
							key = item5.Key;
							num17 += num18;
						}
						// Rounding leftovers go to the last key, e.g. three equal parts of -1 give
						// -0.33 each, so -0.01 more is added to the last.
						if (num17 != num15)
						{
							pStocks[key] += num15 - num17;
						}
					}
				}
				// When attribute9 is "3", each sub-product with a positive per-unit part (index 1)
				// changes by the signed quantity times that part, and a new key is seeded from
				// index 0.
				if (sdkProduct.attribute9 == "3")
				{
					pStocks.Remove(sdkProduct.uId);
					decimal num19 = (decimal)(Refund ? 1 : (-1)) * ticketItem.Quantity;
					Dictionary<long, decimal[]> combProductSubStockSellPart = ProductManager.GetCombProductSubStockSellPart(sdkProduct.uId);
					decimal num20 = 0m;
					foreach (KeyValuePair<long, decimal[]> item6 in combProductSubStockSellPart)
					{
						if (item6.Value[1] > 0m)
						{
							num20 = num19 * item6.Value[1];
							if (pStocks.ContainsKey(item6.Key))
							{
								pStocks[item6.Key] += num20;
							}
							else
							{
								pStocks.Add(item6.Key, num20 + item6.Value[0]);
							}
						}
					}
				}
				if (ticketItem.CustomerPassProductCost > 0)
				{
					// Items paid from a pass product get a localized marker appended to their
					// remark.
					ticketItem.Remark += "[次卡消费]".Localize();
				}
				// Profit is counted only for products with a barcode, as total amount minus the
				// item's buy price times quantity; the ticket profit is that sum minus the form's
				// rounding.
				if (!string.IsNullOrEmpty(sdkProduct.barcode))
				{
					ticketItem.TotalProfit = ticketItem.TotalAmount - d * ticketItem.Quantity;
					d2 += ticketItem.TotalProfit;
				}
			}
			template.WeightBarcodeTotalAmount = ticketItems.Sum((TicketItem o) => Math.Round(o.TotalAmount, 2, MidpointRounding.AwayFromZero));
			template.TotalMoneyWithTax = vTicket.DiscountResult?.getTotalMoneyWithTax();
			template.AddRefundContent(getRefundItem(lstMarkNOs), null);
			ticket.TotalProfit = d2 - _currRounding;
			if (V_CalculateDiscountResult.Current.TaxFee > Decimal.Zero)
			{
				ticket.TaxFee = V_CalculateDiscountResult.Current.TaxFee;
			}
			if (V_CalculateDiscountResult.Current.ServiceFee > Decimal.Zero)
			{
				ticket.ServiceFee = V_CalculateDiscountResult.Current.ServiceFee;
			}
			// Prepaid card costs are linked to this ticket uid only when a prepaid amount is
			// present.
			if (_prepaidTotalAmount > Decimal.Zero && _prepaidCardCosts != null)
			{
				foreach (PrepaidCardCost prepaidCardCost in _prepaidCardCosts)
				{
					prepaidCardCost.ticketUid = ticket.UId;
				}
				ticket.PrepaidCardCosts = _prepaidCardCosts;
			}
			decimal num21 = 0m;
			// Customer handling assumes customer is not null; a uid of 0 or less means no member,
			// and balance and points are then untouched.
			if (customer.UId > 0)
			{
				ticket.CustomerNumber = customer.Number;
				ticket.CustomerTel = customer.Tel;
				if (!isEnableSelectShoppingcard)
				{
					customer.AdditionalCustomerBalance = 0m;
				}
				int num22 = (Refund ? (-1) : 1);
				// A balance payment moves the customer's money by its amount with the refund sign,
				// e.g. balance 50 paying 20 leaves 30 while a refund of 20 gives 70; the credit
				// log is written before the change with the old balance.
				TicketPayment ticketPayment = payments.Find((TicketPayment T) => T.PayMethod == PayMethod.CustomerBalance.ToString());
				if (ticketPayment == null)
				{
					// Without a balance payment the ticket's point and money fields are zeroed,
					// except for tickets that came from a web order.
					if (_FromWebOrder == null || string.IsNullOrEmpty(_FromWebOrder.WebOrderNO))
					{
						ticket.CustomerPoint = decimal.Zero;
						ticket.CustomerMoney = decimal.Zero;
					}
				}
				else
				{
					ticket.CustomerMoney = ticketPayment.Amount;
					decimal oldMoney = customer.Money;
					decimal num23 = ticketPayment.Amount * (decimal)num22;
					if (num23 != 0m)
					{
						creditLog(oldMoney, num23, ticket.UId);
					}
					customer.Money -= num23;
				}
				if (payments.Find((TicketPayment T) => T.PayMethod == PayMethod.Meal.ToString()) != null)
				{
					ticket.MealnoticeId = ticket.UId;
				}
				// Applied points are rounded to two places away from zero and subtracted; reward
				// points are then added with the refund sign, so a refund takes them back.
				if (applyCustomerPoint)
				{
					ticket.CustomerPoint = Math.Round(V_CalculateDiscountResult.Current.AppliedCustomerPoint ?? 0m, 2, MidpointRounding.AwayFromZero);
					ticket.AlreadyCalculatePointToMoney = 1;
					customer.Point -= ticket.CustomerPoint;
				}
				num21 = (V_CalculateDiscountResult.Current.CustomerRewardPoint ?? Decimal.Zero) * (decimal)num22;
				customer.Point += num21;
				ticket.Customer = JsonHelper.ToJson<Customer>(customer);
			}
			// A deposit sale whose total went negative records the excess as the deposit refund,
			// e.g. total -30 gives 30; every other case records zero.
			if (vTicket != null && vTicket.Deposit > 0m)
			{
				if (vTicket.TotalAmount < 0m)
				{
					ticket.DepositRefund = Math.Abs(vTicket.TotalAmount);
				}
				else
				{
					ticket.DepositRefund = 0m;
				}
			}
			else
			{
				ticket.DepositRefund = 0m;
			}
			IUserConfigRepository object7 = ObjectsContainer.GetObject<IUserConfigRepository>();
			if (cashCouponTotalAmount > Decimal.Zero)
			{
				ticket.cashCouponPaySummary = new PeltaLin.Domain.Objects.Ticket.CashCouponPaySummary
				{
					cashCouponTotalAmount = cashCouponTotalAmount,
					cashCouponUseTotalAmount = usedCashCouponTotalAmount,
					cashCouponUnUseTotalAmount = (cashCouponTotalAmount - usedCashCouponTotalAmount)
				};
				// With overflow recording on, cash coupons worth more than the ticket make the
				// difference an extra fee and raise the total, e.g. coupons 100 on a total of 80
				// give fee 20 and total 100.
				if (isRecordCashCouponOverflowAmount && cashCouponTotalAmount > ticket.TotalAmount)
				{
					ticket.ExtraFee = cashCouponTotalAmount - ticket.TotalAmount;
					ticket.TotalAmount = cashCouponTotalAmount;
				}
			}
			ticket.appliedCustomerMoneyFromPoint = V_CalculateDiscountResult.Current.AppliedCustomerMoneyFromPoint;
			// The discount including rounding is the item discount plus the rounding gap computed
			// at the start.
			ticket.DiscountAmountWithRounding = num4 + num2;
			ticket.DiscountAmountNoWithRounding = num4;
			if (_FromWebOrder == null)
			{
				ticket.TicketGaintPoint = V_CalculateDiscountResult.Current.CustomerRewardPoint;
			}
			ticket.HangOrderTime = _hangOrderTime;
			if (object7.EqualsValue(UserConfigKeys.OutputTicketLog, "1"))
			{
				LoggerFactory.GetLogger().InfoFormat("saving t(id:{0},sn:{1})", ticket.UId.ToString(), ticket.Sn);
			}
			if (flag3)
			{
				foreach (TicketItem ticketItem3 in ticketItems)
				{
					if (ticketItem3.saleGuiderList == null)
					{
						ticketItem3.saleGuiderList = new List<SaleGuider>();
					}
					ticketItem3.saleGuiderList.Add(new SaleGuider
					{
						GuiderUid = guider.UId,
						GuiderJobNumber = guider.JobNumber,
						GuiderName = guider.Name,
						GuiderType = ((!guider.IsDesignated) ? SaleGuiderType.RANDOM : SaleGuiderType.DESIGNATED),
						NewSchemeCommissions = commissionList2
					});
				}
			}
			// Ticket, payments, items, the stock map and marks are saved together; on failure
			// nothing below runs, no per-sale state is cleared and false is returned.
			if (TicketManager.AddTicketAndUpdateStock(ticket, payments, ticketItems, pStocks, lstMarkNOs, false, true))
			{
				if (object7.EqualsValue(UserConfigKeys.OutputTicketLog, "1"))
				{
					LoggerFactory.GetLogger().InfoFormat("saved t(id:{0},sn:{1}) in {2}", ticket.UId.ToString(), ticket.Sn, DateTime.Now.ToString("HH:mm:ss.fff"));
				}
				int num24 = ((!Refund) ? 1 : (-1));
				_sn = ticket.Sn;
				// The SQL strings returned by the coupon, prepaid-card, pass-product and
				// shopping-card steps are concatenated and handed to endTicket.
				string backTicket_SQL = consumePromotionCoupon() + consumePrepaidCardCosts() + consumePassProduct(num24, customer.UId) + consumeShoppingCard(customer);
				// The store order sequence is read and then marked as used, so the next ticket
				// gets a new number.
				int storeOrderSeq = TicketSNBuilder.GetStoreOrderSeq();
				TicketSNBuilder.UsedStoreOrderSeq(storeOrderSeq);
				if (object7.EqualsValue(UserConfigKeys.OutputTicketLog, "1"))
				{
					LoggerFactory.GetLogger().InfoFormat("sequence t(id:{0},sn:{1})", ticket.UId.ToString(), ticket.Sn);
				}
				// Kitchen orders are sent only for new store sales with no deposit and no
				// refund-and-use flag, and only when a kitchen ticket printer exists; KDS screens
				// get the order as well when present, as a delete on refund.
				if (isEmptyMarkNO && _FromWebOrder == null && ProductPrinterManager.IsExistsKitchenTicket && (vTicket?.Deposit ?? 0m) == Decimal.Zero && (ticket.RefundAndUse == null || ticket.RefundAndUse == 0))
				{
					if (ProductPrinterManager.IsExistKDS)
					{
						using (KitchenDisplayController kitchenDisplayController = new KitchenDisplayController())
						{
							kitchenDisplayController.AddToKitchenPrint(ticket, ticketItems, Refund ? KitchenOrderState.Delete : KitchenOrderState.Normal);
						}
						if (object7.EqualsValue(UserConfigKeys.OutputTicketLog, "1"))
						{
							LoggerFactory.GetLogger().InfoFormat("kds t(id:{0},sn:{1})", ticket.UId.ToString(), ticket.Sn);
						}
					}
					KitchenTicketController kitchenTicketController = new KitchenTicketController();
					kitchenTicketController.AddToKitchenPrint(ticket, ticketItems, null, Refund ? new int?(1) : null);
					if (object7.EqualsValue(UserConfigKeys.OutputTicketLog, "1"))
					{
						LoggerFactory.GetLogger().InfoFormat("kitchenprint t(id:{0},sn:{1})", ticket.UId.ToString(), ticket.Sn);
					}
				}
				// For a second refund the template's total is added to the original amount before
				// it is passed to endTicket.
				if (isRefundSecond)
				{
					num3 = template.TotalAmount + num3;
				}
				// The printed quantity comes from the web-order items when present, otherwise from
				// vTicket.
				decimal quantity = ((_FromWebOrderItem == null) ? vTicket.Quantity : _FromWebOrderItem.Sum((TicketItem T) => T.Quantity));
				endTicket(customer, ticket, guider?.UId ?? 0, num3, num4 + num2, num21, transferDeposit, quantity, payments, currGenerationCoupon, backTicket_SQL, list, syncSub, template, attrPrinter, num4 + num2, num4, num2, GlobalProperty.ApplyCustomerPoint, isRefundSecond);
				// State is cleared only after endTicket, which is handed these values; the globals
				// get fresh objects and a new VticketUid so the next sale starts empty.
				currGenerationCoupon = null;
				_prepaidCardCosts = null;
				_prepaidTotalAmount = 0m;
				CurrentCustomer = new Customer();
				GlobalProperty.CURRENTCUSTOMER = new Customer();
				GlobalProperty.CURRENTTICKET = new V_Ticket();
				GlobalProperty.CURRENTGUIDER = new Guider();
				GlobalProperty.VticketUid = UIdGenerator.CreateNew();
				if (_FromWebOrder != null)
				{
					_FromWebOrder = null;
					_FromWebOrderItem = null;
					_FromWebOrderPayments = null;
				}
				if (GlobalProperty.AWAITCASEITEM != null)
				{
					GlobalProperty.AWAITCASEITEM.Clear();
					GlobalProperty.AWAITCASEITEM = null;
				}
				GlobalProperty.ApplyCustomerPoint = false;
				V_CalculateDiscountResult.Clear();
				ticketUidMapPaymentId.Clear();
				_passProductTotalAmount = 0m;
				flag = true;
			}
			return flag;
		}
	}
}
