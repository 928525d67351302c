/*
 * Counts a customer's privilege cards that are still usable, for display.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerPrivilegeCardSelectorViewModel : Bindable
    {
        private int _privilegeCardCount;
        internal void Init(List<CustomerPrivilegeCard> privilegeCards)
        {
            // A card counts if its status is 1, or its status is 5 and avaliableEndTime is not
            // earlier than now; a null list gives 0. Cards with status 1, status 5 ended earlier
            // and status 5 ending later give 2.
            PrivilegeCardCount = privilegeCards?.FindAll(o=>o.status == 1 || (o.status == 5 && o.avaliableEndTime >= DateTime.Now)).Count ?? 0;
        }

        public int PrivilegeCardCount
        {
            get => _privilegeCardCount;
            set => RaiseNotifyPropertyChanged(ref _privilegeCardCount, value, nameof(PrivilegeCardCount));
        }
    }
}
