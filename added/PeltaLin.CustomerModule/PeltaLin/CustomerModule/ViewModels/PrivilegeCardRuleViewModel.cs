/*
 * Shows one privilege card rule and sells it to a member. The constructor wraps the guiders for
 * selection and builds a RechargeOrder priced at the rule's sell price. On its first read,
 * PaymentModuleProxy creates the RechargePayment over that order and the payment panel. Buy checks
 * the member, lets the payment confirm the order, asks the store to validate the purchase, then
 * sends it with the selected guiders and the order's payments. It closes both windows on success.
 * The detail and pay windows each set their own navigation service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerRecharge;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.ViewModels
{
    /// <summary>
    /// A privilege card rule shown to a member and bought (held in no part; written from its callers: the card row opens
    /// it in PrivilegeCardDetailWindow, PrivilegeCardPayWindow puts its PaymentModuleProxy's payment panel on the page and
    /// marks the guiders chosen): the purchase is validated by the store before it is sent with the payments taken.
    /// </summary>
    public class PrivilegeCardRuleViewModel : Bindable
    {
        private readonly PrivilegeCardRule _rule;
        private readonly Customer _customer;
        /// <summary>
        /// One order per view model: its uid becomes the bought card's uid, and the payments taken
        /// against it are read back into the purchase.
        /// </summary>
        private readonly RechargeOrder _order;
        private RechargePayment _payment;
        private PaymentModuleProxy _paymentModuleProxy;
        private bool _isBuy = true;

        public PrivilegeCardRuleViewModel(PrivilegeCardRule rule, Customer customer, IEnumerable<Guider> guiders)
        {
            _rule = rule;
            _customer = customer;
            // A null guider list gives an empty selection list.
            Guiders = new ObservableCollection<GuiderItem>((guiders ?? Enumerable.Empty<Guider>()).Select(g => new GuiderItem(g)));
            // A null rule prices the order at 0.
            _order = new RechargeOrder
            {
                OrderUid = UIdGenerator.CreateNew(),
                OrderAmount = rule?.sellPrice ?? 0m,
                CreateTime = DateTime.Now,
            };
            BuyCommand = new ActionCommand(() => Buy());
            CloseCommand = new ActionCommand(() => navigationDetailService?.CloseWindow());
        }

        public INavigationWindowService navigationDetailService { get; set; }

        public INavigationWindowService navigationPayService { get; set; }

        public PrivilegeCardRule Rule => _rule;

        public string Name => _rule?.name;

        public decimal SellPrice => _rule?.sellPrice ?? 0m;

        public string Description => _rule?.description;

        /// <summary>
        /// The detail page offers the purchase (false when the card is only shown).
        /// </summary>
        public bool IsBuy
        {
            get { return _isBuy; }
            set { RaiseNotifyPropertyChanged(ref _isBuy, value, "IsBuy"); }
        }

        public ObservableCollection<GuiderItem> Guiders { get; private set; }

        public IViewCommand BuyCommand { get; private set; }

        public IViewCommand CloseCommand { get; private set; }

        /// <summary>
        /// The payment panel of the purchase (the payment module answers the request for it).
        /// </summary>
        public PaymentModuleProxy PaymentModuleProxy
        {
            get
            {
                // Built once, so later reads return the same proxy and every payment lands on the
                // one order. navigationPayService must be set before the first read, because its
                // CurrentWindow is captured here.
                if (_paymentModuleProxy == null)
                {
                    _payment = new RechargePayment(_order, PaymentEntrance.Recharge) { Customer = _customer };
                    _paymentModuleProxy = PaymentModuleProxy.CreateInstance(_payment, PaymentEntrance.Recharge, navigationPayService?.CurrentWindow);
                }
                return _paymentModuleProxy;
            }
        }

        /// <summary>
        /// Buys the card for the member with the payments taken; a refusal is shown to the cashier.
        /// </summary>
        public bool Buy()
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            // A missing rule, or a member without a positive uid, stops the purchase before any
            // payment check or store call.
            if (_rule == null || _customer == null || _customer.UId <= 0)
            {
                messageController?.Alert("请先选择会员".Localize());
                return false;
            }
            // Skipped when the payment panel was never read, since _payment is then null;
            // otherwise the payment's own confirmation can stop the purchase with its message.
            if (_payment != null && !_payment.OrderConfirmation(out string confirmMsg))
            {
                messageController?.Alert(confirmMsg);
                return false;
            }
            var services = ObjectsContainer.GetObject<ICustomerServices>();
            // Validation goes first with the same rule, user id, member and validity window that
            // the purchase below sends.
            var validate = new BuyPrivilegeCardValidateRequestModel
            {
                buyCardDto = new BuyPrivilegeCardValidateDto
                {
                    cardRuleUid = _rule.uid,
                    cardRuleUserId = (int)_rule.userId,
                    customerUid = _customer.UId,
                    avaliableStartTime = _rule.avaliableBeginTime,
                    avaliableEndTime = _rule.avaliableEndTime,
                }
            };
            if (!services.BuyPrivilegeCardValidate(validate, out string msg))
            {
                messageController?.Alert(msg);
                return false;
            }
            // alreadyValidateBeforePay is set to 1 after the validation step above. Only guiders
            // marked IsSelected are sent. A null payment list on the order yields an empty
            // payments list, and each payment keeps its method code, amount and order numbers.
            var request = new BuyPrivilegeCardRequestModel
            {
                alreadyValidateBeforePay = 1,
                buyCardDto = new BuyPrivilegeCardDto
                {
                    uid = _order.OrderUid,
                    cardRuleUid = _rule.uid,
                    cardRuleUserId = (int)_rule.userId,
                    customerUid = _customer.UId,
                    buyPrice = _rule.sellPrice,
                    cashierUid = SecurityContext.Cashier?.UId ?? 0,
                    activateCard = 1,
                    avaliableStartTime = _rule.avaliableBeginTime,
                    avaliableEndTime = _rule.avaliableEndTime,
                    guiders = Guiders.Where(g => g.IsSelected).Select(g => new SaleGuider { GuiderUid = g.Guider.UId, GuiderName = g.Guider.Name, GuiderJobNumber = g.Guider.JobNumber }).ToList(),
                    payments = (_order.Paymemts ?? Enumerable.Empty<TicketPayment>()).Select(p => new CustomerPrivilegeCardPayment { payMethodCode = p.PayMethodCode, amount = p.Amount, externalOrderNo = p.externalOrderNo, localOrderNo = p.localOrderNo }).ToList(),
                }
            };
            // msg, first filled by the validation call, is overwritten by this call's answer.
            if (!services.BuyPrivilegeCard(request, out msg))
            {
                messageController?.Alert(msg);
                return false;
            }
            // Success closes the pay window and then the detail window; a failure at any step
            // leaves both open and returns false, so Buy can be run again on the same order.
            navigationPayService?.CloseWindow();
            navigationDetailService?.CloseWindow();
            return true;
        }
    }

    /// <summary>
    /// A guider to credit with the card sale (chosen in PrivilegeCardPayWindow's list).
    /// </summary>
    public class GuiderItem : Bindable
    {
        private bool _isSelected;

        /// <summary>
        /// Selection starts false; Buy sends only the items the pay window marked.
        /// </summary>
        public GuiderItem(Guider guider)
        {
            Guider = guider;
        }

        public Guider Guider { get; private set; }

        public string Name => Guider?.Name;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { RaiseNotifyPropertyChanged(ref _isSelected, value, "IsSelected"); }
        }
    }
}
