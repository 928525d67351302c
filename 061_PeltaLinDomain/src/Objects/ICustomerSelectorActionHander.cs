/*
 * Holds the current Customer and changes it through ChangeCustomer, which reports failure in msg.
 * OnCustomerChanging receives both customers and returns a bool, and OnCustomerChanged receives
 * the previous and current ones.
 */
namespace PeltaLin.Domain.Objects
{
    public interface ICustomerSelectorActionHander
    {   
        /// <summary>
        /// 获取当前关联的会员。可能为空，可能为匿名，不会是会员的堂会员。
        /// </summary>
        Customer Customer { get; }
         bool ChangeCustomer(Customer customer, out string msg);

        bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer);

        void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer);
    }
}
