/*
 * Moves a privilege card's end date to a later day. The view model starts from the card's current
 * end date. SelectDay opens a day picker seeded with that date and keeps the chosen day only if
 * the picker was confirmed. Confirm checks that the day is later than the card's end before
 * sending one ExtendTimeDto through ICustomerServices.ExtendPrivilegeCard. The hosting window must
 * set navigationWindowService first: with it null, no picker opens and no window closes.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.ViewModels
{
    /// <summary>
    /// Extends a member's privilege card to a new end date (held in no part; written from the card row, which opens it with
    /// the card and its name, and PrivilegeCardExtendWindow): the day is chosen on SelectDayWindow and sent with
    /// ICustomerServices.ExtendPrivilegeCard.
    /// </summary>
    public class PrivilegeCardExtendViewModel : Bindable
    {
        private readonly CustomerPrivilegeCard _card;
        private string _name;
        private DateTime? _expireDate;

        public PrivilegeCardExtendViewModel(CustomerPrivilegeCard card)
        {
            _card = card;
            // Seeded with the card's current end so the picker opens on it; a null card leaves it
            // null, which Confirm refuses.
            _expireDate = card?.avaliableEndTime;
            SelectDayCommand = new ActionCommand(() => SelectDay());
            ConfirmCommand = new ActionCommand(() => Confirm());
            CloseCommand = new ActionCommand(() => navigationWindowService?.CloseWindow());
        }

        public INavigationWindowService navigationWindowService { get; set; }

        public string Name
        {
            get { return _name; }
            set { RaiseNotifyPropertyChanged(ref _name, value, "Name"); }
        }

        public DateTime? AvaliableEndTime => _card?.avaliableEndTime;

        public DateTime? ExpireDate
        {
            get { return _expireDate; }
            set { RaiseNotifyPropertyChanged(ref _expireDate, value, "ExpireDate"); }
        }

        public IViewCommand SelectDayCommand { get; private set; }

        public IViewCommand ConfirmCommand { get; private set; }

        public IViewCommand CloseCommand { get; private set; }

        private void SelectDay()
        {
            // With no date yet the picker starts at today's midnight.
            var day = new SelectDayViewModel(ExpireDate ?? DateTime.Now.Date);
            navigationWindowService?.ShowChildWindow(new Views.SelectDayWindow(day), true);
            // The picker's day is taken only if its ConfirmCommand set IsConfirmed by the time
            // ShowChildWindow returns; closing the picker keeps ExpireDate as it was.
            if (day.IsConfirmed)
            {
                ExpireDate = day.SelectedDate;
            }
        }

        /// <summary>
        /// Sends the new end date (later than the card's end); a refusal is shown to the cashier.
        /// </summary>
        public bool Confirm()
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            // A null card, no day, or a day not after the current end is refused before any
            // request is built; for example, an end of 30 June with 30 June chosen fails, and 1
            // July passes.
            if (_card == null || ExpireDate == null || ExpireDate <= _card.avaliableEndTime)
            {
                messageController?.Alert("请选择晚于当前到期时间的日期".Localize());
                return false;
            }
            // Each call makes a fresh uid; cashierUid falls back to 0 when no cashier is signed
            // in.
            var request = new ExtendPrivilegeCardRequestModel
            {
                extendTimeDto = new ExtendTimeDto
                {
                    uid = UIdGenerator.CreateNew(),
                    cashierUid = SecurityContext.Cashier?.UId ?? 0,
                    customerUid = _card.customerUid,
                    privilegeCardUid = _card.uid,
                    expireDate = ExpireDate,
                }
            };
            // On refusal the service's msg is alerted and the window stays open so another day can
            // be tried; only success closes it.
            if (!ObjectsContainer.GetObject<ICustomerServices>().ExtendPrivilegeCard(request, out string msg))
            {
                messageController?.Alert(msg);
                return false;
            }
            navigationWindowService?.CloseWindow();
            return true;
        }
    }
}
