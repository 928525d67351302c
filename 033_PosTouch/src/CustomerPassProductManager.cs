/*
 * Manages customer pass products, meaning cards that carry a number of uses, for the point-of-sale
 * client by combining remote API calls with a local store. Purchase, revoke, batch revoke, expiry
 * extension and the purchase-history query each serialize a request model to JSON, post it to a
 * peltalin-api2 endpoint through WebHelper, and parse the reply into NewJsonResult or a typed
 * result. A successful purchase or extension is then copied into the local
 * CustomerPassProductService. The revoke calls only report the server outcome and do not touch the
 * local store. Most other members pass straight through to CustomerPassProductService or to
 * repositories resolved from ObjectsContainer, and the two ConsumeTicketPrinter overloads build a
 * text receipt and queue it with AppPrinter.
 */
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using PosTouch._Model;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace PosTouch
{
    /// <summary>
    /// 会员购卡统一的接口
    /// </summary>
    internal class CustomerPassProductManager
    {
        /// <summary>
        /// 非API接口！！！！！！！！！！
        ///购买卡项产品:卡项产品=给会员发卡,发卡的时候赋予次数
        /// </summary>
        /// <param name="customerPassProduct">会员拥有的卡项</param>
        /// <param name="msg">结果信息</param>
        /// <returns></returns>
        internal static bool BuyPassProduct(Owner vUser, CustomerPassProduct customerPassProduct, long? guiderUid, out string msg)
        {
            // msg starts empty, so a successful purchase returns true with an empty message;
            // callers should branch on the return value rather than on msg.
            msg = "";
            bool success = false;
            // The model wraps the owner, the optional guide uid and the single card. The list
            // overload below posts to the same buyPassProduct endpoint.
            var model = new BuyPassProductModel(vUser, guiderUid, customerPassProduct);
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/passproduct/buyPassProduct");
            string json = JsonHelper.ToJson(model);

            // Only Status.success counts as success; any other status takes the failure branch.
            var ret = JsonHelper.ToObject<NewJsonResult>(WebHelper.RequestUrl(url, json));
            if (ret.Status == Status.success)
            {
                success = true;
                // The local record is written only after the server accepts the purchase, so a
                // failed API call leaves the local store unchanged. The bool returned by
                // AddCustomerPassProduct is not checked, so the method's result reflects only the
                // server's answer.
                AddCustomerPassProduct(customerPassProduct);
            }
            else
            {
                // GetMsg supplies the server's text. A null or empty value is replaced with the
                // fixed fallback, so msg is never empty when this branch runs.
                msg = ret.GetMsg();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "未知 API 错误";
                }
            }
            return success;
        }

        /// <summary>
        /// 非API接口！！！！！！！！！！
        ///购买卡项产品:卡项产品=给会员发卡,发卡的时候赋予次数
        /// </summary>
        /// <param name="cPList">会员拥有的卡项</param>
        /// <param name="msg">结果信息</param>
        /// <returns></returns>
        internal static bool BuyPassProduct(Owner vUser, List<CustomerPassProduct> cPList, long? guiderUid, Dictionary<long,Guider> cpGuiderDic, out string msg)
        {
            msg = "";
            bool success = false;
            // The whole list, together with cpGuiderDic and the general guiderUid, goes into one
            // request. This method therefore sees a single accept or reject for the entire batch.
            var model = new BuyPassProductModel(vUser, guiderUid, cPList, cpGuiderDic);
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/passproduct/buyPassProduct");
            string json = JsonHelper.ToJson(model);

            var ret = JsonHelper.ToObject<NewJsonResult>(WebHelper.RequestUrl(url, json));
            if (ret.Status == Status.success)
            {
                success = true;
                // Each card is stored locally after the single success reply. A failed local add
                // does not stop the loop, and the method still returns true.
                foreach (var cp in cPList) {
                    AddCustomerPassProduct(cp);
                }
            }
            else
            {
                msg = ret.GetMsg();
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "未知 API 错误";
                }
            }
            return success;
        }

        /// <summary>
        /// 退卡
        /// </summary>
        public static bool RevokeCustomerPassProduct(Owner vUser,long customerPassProductUid,long customerUId,
            out string msg)
        {
            bool issuccess = false;
            // Both branches below overwrite this text whenever a reply is parsed, so it stands
            // only as the value set before the request is sent.
            msg = "已执行删除但未返回结果！";
            var model = new DelCustomerPassProductRequestModel(vUser);
            model.customerPassProductUid = customerPassProductUid;
            model.customerUid = customerUId;
            // The deleting cashier is read from the current session, so Cashier.Current must be
            // set before this is called.
            model.delCashierUid = Cashier.Current.UId;
            // Single and batch revoke share the deleteCustomerPassProduct endpoint. This form
            // fills customerPassProductUid, and the batch form fills customerPassProductUidList.
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/passProduct/deleteCustomerPassProduct");
            string json = JsonHelper.ToJson(model);

            var ret = JsonHelper.ToObject<NewJsonResult>(WebHelper.RequestUrl(url, json));
            if (ret.Status == Status.success)
            {
                msg ="退卡已成功";
                issuccess=true;
            }
            else
            {
                // Message priority is as follows. A non-empty Messages array is joined with
                // semicolons, so ["a","b"] gives "a;b". Failing that, the single Message is used,
                // and otherwise the fixed fallback text.
                if (ret.Messages != null && ret.Messages.Length > 0)
                {
                    msg = string.Join(";", ret.Messages);
                }
                else if(!string.IsNullOrEmpty(ret.Message))
                {
                    msg = ret.Message;
                }
                else
                {
                    msg = "未知 API 错误";
                }
                // Only failures are logged, and the same text also reaches the caller through msg.
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return issuccess;
        }

        /// <summary>
        /// 批量退卡
        /// </summary>
        public static bool RevokeCustomerPassProducts(Owner vUser, List<long>customerPassProductUidList, long customerUId, out string msg)
        {
           
            bool issuccess = false;
            msg = "已执行删除但未返回结果！";
            var model = new DelCustomerPassProductRequestModel(vUser);
            // Only the uid list is set here, so one request revokes every listed card of the one
            // customer given by customerUId.
            model.customerPassProductUidList = customerPassProductUidList;
            model.customerUid = customerUId;
            model.delCashierUid = Cashier.Current.UId;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/passProduct/deleteCustomerPassProduct");
            string json = JsonHelper.ToJson(model);

            var ret = JsonHelper.ToObject<NewJsonResult>(WebHelper.RequestUrl(url, json));
            if (ret.Status == Status.success)
            {
                msg = "退卡已成功";
                issuccess = true;
            }
            else
            {
                if (ret.Messages != null && ret.Messages.Length > 0)
                {
                    msg = string.Join(";", ret.Messages);
                }
                else if (!string.IsNullOrEmpty(ret.Message))
                {
                    msg = ret.Message;
                }
                else
                {
                    msg = "未知 API 错误";
                }
                // Failure text is chosen in the same order as the single revoke and logged the
                // same way.
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return issuccess;
        }

        /// <summary>
        /// 卡项展期APIP：peltalin-api2/pos/v1/
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool CustomerProductPassPostpone(ExtendCustomerPassproductExpireDateRequestModel model,out string msg)
        {
            msg = "";
            bool success = false;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/passProduct/extendCustomerPassproductExpireDate");
            // The caller builds the whole request model. Its customerPassProductUid and expireDate
            // are reused below for the local update.
            string json = JsonHelper.ToJson(model);

            var ret = JsonHelper.ToObject<NewJsonResult>(WebHelper.RequestUrl(url, json));
            if (ret.Status == Status.success)
            {
                // The local expiry date is changed only after the server accepts the extension,
                // which keeps the local copy in line with the server. The result of
                // ModifyExpireDateByUId is ignored.
                CustomerPassProductService.ModifyExpireDateByUId(model.customerPassProductUid,model.expireDate);
                  success = true;
            }
            else
            {
                // msg takes GetMsg's text as is, with no fallback message as in the purchase
                // methods.
                msg =ret.GetMsg();
            }
            return success;
        }

        /// <summary>
        /// Returns the server's data list on success, or null on failure with the server message in
        /// msg. Callers therefore need to tell a null result apart from an empty list.
        /// </summary>
        public static List<CustomerPassProductVO> queryCppBuyInCurrentAndParentStoreHistory(QueryCardRemainTimesRequestModel model,
            out string msg)
        {
            msg = "";
            List<CustomerPassProductVO> dataList = null;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/passProduct/queryCppBuyInCurrentAndParentStoreHistory");
            string json = JsonHelper.ToJson(model);

            // The reply is parsed into BuyInCurrentAndParentStoreHistory, whose data field carries
            // the list of CustomerPassProductVO.
            var ret = JsonHelper.ToObject<BuyInCurrentAndParentStoreHistory>(WebHelper.RequestUrl(url, json));
            if (ret.Status == Status.success)
            {
                dataList = ret.data;
            }
            else
            {
                // Failure text comes from the plain Message field rather than GetMsg.
                msg = ret.Message;
            }
            return dataList;
        }

        /// <summary>
        /// 添加一条会员拥有卡项产品记录
        /// </summary>
        /// <param name="customerPassProduct">会员拥有的卡项</param>
        /// <returns></returns>
        internal static bool AddCustomerPassProduct(CustomerPassProduct customerPassProduct)
        {
            // Local-only write with no API call. Both BuyPassProduct overloads call it after the
            // server reports success.
            return CustomerPassProductService.AddCustomerPassProduct(customerPassProduct);
        }
        
        /// <summary>
        /// 重新加载会员卡项
        /// </summary>
        /// <param name="customerUid">会员</param>
        /// <param name="customerPassProducts">会员卡项列表</param>
        /// <returns></returns>
        internal static bool ReloadCustomerPassProduct(long customerUid,List<CustomerPassProduct> customerPassProducts)
        {
            // A null list is replaced by an empty one so the service always receives a list.
            // Reloading with an empty list hands the service zero cards for that customer.
            if (customerPassProducts == null)
            {
                customerPassProducts = new List<CustomerPassProduct>();
            }
            return CustomerPassProductService.ReloadCustomerPassProduct(customerUid, customerPassProducts);
        }
        
        /// <summary>
        /// 获取会员拥有次卡总数
        /// </summary>
        /// <param name="customerUId"></param>
        /// <returns></returns>
        internal static int GetPassProductTatalQtyOfCustomer(long customerUId)
        {
            // Non-positive uids return 0 without touching the service; for example, a uid of 0 or
            // -1 gives 0.
            if (customerUId <= 0) { return 0; }
            return CustomerPassProductService.GetPassProductTatalQtyOfCustomer(customerUId);
        }

        /// <summary>
        /// 获取会员拥有的有效卡项
        /// </summary>
        /// <param name="customerUId">会员</param>
        /// <param name="isValid">是否有效的卡项</param>
        /// <returns></returns>
        internal static List<CustomerPassProduct> GetAllPassProductOfCustomer(long customerUId, bool isValid = true)
        {
            // isValid defaults to true. Both ConsumeTicketPrinter overloads pass true explicitly
            // to list the customer's cards.
            return CustomerPassProductService.GetAllPassProductOfCustomer(customerUId, isValid);
        }

        /// <summary>
        /// 获取所有过期卡数据
        /// </summary>
        /// <param name="customerUId"></param>
        /// <returns></returns>
        internal static List<CustomerPassProduct> GetAllExpiredPassProductOfCustomer(long customerUId)
        {
            return CustomerPassProductService.GetAllExpiredPassProductOfCustomer(customerUId);
        }

        /// <summary>
        /// 获取按更新时间的第一个会员卡项
        /// </summary>
        /// <param name="customerUId"></param>
        /// <returns></returns>
        internal static CustomerPassProduct GetCustomerPassProductForFirst(long customerUId)
        {
            // The second argument to the service is always true here; callers cannot change it.
            return CustomerPassProductService.GetCustomerPassProductForFirst(customerUId,true);
        }

        /// <summary>
        /// 分页获取会员拥有卡项列表
        /// </summary>
        /// <param name="recordCount">记录总数</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="customerUId">会员Uid</param>
        /// <param name="isPassProduct">是否卡项产品</param>
        /// <returns></returns>
        internal static List<CustomerPassProduct> GetCustomerPassProductListPager(ref int recordCount, int pageIndex, int pageSize,
            long customerUId, bool isPassProduct = true)
        {
            // recordCount is passed by ref so the service can write back the total number of
            // records while the method returns only one page.
            return CustomerPassProductService.GetCustomerPassProductListPager(ref recordCount, pageIndex, pageSize, customerUId, isPassProduct);
        }

        public static List<CustomerPassProduct> GetCustomerPassProductList(long customerUId)
        {
            // Straight pass-through with no paging and no flags.
            return CustomerPassProductService.GetCustomerPassProductList(customerUId);
        }
        /// <summary>
        /// 分页获取预退次卡商品列表
        /// </summary>
        /// <param name="recordCount"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="customerUId"></param>
        /// <returns></returns>
        public static List<CustomerPassProduct> GetPreBackPassProductListPager(
            ref int recordCount, int pageIndex, int pageSize,
            long customerUId)
        {
            // Uses the same ref pattern for recordCount as the pager above.
            return CustomerPassProductService.GetPreBackPassProductListPager(ref recordCount, pageIndex, pageSize, customerUId);
        }
        
        ///<summary>
        ///根据uid获取会员卡项信息
        /// </summary>
        ///<param name="uid">会员卡项</param>
        ///<param name="isPassProduct">是是否是卡项产品</param>
        ///<param name="isUse">是否是可用的会员卡项，只查询次数大于0的</param>
        ///<returns></returns>
        internal static CustomerPassProduct GetCustomerPassProductByUId(long uid, bool isPassProduct, bool isUse = true)
        {
            // This overload forwards both flags, and isUse defaults to true. The one-argument
            // overload below forwards only the uid.
            return CustomerPassProductService.GetCustomerPassProductByUId(uid, isPassProduct, isUse);
        }

        /// <summary>
        /// 根据UId获取会员卡项
        /// </summary>
        /// <param name="uid">会员拥有的卡项产品UID</param>
        /// <returns></returns>
        internal static CustomerPassProduct GetCustomerPassProductByUId(long uid)
        {
            // Forwards only the uid and leaves every filter to the service's own single-argument
            // lookup.
            return CustomerPassProductService.GetCustomerPassProductByUId(uid);
        }
        
        /// <summary>
        /// 获取会员次卡购买总计
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">终止时间</param>
        /// <param name="cashierUId">收银员ID</param>
        /// <param name="payMethod">付款方式</param>
        /// <returns></returns>
        internal static decimal GetCustomerPassProductMoney(DateTime startDate, DateTime endDate, long cashierUId, string payMethod)
        {
            // The repository is resolved from ObjectsContainer on each call. Sales are filtered by
            // cashier, date range and pay method.
            List<CustomerPassProductSale> cPlist = ObjectsContainer.GetObject<ICustomerPassProductSaleRepository>().GetCustomerPassProductSaleList(cashierUId, startDate, endDate, payMethod);
            if (cPlist == null)
            {
                // A null list counts as zero. An empty list also yields 0 through Sum.
                return 0;
            }
            
            // For example, two sales with PayAmount 30 and 45.5 give 75.5.
            return cPlist.Sum(t => t.PayAmount);
        }

        /// <summary>
        /// 获取礼包金额(按付款方式分组)
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="cashierUId"></param>
        /// <param name="payMethod"></param>
        /// <returns></returns>
        internal static decimal GetGiftPackageMoneyByPayMethod(DateTime startDate, DateTime endDate, long cashierUId, string payMethod)
        {
            // Gift package sales follow the same pattern as the pass sale total above: resolve the
            // repository, return 0 for null, and sum PayAmount.
            List<GiftPackageSale> cPlist = ObjectsContainer.GetObject<IGiftPackageSaleRepository>().GetGiftPackageSaleListByPayMethod(cashierUId, startDate, endDate, payMethod);
            if (cPlist == null)
            {
                return 0;
            }
            
            return cPlist.Sum(t => t.PayAmount);
        }

        /// <summary>
        /// 取礼包金额
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="cashierUId"></param>
        /// <returns></returns>
        internal static Dictionary<string, decimal> GetGiftPackageMoney(DateTime startDate,
            DateTime endDate, long cashierUId)
        {
            // Loads every gift package sale for the cashier and range, whatever the pay method;
            // the grouping happens below.
            List<GiftPackageSale> cptList = ObjectsContainer.GetObject<IGiftPackageSaleRepository>().GetGiftPackageSaleList(cashierUId, startDate, endDate);
            Dictionary<string, decimal> aPayDic = new Dictionary<string, decimal>();
            if (cptList != null && cptList.Count > 0)
            {
                foreach (GiftPackageSale item in cptList)
                {
                    // Two pay methods are skipped, so the dictionary holds totals only for the
                    // remaining methods.
                    if (item.PayMethod != "现金" && item.PayMethod != "银联卡") //过滤现金,银联卡
                    {
                        // Amounts are summed per pay method string. For example, sales (A, 20),
                        // (A, 15) and (B, 10) produce {A: 35, B: 10}.
                        if (aPayDic.ContainsKey(item.PayMethod))
                        {
                            aPayDic[item.PayMethod] += item.PayAmount;
                        }
                        else
                        {
                            aPayDic.Add(item.PayMethod, item.PayAmount);
                        }
                    }
                }
            }
            // Returns an empty dictionary, never null, when there are no sales or none pass the
            // filter.
            return aPayDic;
        }

        #region 依附于其他支付方式的统计方法

        internal static Dictionary<string, decimal> GetCustomerPassProductCustomPayment(DateTime startDate,
            DateTime endDate, long cashierUId)
        {
            // Pass-through to the service, which builds the per-method totals for pass sales.
            return CustomerPassProductService.GetCustomerPassProductCustomPayment(startDate, endDate, cashierUId);
        }

        #endregion
        
        /// <summary>
        /// 更改可用消费次数
        /// 当UpdateOrDelete的返回值是true,才调用
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="count">加减的次数，为-1 的时候表示消减 1次</param>
        /// <returns></returns>
        internal static bool ModifyMinusAvailableTimesByUId(long uid, decimal count)
        {
            // Pass-through to the service, which applies count to the stored available times.
            return CustomerPassProductService.ModifyMinusAvailableTimesByUId(uid, count);
        }

        /// <summary>
        /// 更改可用消费次数
        /// 当UpdateOrDelete的返回值是true,才调用
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="count">加减的次数，为2 的时候表示增加 2次</param>
        /// <returns></returns>
        public static bool ModifyAvailableTimesByUId(long uid, decimal count)
        {
            // Pass-through as well, using the service's non-minus variant.
            return CustomerPassProductService.ModifyAvailableTimesByUId(uid,count);
        }

        /// <summary>
        /// 删除会员拥有卡项产品
        /// </summary>
        /// <param name="uid">uid</param>
        /// <returns></returns>
        public static bool DeleteCustomerPassProduct(long uid)
        {
            // Deletes the local record only and makes no API call, unlike
            // RevokeCustomerPassProduct, which only calls the API.
            return CustomerPassProductService.DeleteCustomerPassProductByUId(uid);
        }

        public static bool DeleteCustomerPassProducts(List<long> uids)
        {
            // Batch form of the local delete, handing the whole uid list to the service in one
            // call.
            return CustomerPassProductService.DeleteCustomerPassProductByUIds(uids);
        }

        public static bool RefundCustomerPassProduct(CustomerPassProductRefund customerPassProductRefund)
        {
            // Local-only refund record, stored through the service.
            return CustomerPassProductService.RefundCustomerPassProduct(customerPassProductRefund);
        }

        public static bool RefundCustomerPassProducts(List<CustomerPassProductRefund> customerPassProductRefunds)
        {
            // Passes the whole refund list to the service in one call.
            return CustomerPassProductService.RefundCustomerPassProducts(customerPassProductRefunds);
        }

        public static decimal GetCustomerPassProductRefundMoney(DateTime startDate, DateTime endDate, long cashierUId)
        {
            // Total refund amount for the cashier and range, computed by the service.
            return CustomerPassProductService.GetCustomerPassProductRefundMoney(startDate, endDate, cashierUId);
        }

        /// <summary>
        /// 次卡消费
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="passProductName"></param>
        /// <param name="count"></param>
        /// <param name="availableTimes"></param>
        /// <param name="customer"></param>
        public static void ConsumeTicketPrinter(string sn, string passProductName, int count, int availableTimes,
            Customer customer)
        {
            StringBuilder Builder = new StringBuilder();
            // The dash line is cut to GlobalProperty.TicketPrintSize by StringHelper.SubStr so the
            // divider matches the ticket width.
            string printDivider = StringHelper.SubStr("-----------------------------------------------", GlobalProperty.TicketPrintSize, "", true);
            // Reads the customer's valid cards for the listing at the end of the ticket. customer
            // must not be null, since its UId is read here.
            List<CustomerPassProduct> customerPassProducts = CustomerPassProductManager.GetAllPassProductOfCustomer(customer.UId, true);

            Builder.Append("店名：");
            // The header takes the store name from SecurityContext.Account and the cashier from
            // Cashier.Current, so both must be available before printing.
            Builder.AppendLine(SecurityContext.Account.Company);
            Builder.Append("收银员：");
            Builder.Append(Cashier.Current.Name);
            Builder.Append("(");
            Builder.Append(Cashier.Current.JobNumber);
            Builder.AppendLine(")");
            Builder.AppendLine("流水号：" + sn);
            Builder.AppendLine("消费时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Builder.AppendLine();
            Builder.AppendLine(printDivider);
            Builder.Append("本次您使用 ");
            // count and availableTimes are printed as the caller supplies them; this method does
            // not recompute them from the card list.
            Builder.Append(count);
            Builder.Append(" 次");
            Builder.Append("[");
            Builder.Append(passProductName);
            Builder.AppendLine("]");
            Builder.AppendLine("剩余可用次数：" + availableTimes);
            Builder.AppendLine(printDivider);
            Builder.Append("会员：");
            Builder.Append(customer.Name);
            Builder.Append("(");
            Builder.Append(customer.Number);
            Builder.Append(")\n电话：");
            Builder.AppendLine(customer.Tel);
            // The card section appears only when the list has entries.
            if (customerPassProducts.Count > 0)
            {
                Builder.AppendLine("持有其他可用次卡：");

                foreach (var item in customerPassProducts)
                {
                    Builder.Append(item.BelongPassProduct.Description);
                    // A TimeLimitable of 0 prints as unlimited uses, and any other value shows
                    // AvailableTimes followed by the unit.
                    if (item.BelongPassProduct.TimeLimitable == 0)
                    {
                        Builder.Append(" 不限次数");
                    }
                    else
                    {
                        Builder.Append(" 剩余:" + item.AvailableTimes);
                        Builder.Append("次");
                    }

                    // The card's own ExpireDate takes precedence, and the product's
                    // limitEndDateTime is used only when the card has none. With neither set, no
                    // expiry text is printed. Dates use the two-digit yy-MM-dd form.
                    if (item.ExpireDate.HasValue)
                    {
                        Builder.AppendFormat(",将于{0}过期", item.ExpireDate.Value.ToString("yy-MM-dd"));
                    }
                    else if (item.BelongPassProduct.limitEndDateTime.HasValue)
                    {
                        Builder.AppendFormat(",将于{0}过期", item.BelongPassProduct.limitEndDateTime.Value.ToString("yy-MM-dd"));
                    }
                    Builder.AppendLine();
                }
            }
            // Queues the finished text under a fixed title with a TextTemp template. This overload
            // uses AddTicketItem's two-argument form.
            AppPrinter.getAppPrinter().AddTicketItem("次卡消费", new TextTemp(Builder.ToString()));
        }

        /// <summary>
        /// 次卡消费
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="consumeDesc"></param>
        /// <param name="customer"></param>
        /// <param name="customerPassProductGuiders"></param>
        /// <param name="remark"></param>
        public static void ConsumeTicketPrinter(string sn, string consumeDesc, Customer customer,string customerPassProductGuiders, string remark="")
        {
            StringBuilder Builder = new StringBuilder();
            // The divider is built the same way as in the count-based overload, trimmed to
            // GlobalProperty.TicketPrintSize.
            string printDivider = StringHelper.SubStr("-----------------------------------------------", GlobalProperty.TicketPrintSize, "", true);
            List<CustomerPassProduct> customerPassProducts = CustomerPassProductManager.GetAllPassProductOfCustomer(customer.UId, true);

            Builder.Append("店名：");
            Builder.AppendLine(SecurityContext.Account.Company);
            Builder.Append("收银员：");
            Builder.Append(Cashier.Current.Name);
            Builder.Append("(");
            Builder.Append(Cashier.Current.JobNumber);
            Builder.AppendLine(")");
            // Guide names are prefixed with a label and split by SubStrToArray into pieces of 40,
            // each printed on its own line. An empty string prints no guide line.
            if (!string.IsNullOrEmpty(customerPassProductGuiders))
            {
                foreach (var item in StringHelper.SubStrToArray("导购员："+ customerPassProductGuiders, 40))
                {
                    Builder.AppendLine(item);
                }
            }
            Builder.AppendLine("流水号：" + sn);
            Builder.AppendLine("消费时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Builder.AppendLine();
            Builder.AppendLine(printDivider);
            // Unlike the count-based overload, the usage section is the caller's consumeDesc
            // printed as given, so it can describe several cards in one ticket.
            Builder.Append("本次您使用：\n");
            Builder.Append(consumeDesc);
            Builder.Append("\n");
            Builder.AppendLine(printDivider);
            Builder.Append("会员：");
            Builder.Append(customer.Name);
            Builder.Append("(");
            Builder.Append(customer.Number);
            Builder.Append(")\n电话：");
            Builder.AppendLine(customer.Tel);
            // The remark line is printed only when remark is non-empty; the default "" omits it.
            if (!string.IsNullOrEmpty(remark)) {
                Builder.Append("备注：");
                Builder.AppendLine(remark);
            }
            // Card listing follows the same rules as the other overload: unlimited versus
            // remaining uses, then card expiry before product end date.
            if (customerPassProducts.Count > 0)
            {
                Builder.AppendLine("持有其他可用次卡：");

                foreach (var item in customerPassProducts)
                {
                    Builder.Append(item.BelongPassProduct.Description);
                    if (item.BelongPassProduct.TimeLimitable == 0)
                    {
                        Builder.Append(" 不限次数");
                    }
                    else
                    {
                        Builder.Append(" 剩余:" + item.AvailableTimes);
                        Builder.Append("次");
                    }
                    if (item.ExpireDate.HasValue)
                    {
                        Builder.AppendFormat(",将于{0}过期", item.ExpireDate.Value.ToString("yy-MM-dd"));
                    }
                    else if (item.BelongPassProduct.limitEndDateTime.HasValue)
                    {
                        Builder.AppendFormat(",将于{0}过期", item.BelongPassProduct.limitEndDateTime.Value.ToString("yy-MM-dd"));
                    }
                    Builder.AppendLine();
                }
            }
            // Uses the same title as the other overload but passes false as the third argument to
            // AddTicketItem, whose effect AppPrinter defines.
            AppPrinter.getAppPrinter().AddTicketItem("次卡消费", new TextTemp(Builder.ToString()), false);
        }
    }
}
