/*
 * Checks a typed password against the given customer's stored password; if the stored password is
 * empty, construction throws.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput
{
    public class CustomerAuthenticationByPasswordViewModel : CheckPasswordViewModel
    {
        public CustomerAuthenticationByPasswordViewModel(Customer customer) : base(customer.Password)
        {
        }
    }
}
