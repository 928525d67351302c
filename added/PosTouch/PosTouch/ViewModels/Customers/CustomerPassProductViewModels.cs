using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// One pass product of a member (CutomerPassProductItemPage, CutomerPassProductItemForBabyPage); the pages and
    /// views use no member of it.
    /// </summary>
    public class CustomerPassProductItemViewModel : BaseWinFormViewModel<CustomerPassProductItemViewModel>
    {
    }

    /// <summary>
    /// The pass products of a member in the mother-and-baby edition (CustomerPassProductForMotherAndBabyPage).
    /// </summary>
    public class CustomerPassProductForMotherAndBabyViewModel : BaseWinFormViewModel<CustomerPassProductForMotherAndBabyViewModel>
    {
        public CustomerPassProductForMotherAndBabyViewModel(Customer customer)
        {
            Customer = customer;
        }

        public Customer Customer { get; private set; }
    }

    /// <summary>
    /// Refunding a member's pass product (RefundCustomerPassProductPage); the view uses no member of it.
    /// </summary>
    public class RefundCustomerPassProductViewModel : BaseWinFormViewModel<RefundCustomerPassProductViewModel>
    {
    }

    /// <summary>
    /// The pass product settings panel (CustomerPassProductSettingView): whether using a pass product prints a
    /// ticket (system setting IsPassProductPrint); SaveSettings stores it when the panel closes.
    /// </summary>
    public class CustomerPassProductSettingViewModel : BaseWinFormViewModel<CustomerPassProductSettingViewModel>
    {
        private bool isPassProductPrint;

        public CustomerPassProductSettingViewModel()
        {
            IsPassProductPrint = ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.IsPassProductPrint, "1");
        }

        public bool IsPassProductPrint
        {
            get { return isPassProductPrint; }
            set
            {
                isPassProductPrint = value;
                NotifyPropertyChanged(o => o.IsPassProductPrint);
            }
        }

        public bool SaveSettings()
        {
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.IsPassProductPrint, IsPassProductPrint ? "1" : "0");
            return true;
        }
    }
}
