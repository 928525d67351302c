/*
 * Reads the customer point rule and checks whether exchange dates are enabled, with an explanation
 * in msg.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerPointRuleRepository
    {
        CustomerPointRule GetCustomerPointRule();

        bool EnableExchangeDate(out string msg);
    }
}
