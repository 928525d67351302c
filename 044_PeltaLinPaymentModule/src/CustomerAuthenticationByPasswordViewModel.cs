/*
 * Passes the customer's Password to the CheckPasswordViewModel base; a null customer throws
 * NullReferenceException before the base constructor runs.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    public class CustomerAuthenticationByPasswordViewModel : CheckPasswordViewModel
    {
        public CustomerAuthenticationByPasswordViewModel(Customer customer) : base(customer.Password)
        {
            
        }
        
    }
}
