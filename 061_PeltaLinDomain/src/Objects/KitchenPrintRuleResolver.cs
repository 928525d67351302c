/*
 * Decides which kitchen print types and quantities a printer produces for an order. Resolve parses
 * the printer's JSON rule list and falls back to the printer's own PrintType when that list is
 * empty. With useCallUpRule set, visible OrderType 11 rules win first. Otherwise orderType 0 uses
 * OrderType 8 rules on POS only, and other order types use their matching visible rules. The
 * result is either disabled or holds at least one item, each with a quantity of at least 1.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public class KitchenPrintRuleResolveResult
    {
        /// <summary>
        /// Starts enabled with an empty list; the paths below either add one item, replace Rules,
        /// or clear IsEnabled.
        /// </summary>
        public KitchenPrintRuleResolveResult()
        {
            IsEnabled = true;
            Rules = new List<KitchenPrintRuleItem>();
        }

        public bool IsEnabled { get; set; }

        public List<KitchenPrintRuleItem> Rules { get; set; }
    }

    public class KitchenPrintRuleItem
    {
        public int PrintType { get; set; }

        public int PrintQuantity { get; set; }
    }

    public static class KitchenPrintRuleResolver
    {
        public static KitchenPrintRuleResolveResult Resolve(
            UserPrinter userPrinter,
            int orderType,
            bool isPOS,
            bool useCallUpRule)
        {
            var result = new KitchenPrintRuleResolveResult();

            if (userPrinter == null)
            {
                result.IsEnabled = false;
                return result;
            }

            var rules = ParseRules(userPrinter);

            // PrintTypeRule 是新增字段。老数据、空数据和服务端异常回退时，
            // 保持历史行为：按 PrintType 打印，不再走新规则过滤。
            if (rules.Count == 0)
            {
                result.Rules.Add(BuildRuleItem(userPrinter.PrintType, 1));
                return result;
            }

            if (useCallUpRule)
            {
                // Visible call-up rules take over only when at least one exists; otherwise
                // resolution continues by orderType.
                var callUpRules = FilterVisibleRules(rules, 11);
                if (callUpRules.Count > 0)
                {
                    result.Rules = callUpRules.Select(BuildRuleItem).ToList();
                    return result;
                }
            }

            if (orderType == 0)
            {
                // Outside POS, orderType 0 ignores the rule list and prints the printer's
                // PrintType once.
                if (!isPOS)
                {
                    result.Rules.Add(BuildRuleItem(userPrinter.PrintType, 1));
                    return result;
                }
                var ticketRules = rules.Where(o => o.OrderType == 8).ToList();
                if (ticketRules.Count == 0)
                {
                    result.Rules.Add(BuildRuleItem(userPrinter.PrintType, 1));
                    return result;
                }
                var ticketVisibleRules = ticketRules.Where(o => o.Visible).ToList();
                // OrderType 8 rules exist but none is visible.
                if (ticketVisibleRules.Count == 0)
                {
                    // POS 普通单没有勾选开单时，不能再退回到 PrintType。
                    result.IsEnabled = false;
                    return result;
                }
                result.Rules = ticketVisibleRules.Select(BuildRuleItem).ToList();
                return result;
            }

            // Example: orderType 3 with rules {3, visible, quantity 0} and {3, hidden} yields one
            // item with quantity 1.
            var visibleRules = FilterVisibleRules(rules, orderType);
            if (visibleRules.Count == 0)
            {
                if (useCallUpRule)
                {
                    // 叫号没有匹配规则时按历史叫号逻辑处理。
                    result.Rules.Add(BuildRuleItem(userPrinter.PrintType, 1));
                    return result;
                }

                // 非叫号场景没有勾选时，不能再退回到 PrintType。
                result.IsEnabled = false;
                return result;
            }

            result.Rules = visibleRules.Select(BuildRuleItem).ToList();
            return result;
        }

        /// <summary>
        /// A null or empty rule string, or a null parse result, gives an empty list, which Resolve
        /// treats as the fallback case.
        /// </summary>
        private static List<PrintTypeRule> ParseRules(UserPrinter userPrinter)
        {
            if (userPrinter == null || string.IsNullOrEmpty(userPrinter.OrderPrintTypeRule))
            {
                return new List<PrintTypeRule>();
            }

            var rules = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<List<PrintTypeRule>>(userPrinter.OrderPrintTypeRule);
            return rules ?? new List<PrintTypeRule>();
        }

        private static List<PrintTypeRule> FilterVisibleRules(IEnumerable<PrintTypeRule> rules, int orderType)
        {
            return rules.Where(o => o.OrderType == orderType && o.Visible).ToList();
        }

        private static KitchenPrintRuleItem BuildRuleItem(PrintTypeRule rule)
        {
            return BuildRuleItem(rule.PrintType, rule.PrintQuantity);
        }

        /// <summary>
        /// A quantity of zero or below becomes 1.
        /// </summary>
        private static KitchenPrintRuleItem BuildRuleItem(int printType, int printQuantity)
        {
            return new KitchenPrintRuleItem
            {
                PrintType = printType,
                PrintQuantity = printQuantity > 0 ? printQuantity : 1,
            };
        }
    }
}
