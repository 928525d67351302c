/*
 * Builds the log text for selecting or cancelling a member. It fills the member's name, card
 * number and phone into a fixed template. A null customer, or any null field, becomes an empty
 * string, so the text always has all four parts.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static class ChineseFoodCustomerOperationDescriptionBuilder
    {
        public static string BuildSelected(Customer customer)
        {
            return Build("选中会员", customer);
        }

        public static string BuildCancelled(Customer customer)
        {
            return Build("取消会员", customer);
        }

        private static string Build(string operateName, Customer customer)
        {
            string name = customer?.Name ?? string.Empty;
            string number = customer?.Number ?? string.Empty;
            string tel = customer?.Tel ?? string.Empty;
            return string.Format("{0}，会员姓名：{1}，会员卡号：{2}，会员手机号：{3}", operateName, name, number, tel);
        }
    }
}
