/*
 * Runs member operations for the POS client by posting request models to server endpoints and
 * checking the status of each response. A recharge is first written locally and then sent to the
 * server, and the local record is removed if the server does not accept it. Lookups find members
 * by number, uid, pay code or a paged search. The pay-code path chains the uid lookup and the
 * attached-info query, then saves the results to the local store. The pricing helpers combine the
 * product's sell price, member price and isCustomerDiscount flag with the member's discount and
 * category and a store setting for category-specific prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using log4net.Repository.Hierarchy;
using log4net;

namespace PosTouch._BLL
{
    /// <summary>
    /// 会员管理器
    /// </summary>
    public static class CustomerManagerEx
    {
        /// <summary>
        /// 从商家钱包余额转入会员
        /// </summary>
        /// <param name="customerUId">会员UID</param>
        /// <param name="money">充值金额</param>
        /// <param name="isAppointment">预定金充值</param>
        /// <returns></returns>
        internal static bool RechargeToChange(long customerUId, decimal money, bool isAppointment = false)
        {
            // The recharge gets the current cashier, a newly generated id and the current time.
            // That same Id is sent to the server as uid and is also used to delete the local row
            // if the server call fails.
            Recharge recharge = new Recharge();
            recharge.CashierUId = Cashier.Current.UId;
            recharge.Createtime = DateTime.Now;
            recharge.CustomerUId = customerUId;
            recharge.Id = UIdGenerator.CreateNew();
            recharge.Money = money;
            // An ordinary call records the payment with method code 1. An appointment call uses
            // the other label and code -264. RechargeType is 2 in both cases.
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
            recharge.RechargeType = 2;

            string msg = string.Empty;
            // The local record is written first. If that write fails, nothing is sent to the
            // server and the method returns false.
            if (!RechargeManager.AddRecharge(recharge))
            {
                msg = "充值异常，请重试！";
                return false;
            }

            // The server call uses the account from SecurityContext, not a parameter. If it fails,
            // the local row is deleted again so it does not outlive a rejected recharge, and the
            // reason returned in msg is dropped.
            if (!CustomerManagerEx.Recharge(SecurityContext.Account, recharge, out msg))
            {
                RechargeManager.DeleteRechargeById(recharge.Id);
                return false;
            }
            return true;
        }



        internal static bool Recharge(PeltaLin.Domain.Objects.Owner user, Recharge recharge, out string msg, string remark = "", string externalOrderNo = "")
        {
            // msg starts as a network-failure text and keeps it unless the server answers with an
            // error, in which case the server's message replaces it.
            msg = "访问远程服务器失败，请检查网络环境！";
            string url = APIHelper.GetApiUrl("peltalin-api/api/auth/pad/customer/recharge/");
            // Every recharge field is copied into the request model. The channel code is fixed at
            // 1, and remark and externalOrderNo default to empty strings.
            string content = PeltaLin.Infrastructure.Data.JsonHelper.ToJson<RechargeOnlineRequestModel>(new RechargeOnlineRequestModel(user)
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
                externalOrderNo= externalOrderNo
            }, null);

            JsonResult json = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(url, content, 60000), null);
            // Success is decided by the response status alone.
            if (json.Status == Status.success)
            {
                return true;
            }
            //9009 充值单号重复
            if (json.ErrorCode == 9009)
            {
                // This error code is treated as success, so sending the same recharge Id a second
                // time still returns true.
                return true;
            }
            msg = json.Message;
            // Only failures are logged, asynchronously, with the server's message.
            LoggerFactory.GetLogger().ErrorAsync("会员充值请求API出错：" + json.Message);
            return false;
        }


        #region 会员前台查询



        public static List<CouponCode> QueryCustomerCouponCode(PeltaLin.Domain.Objects.Owner user, long cusotmerId, out string msg)
        {
            msg = "未知异常";
            List<CouponCode> resultData = null;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/promotionCoupon/queryCustomerCouponCode");
            QueryCustomerCouponCodeRequestModel requestModel = new QueryCustomerCouponCodeRequestModel(user);
            requestModel.customerUid = cusotmerId;
            QueryCustomerCouponCodeResponeModel responeModel = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<QueryCustomerCouponCodeResponeModel>(WebHelper.RequestUrl(url, requestModel.ToString(), 60000), null);
            // On success the method returns a list, which is empty when data is null, and msg is
            // cleared. On failure it returns null and builds msg from the error text.
            if (responeModel.Status == Status.success)
            {
                resultData = responeModel.data == null ? new List<CouponCode>() : responeModel.data;
                msg = "";
            }
            else
            {
                msg = responeModel.Message;
                if (responeModel.Messages != null)
                {
                    // Example: Message "A" with Messages ["B", "C"] gives "A；B；C".
                    msg += "；" + string.Join("；", responeModel.Messages);
                }
            }
            return resultData;
        }

        public static bool QueryCustomerByNumber(PeltaLin.Domain.Objects.Owner user, string customerNumber, out Customer customer)
        {
            string msg;
            // This convenience overload discards the error message.
            return QueryCustomerByNumber(user, customerNumber, out customer, out msg);
        }

        /// <summary>
        /// 根据手机号获取会员
        /// </summary>
        /// <param name="user"></param>
        /// <param name="customerNumber"></param>
        /// <param name="customer"></param>
        /// <returns></returns>
        public static bool QueryCustomerByNumber(PeltaLin.Domain.Objects.Owner user, string customerNumber, out Customer customer, out string msg)
        {
            customer = null;
            msg = string.Empty;
            bool result = false;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerByNumber");
            QueryCustomerByNumberRequestModel requestModel = new QueryCustomerByNumberRequestModel(user);
            requestModel.customerNumber = customerNumber;
            requestModel.needFullInfo = 1;
            // The response model and its data field are the same types the uid lookup reads, and
            // both requests ask for full info.
            QueryCustomerByUidResponseModel responeModel = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<QueryCustomerByUidResponseModel>(WebHelper.RequestUrl(url, requestModel.ToString(), 8000), null);
            if (responeModel.Status == Status.success)
            {
                customer = responeModel.data;
                result = true;
            }
            else
            {
                // On failure customer stays null and msg takes the text from GetMsg.
                msg = responeModel.GetMsg();
            }
            return result;
        }

        /// <summary>
        /// 查询会员
        /// </summary>
        /// <param name="number">搜索条件：会员号码 手机号码</param>
        /// <returns></returns>
        internal static CustomerPageData QueryCustomer(Owner user, string number, out string msg, bool isIC = false)
        {
            msg = "访问服务器失败！";
            CustomerPageData resultData = null;
            QueryCustomerRequestModel requestModel = new QueryCustomerRequestModel(user);
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerPage");
            // Only the first page is requested, so callers see at most pageSize matches: 50 for
            // pet-industry accounts and 10 otherwise.
            requestModel.pageNo = 1;
            // Pet-industry accounts search through the pet-name endpoint with match pattern 2
            // instead of the plain page query.
            if (SecurityContext.Account.IndustryVersion == IndustryVersion.Pet)
            {
                url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerPageByPetName");
                requestModel.pageSize = 50;
                requestModel.queryCustomerPetMatchPatten = 2;
            }
            else
            {
                requestModel.pageSize = 10;
            }
            // When isIC is set, the search text goes into the IC-card field; otherwise it is sent
            // as a member or phone number.
            if (isIC)
            {
                requestModel.icCardIdNumber = number;
            }
            else
            {
                requestModel.number = number;
            }
            QueryCustomerResponseModel responeModel = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<QueryCustomerResponseModel>(WebHelper.RequestUrl(url, requestModel.ToString(), 8000), null);
            if (responeModel.Status == Status.success)
            {
                resultData = responeModel.data;
                msg = "";
            }
            else
            {
                msg = responeModel.GetMsg();
            }
            return resultData;
        }

        /// <summary>
        /// 获取会员（支付码）
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        internal static PeltaLin.Domain.Objects.Customer QueryCustomerByPayCode(string code, int paymethodCode)
        {
            try
            {
                // The services come from ObjectsContainer, and test mode switches the store API
                // base address before the request is made.
                var storeApi = ObjectsContainer.GetObject<IStoreApiServices>();
                var couponRepository = ObjectsContainer.GetObject<ICashCouponRepository>();
                string storeApiUrl = "https://storeapi.example";
                if (PosClientContext.UseTestMode)
                {
                    storeApiUrl = "http://storeapi.dev.example:12080";
                }

                //会员前台request消息类
                Delegate dlg = null;
                // Sends the scanned pay code together with its payment method code and gets back a
                // member record, if one matches.
                var apiResult = storeApi.DoRequest<AuthCodeToCustomerRequestModel, ApiResult<PeltaLin.Domain.Objects.Customer>>(storeApiUrl, "pos/v1/Customer/AuthCodeToCustomer", new AuthCodeToCustomerRequestModel()
                {
                    code = code,
                    paymethodCode = paymethodCode
                }, 1000, ref dlg);
                if (apiResult.Status == ResponseStatus.Success)
                {
                    var data = apiResult.Data;
                    // Only a non-null member with Enable == 1 goes on. Any other result, including
                    // a non-success status, ends with null.
                    if (data != null && data.Enable == 1)
                    {
                        // The pay-code answer is replaced by the full record from the uid lookup;
                        // if that lookup fails, the pay-code answer is kept.
                        PeltaLin.Domain.Objects.Customer fullData = null;
                        try
                        {
                            CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, data.UId, out fullData);
                        }
                        catch (Exception uidEx)
                        {
                            LoggerFactory.GetLogger().ErrorAsync(uidEx.ToString());
                        }
                        if (fullData != null)
                        {
                            data = fullData;
                        }
                        CustomerAttachedInfo attachInfo = null;
                        // The request flags match those of the public QueryAttachedInfo(long)
                        // overload: shopping-card rules, pass products (store-wide or held by this
                        // member), promotion coupons, tags, the pet and hairdressing industry
                        // versions, and cash-coupon rules.
                        QueryAttachedInfoRequestModel model = new QueryAttachedInfoRequestModel(SecurityContext.Account, data.UId, Domain.Services.ShoppingCardRuleManager.IsExistsRule,
                            Domain.Services.PassProductManager.IsExistsPassProduct || Domain.Services.CustomerPassProductManager.GetPassProductTatalQtyOfCustomer(data.UId) > 0
                            , Domain.Services.PromotionCouponManager.IsExistsPromotionCoupon, Domain.Services.CustomerTagManager.IsExistsCustomerTag
                            , PosClientContext.IndustryVersion == IndustryVersion.Pet
                            , PosClientContext.IndustryVersion == IndustryVersion.Hairdressing
                            , couponRepository.IsExistCashCouponRule());
                        string msg = "";
                        // The returned bool and msg are not checked; only whether attachInfo came
                        // back decides the next step.
                        CustomerManagerEx.QueryAttachedInfo(model, out attachInfo, out msg);

                        // Without attached info, the member is returned as it is and nothing is
                        // written locally.
                        if (attachInfo == null)
                        {
                            return data;
                        }
                        else
                        {
                            data.AttachedInfoResult = attachInfo;
                        }
                        //数据保存到本地db
                        ObjectsContainer.GetObject<ICustomerServices>().RefreshAttachedInfo(data);
                        CustomerPassProductManager.ReloadCustomerPassProduct(data.UId, attachInfo.customerPassProducts);
                        return data;
                    }

                }
                return null;
            }
            catch (Exception ex)
            {
                // Any exception in the lookups or the local writes is logged and becomes null, so
                // null means either no usable match or an error.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// 根据CustomerUid查询会员卡信息
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool QueryAttachedInfo(long customerUid, out CustomerAttachedInfo result, out string msg)
        {
            // Builds the request from the current account and store-wide flags. The pass-product
            // flag is also true when this member holds any pass product, even if the store defines
            // none.
            return QueryAttachedInfo(new QueryAttachedInfoRequestModel(SecurityContext.Account, customerUid, Domain.Services.ShoppingCardRuleManager.IsExistsRule,
                Domain.Services.PassProductManager.IsExistsPassProduct || Domain.Services.CustomerPassProductManager.GetPassProductTatalQtyOfCustomer(customerUid) > 0
                , Domain.Services.PromotionCouponManager.IsExistsPromotionCoupon, Domain.Services.CustomerTagManager.IsExistsCustomerTag
                , PosClientContext.IndustryVersion == IndustryVersion.Pet
                , PosClientContext.IndustryVersion == IndustryVersion.Hairdressing
                 , ObjectsContainer.GetObject<ICashCouponRepository>().IsExistCashCouponRule()), out result, out msg);
        }
        /// <summary>
        /// 根据CustomerUid查询会员卡信息
        /// </summary>
        /// <param name="queryAttachedInfoRequestModel"></param>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        internal static bool QueryAttachedInfo(QueryAttachedInfoRequestModel queryAttachedInfoRequestModel, out CustomerAttachedInfo result, out string msg)
        {
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryAttachedInfo");
            string content = PeltaLin.Infrastructure.Data.JsonHelper.ToJson<QueryAttachedInfoRequestModel>(queryAttachedInfoRequestModel, null);
            // Unlike the other queries here, which use the request model's ToString, this one
            // serializes the model with JsonHelper.
            QueryAttachedInfoResponseModel responeModel = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<QueryAttachedInfoResponseModel>(WebHelper.RequestUrl(url, content, 8000), null);
            if (responeModel.Status == Status.success)
            {
                msg = "";
                result = responeModel.data;
                return true;
            }
            else
            {
                // On failure result is null, and the message is both returned and logged.
                msg = responeModel.GetMsg();
                result = null;
                LoggerFactory.GetLogger().ErrorAsync(msg);
                return false;
            }
        }
        /// <summary>
        ///  根据customerUid 查询会员
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="customer"></param>
        /// <returns></returns>
        public static bool QueryCustomerByUid(PeltaLin.Domain.Objects.Owner user, long customerUid, out Customer customer)
        {
            customer = null;
            bool result = false;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/queryCustomerByUid");
            QueryCustomerByUidRequestModel requestModel = new QueryCustomerByUidRequestModel(user);
            // The request property is spelled customrUid and is set under that name.
            requestModel.customrUid = customerUid;
            requestModel.needFullInfo = 1;
            QueryCustomerByUidResponseModel responeModel = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<QueryCustomerByUidResponseModel>(WebHelper.RequestUrl(url, requestModel.ToString(), 8000), null);
            if (responeModel.Status == Status.success)
            {
                customer = responeModel.data;
                result = true;
            }
            else
            {
                // A failure leaves customer null and returns false; this overload gives callers no
                // message.
                string message = responeModel.GetMsg();
            }
            return result;
        }
        #endregion



        /// <summary>
        ///  根据产品  和会员信息  获取会员价，注意必须含有会员id 折后价
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        internal static decimal? GetCustomerPrice(Customer customer, Product product, decimal? currPrice = null, decimal? splitedCustomerPrice = 0, decimal passproductruleCount = 0, decimal buyPassProductAvailableTimes = 0)
        {
            // result stays null unless a member with a non-zero UId and a product are given. It
            // also stays null for products with isCustomerDiscount == 1, whose pricing
            // GetCustomerDiscount handles as a percentage instead.
            decimal? result = null;
            if (customer != null && customer.UId != 0 && product != null)
            {
                // currPrice defaults to the sell price. It is only used to return null when the
                // item's price is zero or less.
                if (currPrice == null)
                {
                    currPrice = product.sellPrice;
                }
                if (product.isCustomerDiscount != 1)
                {
                    // A positive splitedCustomerPrice takes priority over any member price looked
                    // up below.
                    if (splitedCustomerPrice != null && splitedCustomerPrice > 0 && splitedCustomerPrice != null)
                    {
                        if (currPrice.Value <= 0)
                        {
                            return null;
                        }
                        else
                        {
                            result = splitedCustomerPrice;
                        }
                    }
                    else
                    {
                        decimal? customerPrice = null;
                        // With the category-specific price setting on, only members in a category
                        // (CustomerCategoryUId > 0) get a price: the repository's category and
                        // member price, or else the product's customerPrice. Members without a
                        // category get null.
                        if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(Constants.AppConfig.会员分类专项价格, "1"))
                        {
                            if (customer.CustomerCategoryUId > 0)
                            {
                                customerPrice = ObjectsContainer.GetObject<IProductRepository>().GetProductCustomerPriceNumber(product.uId, customer.CustomerCategoryUId, customer.UId);
                                if (currPrice.Value <= 0)
                                {
                                    return null;
                                }
                                if (customerPrice == null)
                                {
                                    customerPrice = product.customerPrice;
                                }
                                result = customerPrice;
                            }
                        }
                        else
                        {
                            if (currPrice.Value <= 0)
                            {
                                return null;
                            }
                            result = product.customerPrice;
                        }
                    }
                }

            }
            // For pass products, the price is divided by the rule count and multiplied by the
            // available times, with 0 times counted as 1. Example: price 90, passproductruleCount
            // 3 and buyPassProductAvailableTimes 0 give 90 / 3 * 1 = 30; with 2 times the result
            // is 60.
            if (passproductruleCount > 0 && result != null)
            {
                result = result / passproductruleCount;
                var availableTimes = buyPassProductAvailableTimes == 0 ? 1 : buyPassProductAvailableTimes;
                if (result != null)
                    return result * availableTimes;
                else
                    return null;
            }
            return result;
        }



        /// <summary>
        ///  根据产品  和会员信息  折扣
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        internal static decimal GetCustomerDiscount(Customer customer, Product product, decimal? currPrice = null, decimal? splitedCustomerPrice = 0)
        {
            // The result is a percentage in which 100 means no discount. It stays 100 for a
            // missing member, a member with UId 0 or a missing product, and becomes 0 when
            // currPrice is zero or less in the price-based branches.
            decimal discount = 100;
            if (customer != null && customer.UId != 0 && product != null)
            {
                if (currPrice == null)
                {
                    currPrice = product.sellPrice;
                }
                if (product.isCustomerDiscount == 1)
                {
                    // Discount-priced products start from the member's own discount. A repository
                    // discount for the product category and member category replaces it, and only
                    // when no such discount exists does an enabled member category's discount
                    // apply.
                    discount = Convert.ToDecimal(customer.Discount);
                    var categoryDiscount = ObjectsContainer.GetObject<IProductCategoryDisRepository>().GetCategoryDisCountByProductUId(product.categoryUId, customer.CustomerCategoryUId);
                    if (categoryDiscount != null)
                    {
                        discount = Convert.ToDecimal(categoryDiscount);
                    }
                    else if (customer.CustomerCategory != null && customer.CustomerCategory.uid > 0 && customer.CustomerCategory.enable == 1)
                    {
                        discount = Convert.ToDecimal(customer.CustomerCategory.discount);
                    }
                }
                else
                {
                    if (splitedCustomerPrice != null && splitedCustomerPrice > 0 && splitedCustomerPrice != null)
                    {
                        // The split price becomes a percentage of currPrice, where new
                        // decimal(1000, 0, 0, false, 1) is 100.0. Example: split price 8 and
                        // currPrice 10 give 8 * 100.0 / 10 = 80.0.
                        if (currPrice.Value <= 0)
                        {
                            discount = 0;
                        }
                        else
                        {
                            //解决分单折扣问题丢失小数点后1位的问题  乘以1百位数
                            discount = (splitedCustomerPrice ?? 0) * new decimal(1000, 0, 0, false, 1) / currPrice.Value;
                        }
                    }
                    else
                    {
                        decimal? customerPrice = null;
                        // These branches follow the same rules as GetCustomerPrice but return a
                        // percentage. With the setting on, the repository price is used if found,
                        // otherwise the product's customerPrice, counted as 0 when null. Members
                        // without a category keep 100.
                        if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(Constants.AppConfig.会员分类专项价格, "1"))
                        {
                            if (customer.CustomerCategoryUId > 0)
                            {
                                customerPrice = ObjectsContainer.GetObject<IProductRepository>().GetProductCustomerPriceNumber(product.uId, customer.CustomerCategoryUId, customer.UId);
                                if (currPrice.Value <= 0)
                                {
                                    discount = 0;
                                }
                                else
                                {
                                    if (customerPrice == null)
                                    {
                                        discount = (product.customerPrice ?? 0) * new decimal(1000, 0, 0, false, 1) / currPrice.Value;//解决分单折扣问题丢失小数点后1位的问题  乘以1百位数
                                    }
                                    else
                                    {
                                        discount = (customerPrice ?? 0) * new decimal(1000, 0, 0, false, 1) / currPrice.Value; //解决分单折扣问题丢失小数点后1位的问题  乘以1百位数
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (currPrice.Value <= 0)
                            {
                                discount = 0;
                            }
                            else
                            {
                                // Example: customerPrice 45 and currPrice 50 give 45 * 100.0 / 50
                                // = 90.0.
                                discount = (product.customerPrice ?? 0) * new decimal(1000, 0, 0, false, 1) / currPrice.Value;//解决分单折扣问题丢失小数点后1位的问题  乘以1百位数
                            }
                        }
                    }
                }
            }
            return discount;
        }
        /// <summary>
        ///  根据产品  和会员信息  获取会员价，注意必须含有会员id
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        internal static decimal GetCustomerPrice(Customer customer, Product product)
        {
            // This overload returns 0 for a missing product. Otherwise it starts from
            // customerPrice, or from sellPrice when customerPrice is null, and a missing member or
            // UId 0 gets that starting price.
            if (product == null)
            {
                return 0;
            }
            decimal customPrice = product.customerPrice ?? product.sellPrice;

            if (customer != null && customer.UId != 0)
            {
                if (product.isCustomerDiscount == 1)
                {

                    // Unlike GetCustomerDiscount, only the member's discount or an enabled member
                    // category's discount is used, not the repository's per-category value.
                    // Example: sellPrice 50 and discount 85 give 50 * 85 / 100 = 42.5.
                    decimal discount = Convert.ToDecimal(customer.Discount);
                    if (customer.CustomerCategory != null && customer.CustomerCategory.uid > 0 && customer.CustomerCategory.enable == 1)
                    {
                        discount = Convert.ToDecimal(customer.CustomerCategory.discount);
                    }
                    customPrice = product.sellPrice * discount / 100;
                }
                else
                {
                    decimal? customerPrice = null;
                    // Only a positive category and member price replaces the starting price; a
                    // null or zero lookup keeps customerPrice or sellPrice.
                    if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(Constants.AppConfig.会员分类专项价格, "1") && customer.CustomerCategoryUId > 0)
                    {
                        customerPrice = ObjectsContainer.GetObject<IProductRepository>().GetProductCustomerPriceNumber(product.uId, customer.CustomerCategoryUId, customer.UId);
                        if (customerPrice != null && customerPrice.Value > 0)
                        {
                            customPrice = customerPrice.Value;
                        }
                    }
                }
            }
            return customPrice;
        }


    }
}
