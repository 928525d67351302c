/*
 * Looks up member customers through the PosTouch customer manager and attaches their extra data to
 * the Customer objects used by the payment module. A customer can be found by dynamic code, which
 * is first checked against a digit pattern, or by UId. Attached info is fetched with a request
 * whose flags come from client and store state, then stored on the customer.
 * SetCustomerAttachedInfo then refreshes dependent data in parallel. GetCustomerWithAttachedInfo
 * runs the customer query and the attached-info query at the same time and joins them before
 * attaching.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PeltaLin.PaymentModule.Models
{
    internal class CustomerService
    {
        /// <summary>
        /// 会员动态码匹配
        /// </summary>
        private const string CUSTOMER_DYNAMIC_CODE_REGEX = @"00[0-9]{16}00";

        /// <summary>
        /// 通过动态码查询会员信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="customer"></param>
        /// <returns></returns>
        public bool SearchCustomByDynamicCode(string code, out Customer customer, out string msg)
        {
            // Both out values get defaults first, so every early return leaves customer null.
            msg = string.Empty;
            customer = null;
            if (!this.IsCustomerDynamicCode(code))
            {
                msg = "非法的会员动态码".Localize("PeltaLin.PaymentModule");
                return false;
            }

            // QueryCustomer may set msg here. On success that text is kept, and the not-found path
            // below replaces it.
            PosTouch.CustomerPageData result = PosTouch.CustomerManagerEx.QueryCustomer(SecurityContext.Account, code, out msg, false);
            if (result != null && result.result != null && result.result.Any())
            {
                // Success needs exactly one hit. For example, 2 results fail with the
                // interface-error message, and 0 results fall through to not-found.
                if (result.result.Count != 1)
                {
                    msg = "接口错误：查找到多个会员。".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                customer = result.result.FirstOrDefault();
                if (customer != null && customer.UId > 0)
                {
                    // Marks the customer as identified by a read code rather than by manual
                    // lookup.
                    customer.IcCardRead = true;
                    return true;
                }
            }
            msg = "查找不到相关会员！".Localize("PeltaLin.PaymentModule");
            return false;
        }

        /// <summary>
        /// 判断是否符合动态码规则
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool IsCustomerDynamicCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }
            // Regex.IsMatch would throw on null, hence the guard above.
            return Regex.IsMatch(code, CUSTOMER_DYNAMIC_CODE_REGEX);
        }

        /// <summary>
        /// 重新查询会员信息，并将改变的信息全部重新赋值
        /// </summary>
        /// <param name="customer">会员实体</param>
        /// <returns>TRUE:成功;FALSE:失败;</returns>
        public bool RefreshCustomerInfo(Customer customer)
        {
            // The UId must be positive because it is the only key used for the re-query below.
            if (customer == null || customer.UId <= 0)
            {
                throw new ArgumentException();
            }

            Customer customerQueryed = null;
            // Fields are copied only when the query reports success and returns the same UId.
            // Otherwise the passed object is left untouched and false is returned.
            if (PosTouch.CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, customer.UId, out customerQueryed) == true
                && customerQueryed != null
                && customer.UId == customerQueryed.UId)
            {
                // Only balance and credit values are refreshed. Other fields of the passed
                // instance stay as they were.
                customer.Point = customerQueryed.Point;
                customer.Discount = customerQueryed.Discount;
                customer.Money = customerQueryed.Money;
                customer.AdditionalCustomerBalance = customerQueryed.AdditionalCustomerBalance;
                customer.giftMoney = customerQueryed.giftMoney;
                customer.Credit = customerQueryed.Credit;
                customer.owedAmount = customerQueryed.owedAmount;
                customer.creditLimit = customerQueryed.creditLimit;
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询会员附加信息
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <param name="useFullAttachedInfo"></param>
        /// <returns></returns>
        public bool QueryCustomerAttachedInfo(long customerUid, out CustomerAttachedInfo result, out string msg, bool useFullAttachedInfo = false)
        {
            if (customerUid <= 0)
            {
                throw new ArgumentException();
            }
            // The third flag is true when pass products exist at all or this customer holds any
            // quantity of them. The fourth flag is always false here.
            return PosTouch.CustomerManagerEx.QueryAttachedInfo(new QueryAttachedInfoRequestModel(
                customerUid,
                useFullAttachedInfo,
                PosTouch.PassProductManager.IsExistsPassProduct || PosTouch.CustomerPassProductManager.GetPassProductTatalQtyOfCustomer(customerUid) > 0,
                false,
                PosTouch.CustomerTagManager.IsExistsCustomerTag,
                PosClientContext.IndustryVersion == IndustryVersion.FlowerShop,
                PosClientContext.IndustryVersion == IndustryVersion.Catering,
                ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ICashCouponRepository>().IsExistCashCouponRule()
                ), out result, out msg);
        }

        public bool QueryCustomerByUid(long customerUid, out Customer newCustomer)
        {
            return PosTouch.CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, customerUid, out newCustomer);
        }

        public void SetCustomerAttachedInfo(Customer customer, CustomerAttachedInfo customerAttachedInfo)
        {
            if (customer == null)
            {
                throw new ArgumentException();
            }
            if (customer.UId <= 0)
            {
                throw new ArgumentException();
            }

            // The result is assigned even when null, which clears earlier attached info. The
            // refresh below is skipped in that case.
            customer.AttachedInfoResult = customerAttachedInfo;
            if (customerAttachedInfo == null)
            {
                return;
            }

            // Both actions run concurrently and Parallel.Invoke waits for both. An exception from
            // either comes out as an AggregateException.
            Parallel.Invoke(
                () =>
                {
                    ObjectsContainer.GetObject<Domain.Services.ICustomerServices>().RefreshAttachedInfo(customer);
                },
                () =>
                {
                    if (customerAttachedInfo != null)
                    {
                        PosTouch.CustomerPassProductManager.ReloadCustomerPassProduct(customer.UId, customerAttachedInfo.customerPassProducts);
                    }
                }
                );
        }

        public bool UpdateCustomerAttachedInfo(Customer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException();
            }
            if (customer.UId <= 0)
            {
                throw new ArgumentException();
            }

            try
            {

                CustomerAttachedInfo attachedInfo = null;
                string msg = "";
                // The query's message is discarded, so a false return gives the caller no reason.
                if (!this.QueryCustomerAttachedInfo(customer.UId, out attachedInfo, out msg))
                {
                    return false;
                }

                this.SetCustomerAttachedInfo(customer, attachedInfo);
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the query or from the parallel refresh are logged, and the
                // method reports false.
                ex.ErrorAsync();
            }
            return false;
        }
        /// <summary>
        /// 查询会员信息和其附加信息
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="customer"></param>
        /// <returns></returns>
        public bool GetCustomerWithAttachedInfo(long customerUid, out Customer customer, bool useFullAttachedInfo = false)
        {
            if (customerUid <= 0)
            {
                throw new ArgumentException();
            }

            Customer newCustomer = null;
            CustomerAttachedInfo attachedInfo = null;
            string msg = "";
            bool queryCustomerAttachedInfoResult = false;
            bool result = false;
            try
            {
                // The two lookups are independent, so they run concurrently. The return value of
                // QueryCustomerByUid is ignored, and success is judged from newCustomer alone.
                Parallel.Invoke(
                    () =>
                    {
                        this.QueryCustomerByUid(customerUid, out newCustomer);
                    },
                    () =>
                    {
                        queryCustomerAttachedInfoResult = this.QueryCustomerAttachedInfo(customerUid, out attachedInfo, out msg, useFullAttachedInfo);
                    }
                    );

                // If the attached-info query fails but the customer was found, the customer is
                // still passed out below while the method returns false.
                if (queryCustomerAttachedInfoResult && newCustomer != null && newCustomer.UId > 0)
                {
                    this.SetCustomerAttachedInfo(newCustomer, attachedInfo);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                ex.ErrorAsync();
                result = false;
                // After an exception the caller always gets a null customer.
                newCustomer = null;
            }
            customer = newCustomer;
            return result;
        }
    }
}
