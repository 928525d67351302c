/*
 * Performs member operations for the touch POS: recharging a member's balance, finding members by
 * number, uid, pay code or coupon code, loading their attached info, and working out member prices
 * and discounts. Most remote calls follow one path: build a request model, serialize it to JSON,
 * post it with WebHelper.RequestUrl and a timeout, parse the response, then map Status.success to
 * the result and the server message to an out msg. The pay-code lookups go through
 * IStoreApiServices and then chain QueryFullCustomer, QueryAttachedInfo,
 * ICustomerServices.RefreshAttachedInfo and ReloadCustomerPassProduct. The price methods read
 * product flags, the MULCUSTOMERPRICE user config and local repositories, and make no remote
 * calls.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// 会员业务接口
    /// </summary>
    public static class CustomerManagerEx
    {
        #region Recharge
        /// <summary>
        /// Turns change into member balance. It saves a local Recharge with state 0, posts it
        /// through Recharge(Owner, ...), and only after the server accepts it sets state 1 and
        /// saves again. A zero amount returns true with nothing saved or sent. If the remote call
        /// fails, the local row stays at state 0 and false is returned, and no message reaches the
        /// caller. isAppointment chooses which pay method name and code pair is stored and sent.
        /// </summary>
        internal static bool RechargeToChange(long customerUId, decimal money, bool isAppointment = false)
		{
			if (money == decimal.Zero)
			{
				return true;
			}
			Recharge recharge = new Recharge();
			recharge.CashierUId = Cashier.Current.UId;
			recharge.Createtime = DateTime.Now;
			recharge.CustomerUId = customerUId;
			// This Id is sent to the server as uid, so the local row and the remote recharge share
			// one identifier.
			recharge.Id = UIdGenerator.CreateNew();
			recharge.Money = money;
			if (!isAppointment)
			{
				recharge.PayMethod = "现金";
				recharge.PayMethodCode = 1;
			}
			else
			{
				recharge.PayMethod = "预定金退款";
				recharge.PayMethodCode = -264;
			}
			// RechargeType, state and the pay method pair go into the request unchanged through
			// the Recharge(Owner, ...) overload.
			recharge.RechargeType = 2;
			recharge.state = 0;
			string msg = "";
			IRechargeRepository rechargeRepository = InstanceFactory.Current.GetInstance<IRechargeRepository>();
			// The local row is written before the remote call. If that write fails, nothing is
			// sent to the server.
			if (!rechargeRepository.AddRecharge(recharge))
			{
				msg = "充值异常，请重试！";
				return false;
			}
			// The logged-in account is the owner. remark and externalOrderNo keep their empty
			// defaults.
			if (!Recharge(SecurityContext.Account, recharge, out msg))
			{
				return false;
			}
			// state 1 is set only on this path, after server acceptance. The return value of
			// ModifyRecharge is not checked.
			recharge.state = 1;
			rechargeRepository.ModifyRecharge(recharge);
			return true;
		}

		/// <summary>
		/// Copies the Recharge fields one to one into a RechargeOnlineRequestModel with
		/// rechargeChannelCode 1 and posts it. When true is returned, msg still holds its initial
		/// network-failure text, so callers read msg only after a false result.
		/// </summary>
		internal static bool Recharge(Owner user, Recharge recharge, out string msg, string remark = "", string externalOrderNo = "")
		{
			msg = "访问远程服务器失败，请检查网络环境！";
			string apiUrl = APIHelper.GetApiUrl("peltalin-api/api/auth/pad/customer/recharge/");
			string json = JsonHelper.ToJson<RechargeOnlineRequestModel>(new RechargeOnlineRequestModel(user)
			{
				rechargeChannelCode = 1,
				cashierUid = recharge.CashierUId,
				customerUid = recharge.CustomerUId,
				datetime = recharge.Createtime,
				giftMoney = recharge.GiftMoney,
				giftPoint = recharge.GiftPoint,
				payMethod = recharge.PayMethod,
				payMethodCode = recharge.PayMethodCode,
				rechargeMoney = recharge.Money,
				uid = recharge.Id,
				chargeRuleUid = recharge.ChargeRuleUid,
				guiderUid = recharge.GuiderUid,
				saleGuiderList = recharge.saleGuiderList,
				rechargeType = recharge.RechargeType,
				remark = remark,
				externalOrderNo = externalOrderNo
			});
			// The timeout is 30000 ms. The whole reply is parsed as a generic JsonResult with
			// Status, ErrorCode and Message.
			JsonResult jsonResult = JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(apiUrl, json, 30000));
			// ErrorCode 9009 counts as success just like Status.success, so no error is logged and
			// true is returned.
			if (jsonResult.Status == Status.success || jsonResult.ErrorCode == 9009)
			{
				return true;
			}
			msg = jsonResult.Message;
			LoggerFactory.GetLogger().ErrorAsync("会员充值请求API出错：" + jsonResult.Message);
			return false;
		}

		/// <summary>
		/// Posts a request model the caller has already built to the same recharge endpoint. On
		/// Status.success msg is cleared. On ErrorCode 9009 true is also returned, but msg keeps
		/// the network-failure text.
		/// </summary>
		internal static bool Recharge(RechargeOnlineRequestModel model, out string msg)
		{
			msg = "访问远程服务器失败，请检查网络环境！";
			string apiUrl = APIHelper.GetApiUrl("peltalin-api/api/auth/pad/customer/recharge/");
			string json = JsonHelper.ToJson(model);
			JsonResult jsonResult = JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(apiUrl, json, 30000));
			if (jsonResult.Status == Status.success)
			{
				msg = string.Empty;
				return true;
			}
			else if (jsonResult.ErrorCode == 9009)
			{
				return true;
			}
			msg = jsonResult.Message;
			LoggerFactory.GetLogger().ErrorAsync("会员充值请求API出错：" + jsonResult.Message);
			return false;
		}

		/// <summary>
		/// Posts a shopping-card recharge to its own endpoint. Only Status.success counts here,
		/// with no ErrorCode 9009 exception. Any other status copies the server message into msg
		/// and logs it.
		/// </summary>
		internal static bool RechargeToShoppingCard(RechargeToShoppingCardRequestModel rechargeToShoppingCardRequestModel, out string msg)
		{
			msg = "访问远程服务器失败，请检查网络环境！";
			string apiUrl = APIHelper.GetApiUrl("peltalin-api/api/auth/pad/customer/rechargeToShoppingCard/");
			string json = JsonHelper.ToJson(rechargeToShoppingCardRequestModel);
			JsonResult jsonResult = JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(apiUrl, json, 30000));
			if (jsonResult.Status == Status.success)
			{
				msg = string.Empty;
				return true;
			}
			msg = jsonResult.Message;
			LoggerFactory.GetLogger().ErrorAsync("会员购物卡充值请求API出错：" + jsonResult.Message);
			return false;
		}

		/// <summary>
		/// Returns null on failure and a non-null list on success, possibly empty, so callers can
		/// tell "no coupons" apart from "query failed".
		/// </summary>
		public static List<CouponCode> QueryCustomerCouponCode(Owner user, long cusotmerId, out string msg)
		{
			msg = "未知异常";
			List<CouponCode> result = null;
			string apiUrl = APIHelper.GetApiUrl("peltalin-api2/pos/v1/promotionCoupon/queryCustomerCouponCode");
			QueryCustomerCouponCodeRequestModel queryCustomerCouponCodeRequestModel = new QueryCustomerCouponCodeRequestModel(user);
			queryCustomerCouponCodeRequestModel.customerUid = cusotmerId;
			// The request body comes from the model's own ToString rather than JsonHelper.ToJson.
			string json = queryCustomerCouponCodeRequestModel.ToString();
			QueryCustomerCouponCodeResponeModel queryCustomerCouponCodeResponeModel = JsonHelper.ToObject<QueryCustomerCouponCodeResponeModel>(WebHelper.RequestUrl(apiUrl, json, 30000));
			if (queryCustomerCouponCodeResponeModel.Status == Status.success)
			{
				result = (queryCustomerCouponCodeResponeModel.data ?? new List<CouponCode>());
				msg = "";
			}
			else
			{
				msg = queryCustomerCouponCodeResponeModel.Message;
				if (queryCustomerCouponCodeResponeModel.Messages != null)
				{
					// Extra messages are joined with full-width semicolons. For example, Message
					// "A" with Messages ["B","C"] gives "A；B；C".
					msg = msg + "；" + string.Join("；", queryCustomerCouponCodeResponeModel.Messages);
				}
			}
			return result;
		}

		/// <summary>
		/// 根据优惠券码查询创建人会员UID（失败返回0）
		/// </summary>
		public static long QueryCustomerUidByCouponCode(Owner user, string code, out string msg)
		{
			// Returns 0 for a missing user or an empty code, without a request and with msg left
			// empty.
			msg = "";
			if (user == null || string.IsNullOrEmpty(code))
			{
				return 0L;
			}
			// Every failure path, including exceptions from the request or parsing, ends in the
			// final return of 0. The timeout here is 8000 ms.
			try
			{
				string apiUrl = APIHelper.GetApiUrl("peltalin-api2/pos/v1/promotionCoupon/queryCustomerCouponByCode");
				QueryCustomerCouponByCodeRequestModel requestModel = new QueryCustomerCouponByCodeRequestModel(user) { code = code };
				QueryCustomerCouponByCodeResponeModel resp = JsonHelper.ToObject<QueryCustomerCouponByCodeResponeModel>(WebHelper.RequestUrl(apiUrl, requestModel.ToString(), 8000));
				if (resp != null && resp.Status == Status.success && resp.data != null)
				{
					return resp.data.createdByCustomerUid;
				}
				// A null response gets a fixed message. Otherwise the text comes from GetMsg, and
				// it is logged only when non-empty.
				msg = (resp == null ? "查询优惠券归属会员失败" : resp.GetMsg());
				if (!string.IsNullOrEmpty(msg))
				{
					LoggerFactory.GetLogger().ErrorAsync("根据券码查询会员出错：" + msg);
				}
			}
			catch (Exception ex)
			{
				msg = "查询优惠券归属会员异常";
				LoggerFactory.GetLogger().ErrorAsync("根据券码查询会员异常：" + ex.ToString());
			}
			return 0L;
		}

		/// <summary>
		/// Convenience overload that drops the error message.
		/// </summary>
		public static bool QueryCustomerByNumber(Owner user, string customerNumber, out Customer customer)
		{
			string msg;
			return QueryCustomerByNumber(user, customerNumber, out customer, out msg);
		}

		/// <summary>
		/// Looks a member up by number with needFullInfo set to 1 and an 8000 ms timeout. The reply
		/// is parsed with the same response type the uid lookup uses. On success customer is
		/// whatever data holds. On failure customer stays null and msg comes from GetMsg.
		/// </summary>
		public static bool QueryCustomerByNumber(Owner user, string customerNumber, out Customer customer, out string msg)
		{
			customer = null;
			msg = string.Empty;
			bool result = false;
			string apiUrl = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerByNumber");
			QueryCustomerByNumberRequestModel queryCustomerByNumberRequestModel = new QueryCustomerByNumberRequestModel(user);
			queryCustomerByNumberRequestModel.customerNumber = customerNumber;
			queryCustomerByNumberRequestModel.needFullInfo = 1;
			string json = queryCustomerByNumberRequestModel.ToString();
			QueryCustomerByUidResponseModel queryCustomerByNumberResponseModel = JsonHelper.ToObject<QueryCustomerByUidResponseModel>(WebHelper.RequestUrl(apiUrl, json, 8000));
			if (queryCustomerByNumberResponseModel.Status == Status.success)
			{
				customer = queryCustomerByNumberResponseModel.data;
				result = true;
			}
			else
			{
				msg = queryCustomerByNumberResponseModel.GetMsg();
			}
			return result;
		}

        /// <summary>
        /// Runs a paged search that returns page 1 only, or null on failure. The XieKe industry
        /// version uses the pet-name endpoint with 50 rows and match pattern 2. Every other version
        /// asks for 10 rows, and PeltaLin and Normal also filter to enabled, not-lost members. isIC
        /// decides whether number is sent as an IC card id or as a member number.
        /// </summary>
        internal static CustomerPageData QueryCustomer(Owner user, string number, out string msg, bool isIC = false)
		{
			msg = "访问服务器失败！";
			// The start tick is taken before the request is built. The reported time therefore
			// covers building, the round trip and parsing.
			ulong startTickCount = DataReportServicesFactory.DataReportService.SafeGetTickCount();
			CustomerPageData customerPage = null;
			QueryCustomerRequestModel searchCondition = new QueryCustomerRequestModel(user);
			string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerPage");
			searchCondition.pageNo = 1;
			Owner account = SecurityContext.Account;
			if (account.IndustryVersion == IndustryVersion.XieKe)
			{
				url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerPageByPetName");
				searchCondition.pageSize = 50;
				searchCondition.queryCustomerPetMatchPatten = 2;
			}
			else
			{
				searchCondition.pageSize = 10;
				if (account.IndustryVersion == IndustryVersion.PeltaLin || account.IndustryVersion == IndustryVersion.Normal)
				{
					searchCondition.statusCondition = new QueryCustomerStatusConditionModel
					{
						enable = 1,
						isLoss = 0
					};
				}
			}
			if (isIC)
			{
				searchCondition.icCardIdNumber = number;
			}
			else
			{
				searchCondition.number = number;
			}
			// The default timeout is 18000 ms. Only the named application edition uses 4500 ms.
			int timeout = 18000;
			if (PosClientContext.ApplicationEdition == "PC_POS_Special_telririo")
			{
				timeout = 4500;
			}
			QueryCustomerResponseModel respModel = JsonHelper.ToObject<QueryCustomerResponseModel>(WebHelper.RequestUrl(url, searchCondition.ToString(), timeout));
			ulong elapsed = DataReportServicesFactory.DataReportService.SafeGetTickCount() - startTickCount;
			if (respModel.Status == Status.success)
			{
				customerPage = respModel.data;
				msg = "";
			}
			else
			{
				msg = respModel.GetMsg();
				// The error text is reported only on failure, but the elapsed time is reported
				// after every completed request.
				DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.CheckOutConnAPIReqErrorQueryCustomer, msg);
			}
			DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.CheckOutConnAPIReqTimeQueryCustomer, (long)elapsed);
			return customerPage;
		}

        /// <summary>
        /// Returns null only when the uid lookup fails. If the attached-info query fails or returns
        /// nothing, the customer comes back without attached info. Otherwise the attached info is
        /// stored on the customer, derived data is refreshed through ICustomerServices, and the
        /// local pass-product cache for this uid is reloaded from
        /// attachedInfo.customerPassProducts.
        /// </summary>
        internal static Customer QueryFullCustomerInfo(long customerUid)
		{
			Customer customer = null;
			ICashCouponRepository cashCouponRepository = ObjectsContainer.GetObject<ICashCouponRepository>();
			if (!QueryCustomerByUid(SecurityContext.Account, customerUid, out customer))
			{
				return null;
			}
			CustomerAttachedInfo attachedInfo = null;
			// The positional flags come from local checks. The pass-product flag is true if the
			// DAL reports any pass product; otherwise the repository must hold one for this
			// customer, and it is not consulted when the DAL check is already true. Unlike
			// QueryAttachedInfo(long) and QueryCustomerByPayCode, this call passes true as the
			// third-from-last argument.
			QueryAttachedInfoRequestModel queryAttachedInfoRequestModel = new QueryAttachedInfoRequestModel(customerUid, ShoppingCardRuleManager.IsExistsRule, DAL.PassProductService.IsExistPassProduct() || ObjectsContainer.GetObject<ICustomerPassProductRepository>().GetCustomerPassProductUid(customer.UId).Count > 0L, PromotionCouponManager.IsExistsPromotionCoupon, CustomerTagManager.IsExistsCustomerTag, PosClientContext.IndustryVersion == IndustryVersion.XieKe, PosClientContext.IndustryVersion == IndustryVersion.Pharmacy, cashCouponRepository.IsExistCashCouponRule(), false, null, null, false, true, false);
			string msg = string.Empty;
			if (!QueryAttachedInfo(queryAttachedInfoRequestModel, out attachedInfo, out msg))
			{
				return customer;
			}
			if (attachedInfo == null)
			{
				return customer;
			}
			customer.AttachedInfoResult = attachedInfo;
			ObjectsContainer.GetObject<ICustomerServices>().RefreshAttachedInfo(customer);
			ObjectsContainer.GetObject<ICustomerPassProductRepository>().ReloadCustomerPassProduct(customer.UId, attachedInfo.customerPassProducts);
			return customer;
		}

        /// <summary>
        /// 得到云小票二维码支付的消费者信息（多码）以再次确认会员支付
        /// </summary>
        /// <param name="code"></param>
        /// <param name="paymethodCode"></param>
        /// <returns></returns>
        internal static GuestInfo QueryGuestInfoByPayCode(string code, int paymethodCode)
		{
			// Any exception in the lookup, the follow-up queries or the invite building is logged
			// and turns into null.
			try
			{
				IStoreApiServices storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>();
				ICashCouponRepository cashCouponRepository = ObjectsContainer.GetObject<ICashCouponRepository>();
				Delegate callback = null;
				// Test mode switches only the host. The path and arguments stay the same.
				string host = "https://storeapi.example";
				if (PosClientContext.UseTestMode)
				{
					host = "http://storeapi-dev.example:12080";
				}
				// Resolves a multi-code pay code to a guest through the store API. The DoRequest
				// arguments after the request model are passed unchanged.
				ApiResult<GuestDTO> apiResult = storeApiServices.DoRequest<AuthCodeToCustomerRequestModel, ApiResult<GuestDTO>>(host, "pos/V1/Customer/AuthMutiCodeToCustomer", new AuthCodeToCustomerRequestModel
				{
					code = code,
					paymethodCode = paymethodCode
				}, 1000, ref callback, 5120, 2, false);
				if (apiResult.Status == ResponseStatus.Success)
				{
					GuestDTO data = apiResult.Data;
					if (data == null)
					{
						return null;
					}
                    // A non-travel guest is used directly as a Customer. Only an enabled member
                    // (Enable == 1) gets the full record and attached info. A disabled one is
                    // returned as the pay-code service sent it.
                    if (!data.isTravel)
                    {
                        Customer customer = data;
                        if (customer.Enable == 1L)
                        {
                            // The full record from the uid lookup replaces the pay-code answer.
                            customer = QueryFullCustomer(customer);
                            CustomerAttachedInfo attachedInfo = null;
                            // Uses the same flags as QueryFullCustomerInfo, including true in the
                            // third-from-last position.
                            QueryAttachedInfoRequestModel queryAttachedInfoRequestModel = new QueryAttachedInfoRequestModel(customer.UId, ShoppingCardRuleManager.IsExistsRule, DAL.PassProductService.IsExistPassProduct() || ObjectsContainer.GetObject<ICustomerPassProductRepository>().GetCustomerPassProductUid(customer.UId).Count > 0L, PromotionCouponManager.IsExistsPromotionCoupon, CustomerTagManager.IsExistsCustomerTag, PosClientContext.IndustryVersion == IndustryVersion.XieKe, PosClientContext.IndustryVersion == IndustryVersion.Pharmacy, cashCouponRepository.IsExistCashCouponRule(), false, null, null, false, true, false);
                            string msg = string.Empty;
                            // The boolean result is ignored. Only whether attachedInfo came back
                            // null decides whether the refresh and cache reload run.
                            QueryAttachedInfo(queryAttachedInfoRequestModel, out attachedInfo, out msg);
                            if (attachedInfo == null)
                            {
                                return new GuestInfo
                                {
                                    BuyerId = data.buyerId,
                                    Customer = customer,
                                    IsTravel = data.isTravel,
                                    RefundQuantity = data.refundQuantity,
                                    TotalAmount = data.totalAmount,
                                    TotalQuantity = data.totalQuantity,
                                    FirstConsumptionTime = data.travelCreateDatetime
                                };
                            }
                            customer.AttachedInfoResult = attachedInfo;
                            ObjectsContainer.GetObject<ICustomerServices>().RefreshAttachedInfo(customer);
                            ObjectsContainer.GetObject<ICustomerPassProductRepository>().ReloadCustomerPassProduct(customer.UId, attachedInfo.customerPassProducts);
                            return new GuestInfo
                            {
                                BuyerId = data.buyerId,
                                Customer = customer,
                                IsTravel = data.isTravel,
                                RefundQuantity = data.refundQuantity,
                                TotalAmount = data.totalAmount,
                                TotalQuantity = data.totalQuantity,
                                FirstConsumptionTime = data.travelCreateDatetime
                            };
                        }
                        return new GuestInfo
                        {
                            BuyerId = data.buyerId,
                            Customer = customer,
                            IsTravel = data.isTravel,
                            RefundQuantity = data.refundQuantity,
                            TotalAmount = data.totalAmount,
                            TotalQuantity = data.totalQuantity,
                            FirstConsumptionTime = data.travelCreateDatetime
                        };
                    }
                    else
                    {
                        // Both strings start empty and stay empty if the rule is missing or
                        // disabled, the store domain is empty, buyerId is empty, or the template
                        // is empty.
                        string inviteInfo = "";
                        string registerQRCodeUrl = "";
                        TravelToCustomerRule travelToCustomerRule = ObjectsContainer.GetObject<IGuestRepository>().GetTravelToCustomerRule();
                        if (travelToCustomerRule != null && travelToCustomerRule.Enabled == 1)
                        {
                            string storeWebSizeFullDomain = ObjectsContainer.GetObject<IAreaDomainServices>().GetStoreWebSizeFullDomain();
                            if (!string.IsNullOrEmpty(storeWebSizeFullDomain) && !string.IsNullOrEmpty(data.buyerId))
                            {
                                // The link is built from the store domain, the buyer id and
                                // today's local date in yyyyMMdd form.
                                registerQRCodeUrl = "https://" + storeWebSizeFullDomain + "/m/vi/" + data.buyerId + "/" + DateTime.Now.ToString("yyyyMMdd");
                            }
                            // The invite text is filled only when a register link exists. The
                            // consumption count, first consumption time and total amount
                            // placeholders are replaced with the guest's values.
                            if (!string.IsNullOrEmpty(registerQRCodeUrl) && !string.IsNullOrEmpty(travelToCustomerRule.TicketInviteInfo))
                            {
                                inviteInfo = travelToCustomerRule.TicketInviteInfo;
                                inviteInfo = inviteInfo.Replace("{消费次数}", data.totalQuantity.ToString());
                                inviteInfo = inviteInfo.Replace("{首次消费时间}", data.travelCreateDatetime.ToString());
                                inviteInfo = inviteInfo.Replace("{累计消费金额}", data.totalAmount.ToString());
                                // Only PointTransferRule 1 computes points from the amount. Any
                                // other rule, or a missing parameter, writes "0" for the points
                                // placeholder.
                                if (travelToCustomerRule.PointTransferRule == 1)
                                {
                                    if (travelToCustomerRule.PointTransferRuleParam != null)
                                    {
                                        decimal totalPoint;
                                        try
                                        {
                                            // Points = totalAmount / amount × point. For example,
                                            // totalAmount 250, amount "100" and point "10" give
                                            // 25. A parameter that won't parse, or an amount of
                                            // zero, throws, which is logged and yields 0.
                                            totalPoint = data.totalAmount / decimal.Parse(travelToCustomerRule.PointTransferRuleParam.amount) * decimal.Parse(travelToCustomerRule.PointTransferRuleParam.point);
                                        }
                                        catch (Exception ex)
                                        {
                                            LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                                            totalPoint = decimal.Zero;
                                        }
                                        inviteInfo = inviteInfo.Replace("{累计积分}", totalPoint.ToString());
                                    }
                                    else
                                    {
                                        inviteInfo = inviteInfo.Replace("{累计积分}", "0");
                                    }
                                }
                                else
                                {
                                    inviteInfo = inviteInfo.Replace("{累计积分}", "0");
                                }
                            }
                        }
                        return new GuestInfo
                        {
                            BuyerId = data.buyerId,
                            Customer = null,
                            IsTravel = data.isTravel,
                            RefundQuantity = data.refundQuantity,
                            TotalAmount = data.totalAmount,
                            TotalQuantity = data.totalQuantity,
                            FirstConsumptionTime = data.travelCreateDatetime,
                            RegisterQRCodeURL = registerQRCodeUrl,
                            InviteInfo = inviteInfo
                        };
                    }
				}
				// A non-success status from the store API returns null.
				return null;
			}
			catch (Exception ex2)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex2.ToString());
				return null;
			}
		}

        /// <summary>
        /// 得到云小票二维码支付的消费者信息（单码）以再次确认会员支付
        /// </summary>
        /// <param name="code"></param>
        /// <param name="paymethodCode"></param>
        /// <returns></returns>
        internal static Customer QueryCustomerByPayCode(string code, int paymethodCode)
		{
			// Single-code variant that returns a Customer directly. Unlike the multi-code method,
			// a null or disabled customer gives null, and any exception is logged and gives null.
			try
			{
				IStoreApiServices storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>();
				ICashCouponRepository cashCouponRepository = ObjectsContainer.GetObject<ICashCouponRepository>();
				Delegate callback = null;
				string host = "https://storeapi.example";
				if (PosClientContext.UseTestMode)
				{
					host = "http://storeapi-dev.example:12080";
				}
				ApiResult<Customer> apiResult = storeApiServices.DoRequest<AuthCodeToCustomerRequestModel, ApiResult<Customer>>(host, "pos/v1/Customer/AuthCodeToCustomer", new AuthCodeToCustomerRequestModel
				{
					code = code,
					paymethodCode = paymethodCode
				}, 1000, ref callback, 5120, 2, false);
				if (apiResult.Status == ResponseStatus.Success)
				{
					Customer data = apiResult.Data;
					if (data != null && data.Enable == 1L)
					{
						data = QueryFullCustomer(data);
						CustomerAttachedInfo attachedInfo = null;
						// Same flags as the other calls, but with false in the third-from-last
						// position.
						QueryAttachedInfoRequestModel queryAttachedInfoRequestModel = new QueryAttachedInfoRequestModel(data.UId, ShoppingCardRuleManager.IsExistsRule, DAL.PassProductService.IsExistPassProduct() || ObjectsContainer.GetObject<ICustomerPassProductRepository>().GetCustomerPassProductUid(data.UId).Count > 0L, PromotionCouponManager.IsExistsPromotionCoupon, CustomerTagManager.IsExistsCustomerTag, PosClientContext.IndustryVersion == IndustryVersion.XieKe, PosClientContext.IndustryVersion == IndustryVersion.Pharmacy, cashCouponRepository.IsExistCashCouponRule(), false, null, null, false, false, false);
						string msg = string.Empty;
						// The result is ignored. A null attachedInfo returns the customer without
						// a refresh.
						QueryAttachedInfo(queryAttachedInfoRequestModel, out attachedInfo, out msg);
						if (attachedInfo == null)
						{
							return data;
						}
						data.AttachedInfoResult = attachedInfo;
						ObjectsContainer.GetObject<ICustomerServices>().RefreshAttachedInfo(data);
						ObjectsContainer.GetObject<ICustomerPassProductRepository>().ReloadCustomerPassProduct(data.UId, attachedInfo.customerPassProducts);
						return data;
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				return null;
			}
		}

        /// <summary>
        /// Builds the request from local feature checks, with false in the third-from-last
        /// position, and passes it to the model overload.
        /// </summary>
        public static bool QueryAttachedInfo(long customerUid, out CustomerAttachedInfo result, out string msg)
		{
			QueryAttachedInfoRequestModel queryAttachedInfoRequestModel = new QueryAttachedInfoRequestModel(customerUid, ShoppingCardRuleManager.IsExistsRule, DAL.PassProductService.IsExistPassProduct() || ObjectsContainer.GetObject<ICustomerPassProductRepository>().GetCustomerPassProductUid(customerUid).Count > 0L, PromotionCouponManager.IsExistsPromotionCoupon, CustomerTagManager.IsExistsCustomerTag, PosClientContext.IndustryVersion == IndustryVersion.XieKe, PosClientContext.IndustryVersion == IndustryVersion.Pharmacy, ObjectsContainer.GetObject<ICashCouponRepository>().IsExistCashCouponRule(), false, null, null, false, false, false);
			return QueryAttachedInfo(queryAttachedInfoRequestModel, out result, out msg);
		}

		internal static bool QueryAttachedInfo(QueryAttachedInfoRequestModel queryAttachedInfoRequestModel, out CustomerAttachedInfo result, out string msg)
		{
			// A uid of 0 never reaches ICustomerServices: it is logged and returns false with a
			// null result. This method resolves the service through InstanceFactory rather than
			// ObjectsContainer.
			if (queryAttachedInfoRequestModel.customerUid != 0L)
			{
				return InstanceFactory.Current.GetInstance<ICustomerServices>().QueryAttachedInfo(queryAttachedInfoRequestModel, out result, out msg);
			}
			msg = "会员uid为0";
			result = null;
			LoggerFactory.GetLogger().ErrorAsync(msg);
			return false;
		}

		/// <summary>
		/// The full record of a member the pay-code service found; if the uid lookup fails, the
		/// pay-code answer is kept.
		/// </summary>
		private static Customer QueryFullCustomer(Customer customer)
		{
			// The boolean result of the lookup is ignored. fullCustomer is still null when the
			// lookup fails, throws, or returns null data, and in all those cases the input
			// customer is returned.
			Customer fullCustomer = null;
			try
			{
				QueryCustomerByUid(SecurityContext.Account, customer.UId, out fullCustomer);
			}
			catch (Exception uidEx)
			{
				LoggerFactory.GetLogger().ErrorAsync(uidEx.ToString());
			}
			return fullCustomer ?? customer;
		}

		/// <summary>
		/// Looks a member up by uid with needFullInfo 1 and an 8000 ms timeout. Unlike the number
		/// lookup, there is no message out, so callers see only true or false. The request field
		/// name customrUid is kept exactly as the model declares it.
		/// </summary>
		public static bool QueryCustomerByUid(Owner user, long customerUid, out Customer customer)
		{
			customer = null;
			bool result = false;
			string apiUrl = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerByUid");
			QueryCustomerByUidRequestModel queryCustomerByUidRequestModel = new QueryCustomerByUidRequestModel(user);
			queryCustomerByUidRequestModel.customrUid = customerUid;
			queryCustomerByUidRequestModel.needFullInfo = 1;
			string json = queryCustomerByUidRequestModel.ToString();
			QueryCustomerByUidResponseModel queryCustomerByUidResponseModel = JsonHelper.ToObject<QueryCustomerByUidResponseModel>(WebHelper.RequestUrl(apiUrl, json, 8000));
			if (queryCustomerByUidResponseModel.Status == Status.success)
			{
				customer = queryCustomerByUidResponseModel.data;
				result = true;
			}
			else
			{
				queryCustomerByUidResponseModel.GetMsg();
			}
			return result;
		}

        /// <summary>
		/// 会员价
		/// </summary>
        internal static decimal? GetCustomerPrice(Customer customer, Product product, decimal? currPrice = default(decimal?), decimal? splitedCustomerPrice = decimal.Zero, decimal passproductruleCount = decimal.Zero, decimal buyPassProductAvailableTimes = decimal.Zero)
		{
			// Returns null when no member price applies: no customer, a customer uid of 0, no
			// product, a product priced by percentage discount (isCustomerDiscount == 1), or a
			// non-positive current price. A missing currPrice falls back to sellPrice. A positive
			// splitedCustomerPrice wins first. Next, with MULCUSTOMERPRICE set to "1", a customer
			// category above 0 is required, and the level price is used or else
			// product.customerPrice. With the config off, product.customerPrice is used.
			decimal? customerPrice = null;
			if (customer != null && customer.UId != 0L && product != null)
			{
				if (!currPrice.HasValue)
				{
					currPrice = product.sellPrice;
				}
				if (product.isCustomerDiscount != 1L)
				{
					if (splitedCustomerPrice.GetValueOrDefault() > decimal.Zero)
					{
						if (currPrice.Value <= decimal.Zero)
						{
							return null;
						}
						customerPrice = splitedCustomerPrice;
					}
					else
					{
						decimal? levelPrice = null;
						if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.MULCUSTOMERPRICE, "1"))
						{
							// With the config on and a category uid of 0, customerPrice stays null
							// and no price check is made.
							if (customer.CustomerCategoryUId > 0)
							{
								levelPrice = ObjectsContainer.GetObject<IProductRepository>().GetProductCustomerPriceNumber(product.uId, customer.CustomerCategoryUId, customer.UId);
								if (currPrice.Value <= decimal.Zero)
								{
									return null;
								}
								customerPrice = levelPrice ?? product.customerPrice;
							}
						}
						else
						{
							if (currPrice.Value <= decimal.Zero)
							{
								return null;
							}
							customerPrice = product.customerPrice;
						}
					}
				}
			}
			// 定制功能-计次卡单次价格金额
			// passproductruleCount购买金额对应的可用次数
			// 售价/可用次数=计次卡价格
			if (passproductruleCount > decimal.Zero && customerPrice.HasValue)
			{
				// Per-use price for the pass-product case. For example, a member price of 90 with
				// passproductruleCount 3 gives 30 per use. With buyPassProductAvailableTimes 0
				// (treated as 1) the result is 30; with 2 it is 60. The case is skipped when no
				// member price was found.
				decimal unitPrice = customerPrice.Value / passproductruleCount;
				decimal availableTimes = (buyPassProductAvailableTimes == decimal.Zero) ? decimal.One : buyPassProductAvailableTimes;
				return unitPrice * availableTimes;
			}
			return customerPrice;
		}

        /// <summary>
		/// 会员价对应折扣
		/// </summary>
		/// <param name="customer"></param>
		/// <param name="product"></param>
		/// <param name="currPrice">当前价，null为开台菜</param>
		/// <returns></returns>
        internal static decimal GetCustomerDiscount(Customer customer, Product product, decimal? currPrice = default(decimal?), decimal? splitedCustomerPrice = decimal.Zero)
		{
			// Returns a percentage where 100 means no discount. Timing products that are not
			// discount-type return 100 at once. Discount-type products start from
			// customer.Discount. A category discount for the product category and customer
			// category overrides it. Failing that, an enabled customer category with uid > 0
			// supplies the discount. Price-type products turn a member price into a percentage of
			// the current price.
			decimal result = 100m;
			IProductExtendedPropertyRepository productExtendedPropertyRepository = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>();
			if (product != null && productExtendedPropertyRepository.GetTimingProduct(product.uId) != null && product.isCustomerDiscount != 1L)
			{
				return result;
			}
			if (customer != null && customer.UId != 0L && product != null)
			{
				if (!currPrice.HasValue)
				{
					currPrice = product.sellPrice;
				}
				if (product.isCustomerDiscount == 1L)
				{
					result = Convert.ToDecimal(customer.Discount);
					decimal? categoryDiscount = ObjectsContainer.GetObject<IProductCategoryDisRepository>().GetCategoryDisCountByProductUId(product.categoryUId, customer.CustomerCategoryUId);
					if (categoryDiscount.HasValue)
					{
						result = categoryDiscount.Value;
					}
					else if (customer.CustomerCategory != null && customer.CustomerCategory.uid > 0L && customer.CustomerCategory.enable == 1)
					{
						result = Convert.ToDecimal(customer.CustomerCategory.discount);
					}
				}
				else
				{
					if (splitedCustomerPrice.GetValueOrDefault() > decimal.Zero)
					{
						if (currPrice.Value > decimal.Zero)
						{
							// For example, a split price of 8 against a current price of 10 gives
							// 80. A non-positive current price gives 0 rather than dividing.
							result = splitedCustomerPrice.GetValueOrDefault() * 100.0m / currPrice.Value;
						}
						else
						{
							result = decimal.Zero;
						}
					}
					else
					{
						decimal? levelPrice = null;
						if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.MULCUSTOMERPRICE, "1"))
						{
							// With the config on and a customer category uid of 0, result stays at
							// 100.
							if (customer.CustomerCategoryUId > 0)
							{
								levelPrice = ObjectsContainer.GetObject<IProductRepository>().GetProductCustomerPriceNumber(product.uId, customer.CustomerCategoryUId, customer.UId);
								if (currPrice.Value > decimal.Zero)
								{
									// With no level price and no member price, the price is 0, so
									// the percentage becomes 0.
									decimal price = levelPrice ?? product.customerPrice.GetValueOrDefault();
									result = price * 100.0m / currPrice.Value;
								}
								else
								{
									result = decimal.Zero;
								}
							}
						}
						else
						{
							if (currPrice.Value > decimal.Zero)
							{
								result = product.customerPrice.GetValueOrDefault() * 100.0m / currPrice.Value;
							}
							else
							{
								result = decimal.Zero;
							}
						}
					}
				}
			}
			return result;
		}

        internal static decimal GetCustomerPrice(Customer customer, Product product)
		{
			// A null product yields 0. Otherwise the starting price is customerPrice if set, else
			// sellPrice. This starting price is returned even when there is no customer or the
			// customer uid is 0.
			if (product == null)
			{
				return decimal.Zero;
			}
			decimal price = product.customerPrice ?? product.sellPrice;
			if (customer != null && customer.UId != 0L)
			{
				if (product.isCustomerDiscount == 1L)
				{
					// Discount-type products ignore the starting price and scale sellPrice. For
					// example, sellPrice 50 at discount 90 gives 45. Unlike GetCustomerDiscount,
					// the per-product-category discount repository is not consulted.
					decimal discount = Convert.ToDecimal(customer.Discount);
					if (customer.CustomerCategory != null && customer.CustomerCategory.uid > 0L && customer.CustomerCategory.enable == 1)
					{
						discount = Convert.ToDecimal(customer.CustomerCategory.discount);
					}
					price = (product.sellPrice * discount / 100m);
				}
				else
				{
					decimal? levelPrice = null;
					// A level price replaces the starting price only when the config is "1", the
					// customer category uid is above 0, and the level price is positive. Otherwise
					// customerPrice, or else sellPrice, is kept.
					if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.MULCUSTOMERPRICE, "1") && customer.CustomerCategoryUId > 0)
					{
						levelPrice = ObjectsContainer.GetObject<IProductRepository>().GetProductCustomerPriceNumber(product.uId, customer.CustomerCategoryUId, customer.UId);
						if (levelPrice.HasValue && levelPrice.Value > decimal.Zero)
						{
							price = levelPrice.Value;
						}
					}
				}
			}
			return price;
		}
		#endregion
    }
}
