/*
 * Picks one amount-calculation rule per request and lets it fill a new CalculateAmountResponse.
 * Rules added by callers are tried first, in the order they were added, followed by the built-in
 * DefaultCalculateAmountRule. The first rule whose Match returns true does the calculation and the
 * rest are skipped. CalculateAmountResult holds the default and bounds for an entered pay amount
 * and clamps a requested amount into them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Implementations
{
    class CalculateAmountService
    {
        List<CalculateAmountRule> _rules = new List<CalculateAmountRule>();
        /// <summary>
        /// Kept apart from _rules, so RemoveRule cannot take the default out and it always comes
        /// after the caller's rules.
        /// </summary>
        List<CalculateAmountRule> _defaultRules = new List<CalculateAmountRule>() { new DefaultCalculateAmountRule() };

        public CalculateAmountService() { }

        public CalculateAmountResponse Calculate(CalculateAmountRequest request)
        {
            // A null request yields a null response rather than an exception.
            if (request == null) return null;

            CalculateAmountResponse response = new CalculateAmountResponse(request);

            // A fresh combined list is built on each call, so rules added or removed while a
            // calculation runs do not disturb this iteration.
            List<CalculateAmountRule> rules = new List<CalculateAmountRule>();
            rules.AddRange(_rules);
            rules.AddRange(_defaultRules);

            foreach (var rule in rules)
            {
                if (rule.Match(request))
                {
                    rule.Calculate(request, response);
                    break;
                }
            }

            // If no rule matches, the response is returned with its values left at their defaults.
            return response;
        }

        /// <summary>
        /// 添加规则。
        /// 如果已添加，则不会重复添加
        /// </summary>
        /// <param name="rule"></param>
        public void AddRule(CalculateAmountRule rule)
        {
            // Duplicates are found with List.Contains, which means by the rule's Equals.
            if (_rules.Contains(rule)) return;

            _rules.Add(rule);
        }

        /// <summary>
        /// 添加规则。
        /// 如果已添加，则不会重复添加
        /// </summary>
        /// <param name="rules"></param>
        public void AddRules(IEnumerable<CalculateAmountRule> rules)
        {
            if (rules == null) return;

            foreach (var rule in rules)
            {
                AddRule(rule);
            }
        }

        public void RemoveRule(CalculateAmountRule rule)
        {
            if (_rules.Contains(rule))
            {
                _rules.Remove(rule);
            }
        }
    }

    /// <summary>
    /// 计算金额结果。
    /// </summary>
    class CalculateAmountResult
    {
        /// <summary>
        /// 是否启用自动计算
        /// </summary>
        public bool AllowAutoCalculate { get; set; }

        /// <summary>
        /// 打开输入金额框时初始化的默认值
        /// </summary>
        public decimal RequestPayAmount { get; set; }

        /// <summary>
        /// 输入支付金额的最小值
        /// </summary>
        public decimal? MinRequestPayAmount { get; set; }

        /// <summary>
        /// 输入支付金额的最大值
        /// </summary>
        public decimal? MaxRequestPayAmount { get; set; }

        //计算打开输入支付金额时RequestPayAmount
        internal decimal GetValidRequestPayAmount(decimal? requestPayAmount = null)
        {
            decimal result = decimal.Zero;

            if (!requestPayAmount.HasValue)
            {
                result = RequestPayAmount;
            }
            else
            {
                if (!AllowAutoCalculate)
                {
                    result = RequestPayAmount;
                }
                else
                {
                    // Clamping applies only when a value was requested and auto calculation is on,
                    // and bounds that cross are treated as an implementation error. Example: with
                    // Min 10 and Max 50, a request of 80 gives 50, 5 gives 10, and 30 stays 30.
                    if (MaxRequestPayAmount != null && MinRequestPayAmount != null && MaxRequestPayAmount < MinRequestPayAmount)
                        throw new Exception("实现错误");

                    if (MaxRequestPayAmount != null && requestPayAmount > MaxRequestPayAmount)
                        result = MaxRequestPayAmount.Value;
                    else if (MinRequestPayAmount != null && requestPayAmount < MinRequestPayAmount)
                        result = MinRequestPayAmount.Value;
                    else
                        result = requestPayAmount.Value;
                }
            }

            // Whichever path was taken, a negative result, such as one from a negative
            // RequestPayAmount or minimum, is raised to 0.
            if (result < 0) result = 0;
            return result;
        }
    }
}
