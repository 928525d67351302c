using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// Adds a member for the add-member pages (written from AddCustomerViewModel's callers: AddCustomerForNumberWindow adds a
    /// member by phone and sends its SMS code, AddCustomerPage saves the form). It holds the rules of the form, so they run
    /// without the WPF view model: the phone is required (the parts' own message "请输入手机号！"); a valid member goes to the
    /// store through ICustomerServices.AddCustomer.
    /// </summary>
    public class AddCustomerService
    {
        /// <summary>
        /// The rules a new member must keep before it is sent.
        /// </summary>
        public bool CheckCustomer(SdkCustomer customer, out string msg)
        {
            msg = string.Empty;
            if (customer == null || string.IsNullOrWhiteSpace(customer.tel))
            {
                msg = "请输入手机号！".Localize();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the member and sends it to the store; on success the store's new member comes back.
        /// </summary>
        public bool AddCustomer(SdkCustomer customer, bool ignoreSamePhone, out Customer addedCustomer, out string msg)
        {
            addedCustomer = null;
            if (!CheckCustomer(customer, out msg))
            {
                return false;
            }
            customer.tel = customer.tel.Trim();
            if (customer.uid == 0)
            {
                customer.uid = UIdGenerator.CreateNew();
            }
            if (customer.createdDate == default(DateTime))
            {
                customer.createdDate = DateTime.Now;
            }
            customer.enable = 1;

            var request = new AddCustomerRequest { sdkCustomer = customer, ignoreSamePhone = ignoreSamePhone ? 1 : 0 };
            var result = ObjectsContainer.GetObject<ICustomerServices>().AddCustomer(request);
            if (result == null || result.Status != ResponseStatus.Success)
            {
                msg = result?.Message ?? "新增会员失败".Localize();
                return false;
            }
            addedCustomer = new Customer(customer.uid, customer.name, customer.number, customer.point, customer.money)
            {
                Tel = customer.tel,
                Birthday = customer.birthday,
                Remarks = customer.remarks,
            };
            return true;
        }
    }
}
