/*
 * Builds CalculateAmountService instances, each given a fixed list of CalculateAmountRule objects
 * through AddRules. Create chooses between two rule lists that hold the same rule types in the
 * same order and differ only in a RefreshPaymentListRule flag, which follows the page's
 * UsePaymentPanel setting. CreateWithNoCalculate instead gives the service a single
 * NoCalculatePaymentRule.
 */
using PeltaLin.PaymentModule.Implementations;
using System.Collections.Generic;

namespace PeltaLin.PaymentModule
{
    internal static class CalculateAmountServiceFactory
    {
        public static CalculateAmountService CreateWithNoCalculate()
        {
            var rules = new List<CalculateAmountRule>();

            rules = new List<CalculateAmountRule>
                    {
                        new NoCalculatePaymentRule(),
                    };

            var service = new CalculateAmountService();
            service.AddRules(rules);
            return service;
        }

        public static CalculateAmountService Create(PaymentPageViewModel paymentPageViewModel)
        {
            var rules = new List<CalculateAmountRule>();
            // Both branches build the same seven rules in the same order, and only
            // EnableCalculateAmountWhenOnlyOneCalculabePayment differs: it is true when the
            // payment panel is in use and false otherwise. Any change to the rule set has to be
            // made in both lists, or the two page modes will drift apart.
            if (paymentPageViewModel.UsePaymentPanel)
            {
                rules = new List<CalculateAmountRule>
                        {
                            new RefreshPaymentListRule
                                {
                                    EnableCalculateAmountWhenOnlyOneCalculabePayment = true,
                                },
                            new ZeroCalculablePaymentRule(),
                            new OneCalculablePaymentRule(),
                            new NotAllowedCalculationPaymentInputRule(),
                            new NonCashInputRule(),
                            new NotAllowedCalculationCashInputRule(),
                            new ThreeCalculablePaymentRule()
                        };
            }
            else
            {
                rules = new List<CalculateAmountRule>
                        {
                            new RefreshPaymentListRule
                                {
                                    EnableCalculateAmountWhenOnlyOneCalculabePayment =  false,
                                },
                            new ZeroCalculablePaymentRule(),
                            new OneCalculablePaymentRule(),
                            new NotAllowedCalculationPaymentInputRule(),
                            new NonCashInputRule(),
                            new NotAllowedCalculationCashInputRule(),
                            new ThreeCalculablePaymentRule()
                        };
            }

            // A new service is created on every call, so rules added here are never shared with
            // services returned by earlier calls.
            var service = new CalculateAmountService();
            service.AddRules(rules);
            return service;
        }
    }
}
