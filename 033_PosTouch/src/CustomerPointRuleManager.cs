/*
 * Wraps the member point rule operations as static methods that forward to
 * PosTouch.DAL.CustomerPointRuleService and return its results as they are. Fetching the current
 * rule is the exception: it reads every stored rule, picks one, and falls back to a
 * default-constructed rule when none exist. No state is held here, so calls need no particular
 * order.
 */
using System.Collections.Generic;
using PosTouch.DAL;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    class CustomerPointRuleManager
    {
        /// <summary>
        /// 新增会员积分规则
        /// </summary>
        /// <param name="customerPointRule"></param>
        /// <returns></returns>
        internal static bool AddCustomerPointRule(CustomerPointRule customerPointRule)
        {
            return PosTouch.DAL.CustomerPointRuleService.AddCustomerPointRule(customerPointRule);

        }

        /// <summary>
        /// 批量新增会员积分规则
        /// </summary>
        /// <param name="CustomerPointRuleList"></param>
        /// <returns></returns>
        internal static bool AddCustomerPointRuleList(List<CustomerPointRule> CustomerPointRuleList)
        {
            return PosTouch.DAL.CustomerPointRuleService.AddCustomerPointRuleList(CustomerPointRuleList);
        }

        /// <summary>
        /// 删除会员积分规则
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static bool DeleteCustomerPointExchangeProductByUId(long uid)
        {
            return PosTouch.DAL.CustomerPointRuleService.DeleteCustomerPointExchangeProductByUId(uid);
        }
        /// <summary>
        /// 修改会员积分规则
        /// </summary>
        /// <param name="customerPointRule"></param>
        /// <returns></returns>
        public static bool ModifyCustomerPointExchangeProduct(CustomerPointRule customerPointRule)
        {
            return PosTouch.DAL.CustomerPointRuleService.ModifyCustomerPointExchangeProduct(customerPointRule);
        }

        /// <summary>
        /// 根据Uid查询会员积分规则
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static CustomerPointRule GetCustomerPointRuleByUId(long uid)
        {
            return PosTouch.DAL.CustomerPointRuleService.GetCustomerPointRuleByUId(uid);
        }

        /// <summary>
        /// 返回当前使用的会员积分规则
        /// </summary>
        /// <returns></returns>
        internal static CustomerPointRule GetCurrCustomerPointRule()
        {
            // The current rule is simply the first element of the full rule list, so which rule
            // counts as current depends on the order in which the DAL returns them.
            List<CustomerPointRule> rules = PosTouch.DAL.CustomerPointRuleService.GetAllCustomerPointRules();
            if (rules.Count > 0)
            {
                return rules[0];
            }
            // With no rules stored, this returns a new CustomerPointRule with its default values
            // instead of null.
            return new CustomerPointRule();
        }
    }
}
