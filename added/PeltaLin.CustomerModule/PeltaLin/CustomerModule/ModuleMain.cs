using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.PluginManage;
using PosTouch;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// 【模块入口文件】 The customer module's entry (held in no part; written from the member requests the programs and
    /// the other modules raise): each request is answered with the module's screen for its job, in a window owned by
    /// the request (ModuleMain.Screens.cs), and the screen's result goes back on the members the raiser reads —
    /// the member selector (CustomerModuleEvent, RequestCustomerEvent), the member check (RequestCustomerEvent's
    /// verification modes), the recharge (RequestRechargeEvent), the member details (RequestCustomerDetailEvent),
    /// the add-member form (AddCustomerModuleEvent), the member history (CustomerHistoryModuleEvent) and the
    /// privilege cards (CustomerPrivilegeCardModuleEvent). A member asked for by number is looked up first as the
    /// selector's search does it; the selector opens only when the number names no member it would take at once.
    /// </summary>
    public partial class ModuleMain : IModule
    {
        public const string ModuleName = "PeltaLin.CustomerModule";

        private Action<PeltaLin.Domain.Events.CustomerModuleArgs> customerModuleHandler;
        private Action<RequestCustomerArgs> requestCustomerHandler;
        private Action<RequestRechargeArgs> requestRechargeHandler;
        private Action<RequestCustomerDetailArgs> requestCustomerDetailHandler;
        private Action<AddCustomerModuleArgs> addCustomerHandler;
        private Action<CustomerHistoryModuleArgs> customerHistoryHandler;
        private Action<CustomerPrivilegeCardModuleArgs> privilegeCardHandler;

        public bool Init()
        {
            customerModuleHandler = OnCustomerModule;
            requestCustomerHandler = OnRequestCustomer;
            requestRechargeHandler = OnRequestRecharge;
            requestCustomerDetailHandler = OnRequestCustomerDetail;
            addCustomerHandler = OnAddCustomer;
            customerHistoryHandler = OnCustomerHistory;
            privilegeCardHandler = OnCustomerPrivilegeCard;
            CustomerModuleEvent.Current.AddEventHandler(customerModuleHandler, ThreadOption.PublisherThread, true);
            new RequestCustomerEvent().AddEventHandler(requestCustomerHandler, ThreadOption.PublisherThread, true);
            new RequestRechargeEvent().AddEventHandler(requestRechargeHandler, ThreadOption.PublisherThread, true);
            new RequestCustomerDetailEvent().AddEventHandler(requestCustomerDetailHandler, ThreadOption.PublisherThread, true);
            AddCustomerModuleEvent.Current.AddEventHandler(addCustomerHandler, ThreadOption.PublisherThread, true);
            CustomerHistoryModuleEvent.Current.AddEventHandler(customerHistoryHandler, ThreadOption.PublisherThread, true);
            CustomerPrivilegeCardModuleEvent.Current.AddEventHandler(privilegeCardHandler, ThreadOption.PublisherThread, true);
            return true;
        }

        /// <summary>
        /// Stops answering the member requests.
        /// </summary>
        public bool Reset()
        {
            if (customerModuleHandler != null)
            {
                CustomerModuleEvent.Current.RemoveEventHandler(customerModuleHandler);
                new RequestCustomerEvent().RemoveEventHandler(requestCustomerHandler);
                new RequestRechargeEvent().RemoveEventHandler(requestRechargeHandler);
                new RequestCustomerDetailEvent().RemoveEventHandler(requestCustomerDetailHandler);
                AddCustomerModuleEvent.Current.RemoveEventHandler(addCustomerHandler);
                CustomerHistoryModuleEvent.Current.RemoveEventHandler(customerHistoryHandler);
                CustomerPrivilegeCardModuleEvent.Current.RemoveEventHandler(privilegeCardHandler);
                customerModuleHandler = null;
            }
            return true;
        }

        /// <summary>
        /// The member of the sale (the selling screens' member button, the member editor): the member selector with the
        /// current member shown; the member chosen there comes back. The verification code entrance checks the member
        /// by the code sent to its phone.
        /// </summary>
        private void OnCustomerModule(PeltaLin.Domain.Events.CustomerModuleArgs args)
        {
            if (args == null)
            {
                return;
            }
            if (args.Entrance == CustomerEntrance.InputVerificationCode)
            {
                args.IsSuccess = args.CurrentCustomer != null && ShowValidatePage(args.CurrentCustomer, 1, args);
                return;
            }
            var answer = new CustomerSelectorAnswer(args.CurrentCustomer, null);
            ShowSelector(answer, null, null, true, args, args.WindowSize, args.WindowState);
            args.IsSuccess = answer.IsChanged;
            if (answer.IsChanged)
            {
                args.CurrentCustomer = answer.Chosen;
            }
        }

        /// <summary>
        /// A member asked for by another screen, by the mode it asks in: checked (password, SMS code or member code),
        /// its card-to-card transfer, its prepaid card, its balance details, its pass product history or its details;
        /// otherwise chosen in the member selector (the requester's handler gets the member as the selector confirms
        /// it), where a number given is searched first.
        /// </summary>
        private void OnRequestCustomer(RequestCustomerArgs args)
        {
            if (args == null)
            {
                return;
            }
            switch (args.SelectorStyle)
            {
                case CustomerOperationType.Validate:
                case CustomerOperationType.Verify:
                case CustomerOperationType.SMSVerification:
                case CustomerOperationType.PasswordVerification:
                    args.IsSuccess = args.Customer != null && ShowValidatePage(args.Customer, ValidateTypeOf(args), args);
                    return;
                case CustomerOperationType.CardToCard:
                    if (args.CustomerSelectorActionHander == null)
                    {
                        args.IsSuccess = args.Customer != null && ShowCardToCard(args.Customer, args);
                        return;
                    }
                    break;
                case CustomerOperationType.PrepaidCard:
                    args.IsSuccess = args.Customer != null && ShowPrepaidCardBind(args.Customer, args);
                    return;
                case CustomerOperationType.PrepaidCardRecharge:
                    args.IsSuccess = ShowPrepaidCardRecharge(args);
                    return;
                case CustomerOperationType.CustomerBalanceDetails:
                    args.IsSuccess = args.Customer != null && ShowBalanceDetails(args.Customer, args);
                    return;
                case CustomerOperationType.PassProductHistory:
                    args.IsSuccess = args.Customer != null && ShowHistory(args.Customer, false, args, args.OpenWindowSize, args.OpenWindowState);
                    return;
                case CustomerOperationType.CustomerDetails:
                    args.IsSuccess = args.Customer != null && ShowDetail(args.Customer, args);
                    return;
                case CustomerOperationType.TakeDeposit:
                    // the pick-up of a member's stored goods: no part holds its screen
                    return;
                case CustomerOperationType.Lose:
                    args.IsSuccess = ShowLoseSelector(args);
                    return;
            }
            var answer = new CustomerSelectorAnswer(args.Customer, args.CustomerSelectorActionHander);
            if (string.IsNullOrWhiteSpace(args.CustomerNumber) || AnswerCustomerByNumber(args.CustomerNumber, answer) == null)
            {
                ShowSelector(answer, args.CustomerNumber, args.GotoAddCustomer, false, args, args.OpenWindowSize, args.OpenWindowState);
            }
            args.IsSuccess = answer.IsChanged && answer.Chosen != null;
            args.IsSelectedCustomer = args.IsSuccess;
            if (answer.IsChanged)
            {
                args.Customer = answer.Chosen;
            }
        }

        /// <summary>
        /// The checks the verification page offers (CustomerValidateViewModel's type): 0 all the member has, 1 the SMS
        /// code, 2 the member code, 3 the SMS code and the member code. A take-out check asks for those its setting names.
        /// </summary>
        private static int ValidateTypeOf(RequestCustomerArgs args)
        {
            if (args.SelectorStyle == CustomerOperationType.SMSVerification)
            {
                return 1;
            }
            var validate = args.CustomerValidateType;
            if (args.SelectorStyle != CustomerOperationType.Verify || validate == null)
            {
                return 0;
            }
            bool sms = validate.verifyPhoneCode == 1, code = validate.verifyCustomerCode == 1;
            return sms && code ? 3 : sms ? 1 : code ? 2 : 0;
        }

        /// <summary>
        /// A member's recharge (balance, pass product, gift package, privilege card upgrade): the recharge screen for
        /// the member, with the amount of the order the recharge is to cover; whether a recharge went through, and the
        /// member as it left the screen, come back.
        /// </summary>
        private void OnRequestRecharge(RequestRechargeArgs args)
        {
            if (args == null)
            {
                return;
            }
            var controller = CustomerRecharge.RechargeViewController.Current;
            controller.OrderAmount = args.OrderAmount ?? 0m;
            args.IsRechargeSuccessful = ShowRecharge(args.Customer, args);
            if (controller.Customer != null)
            {
                args.Customer = controller.Customer;
            }
        }

        /// <summary>
        /// A member's details (coupons, points, pass products, shopping cards ...): the member's detail panel.
        /// </summary>
        private void OnRequestCustomerDetail(RequestCustomerDetailArgs args)
        {
            if (args == null || args.Customer == null)
            {
                return;
            }
            args.IsSuccess = ShowDetail(args.Customer, args);
        }

        /// <summary>
        /// A new member (the number or text searched fills the form): the member the store added comes back.
        /// </summary>
        private void OnAddCustomer(AddCustomerModuleArgs args)
        {
            if (args == null)
            {
                return;
            }
            var added = ShowAddCustomer(args.CustomerNumber, args);
            if (added != null)
            {
                args.CurrentCustomer = added;
            }
        }

        /// <summary>
        /// A member's history: its sales, or its recharges when asked for.
        /// </summary>
        private void OnCustomerHistory(CustomerHistoryModuleArgs args)
        {
            if (args == null || args.CurrentCustomer == null)
            {
                return;
            }
            ShowHistory(args.CurrentCustomer, args.IsRecharge, args, args.WindowSize, args.WindowState);
        }

        /// <summary>
        /// A member's privilege cards: whether one was used on the sale comes back.
        /// </summary>
        private void OnCustomerPrivilegeCard(CustomerPrivilegeCardModuleArgs args)
        {
            if (args == null || args.CurrentCustomer == null)
            {
                return;
            }
            args.IsUsedPrivilegeCard = ShowPrivilegeCards(args.CurrentCustomer, args, args.WindowSize, args.WindowState);
        }

        /// <summary>
        /// A member asked for by number (a booking's phone typed): the members are found as the selector's text search
        /// finds them (TextSearchCustomerInput: the store's member query, or the member code when the selector searches
        /// by dynamic code). One member the selector would take at once — a lost card only when lost cards are shown,
        /// and with the exact-match setting only one whose number, phone or name is the text — is handed to the
        /// handler as the selector confirms it, and returned. Null when the number names no such member (none,
        /// several, or the handler refuses it): the selector then opens with the number searched.
        /// </summary>
        internal Customer AnswerCustomerByNumber(string number, ICustomerSelectorActionHander handler)
        {
            string keyword = (number ?? string.Empty).Trim().ToDBC();
            if (string.IsNullOrEmpty(keyword))
            {
                return null;
            }
            var userConfig = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            var found = new List<Customer>();
            string msg;
            try
            {
                if (userConfig != null && userConfig.EqualsValue(UserConfigKeys.SELECTOR_CUSTOMER_IN_CUSTOMERPAGE_BY_DYNAMIC_CODE, "1", false))
                {
                    if (CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, keyword, out Customer customer, out msg) && customer != null)
                    {
                        found.Add(customer);
                    }
                }
                else
                {
                    var page = CustomerManagerEx.QueryCustomer(SecurityContext.Account, keyword, out msg, false);
                    if (page?.result != null)
                    {
                        found.AddRange(page.result);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().DebugAsync("查询会员报错：".Localize() + ex);
                return null;
            }
            bool showLost = userConfig != null && userConfig.EqualsValue(UserConfigKeys.CustomerLose, "1", false);
            var members = found.Where(c => c != null && (c.isLoss != 1 || showLost)).ToList();
            if (members.Count != 1)
            {
                return null;
            }
            var member = members[0];
            if (userConfig != null && userConfig.EqualsValue(UserConfigKeys.CustomerPreciseQuery, "1", false)
                && !(string.Equals(member.Number, keyword) || string.Equals(member.Tel, keyword) || string.Equals(member.Name, keyword)))
            {
                return null;
            }
            var previous = handler?.Customer;
            if (handler != null && previous?.UId != member.UId)
            {
                if (!handler.OnCustomerChanging(previous, member) || !handler.ChangeCustomer(member, out msg))
                {
                    return null;
                }
                handler.OnCustomerChanged(previous, member);
            }
            return member;
        }
    }
}
