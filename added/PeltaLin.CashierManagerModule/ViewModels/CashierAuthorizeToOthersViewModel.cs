/*
 * Checks the password typed for the cashier given to the constructor and alerts the user on any
 * failure. AuthorizeCommand passes its parameter to Authorize, which sets IsSuccessed true only
 * when the password equals that cashier's stored Password.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CashierManagerModule.ViewModels
{
    /// <summary>
    /// The dialog that confirms a hand-over of rights to another cashier (RequestCashierAuthorizeEvent):
    /// the authorized cashier enters his password; IsSuccessed tells ModuleMain whether it matched.
    /// </summary>
    public class CashierAuthorizeToOthersViewModel : Bindable
    {
        private const string Category = "PeltaLin.CashierManagerModule";

        private readonly IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        private readonly Cashier authorizedCashier;

        public CashierAuthorizeToOthersViewModel(Cashier authorizedCashier)
        {
            this.authorizedCashier = authorizedCashier;
            // A parameter that is not a string becomes null through the as cast and is then
            // handled as an empty password.
            AuthorizeCommand = new ActionCommand(password => Authorize(password as string));
        }

        /// <summary>
        /// Executed with the entered password as its parameter.
        /// </summary>
        public IViewCommand AuthorizeCommand { get; private set; }

        public bool IsSuccessed { get; private set; }

        private void Authorize(string password)
        {
            // Reset first so a success from an earlier try does not outlive a later failed one.
            IsSuccessed = false;
            string msg = null;
            if (authorizedCashier == null)
            {
                msg = "Key_Cashier_Not_Found".Localize(Category, "抱歉，您输入的工号{0}不存在！");
                // With no cashier there is no job number, so the placeholder is filled with an
                // empty string.
                msg = string.Format(msg, string.Empty);
            }
            else if (string.IsNullOrEmpty(password))
            {
                msg = "Key_请输入工号密码".Localize(Category, "请输入工号密码!");
            }
            else if (authorizedCashier.Password != password)
            {
                msg = string.Format("Key_Cashier_Password_Error".Localize(Category, "您输入的收银员{0}，密码错误！"), authorizedCashier.JobNumber);
            }
            else
            {
                IsSuccessed = true;
                return;
            }
            // Reached only on failure; one alert shows the message of the first check that failed.
            messageController.Alert(msg, "Key_提示".Localize(Category, "提示"));
        }
    }
}
