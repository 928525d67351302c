/*
 * Wraps a customer pet as a selectable row for a ticket item reminder, copying its uid and name
 * and resolving a type name and age for display. Selection is exclusive: turning IsSelect on
 * clears every other row in the parent's CustomerPetItems, and SelectCommand toggles it.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Core;
using PosTouch.Views;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.TicketViewModels
{
    public class CustomerPetViewModel : BaseWinFormViewModel<CustomerPetViewModel>
    {
        private TicketItemReminderViewModel Parent;

        private bool isSelect;
        public CustomerPetViewModel(PeltaLin.Domain.Objects.CustomerPet customerPet, TicketItemReminderViewModel parent)
        {
            PetUid = customerPet.uid;
            PetName = customerPet.petName;
            List<PetType> allPetTypes = CustomerPetManager.GetAllPetTypes();

            // An unknown type id leaves PetTypeName null rather than failing.
            PetTypeName = allPetTypes.FirstOrDefault(T => T.id == customerPet.petType)?.typeName;
            // A missing birthday leaves Age null.
            Age = customerPet.petBirthDay?.TimeSpaceToAge();
            Parent = parent;
        }

        public long PetUid { get; set; }
        public string PetName { get; set; }
        public string Age { get; set; }
        public string PetTypeName { get; set; }

        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;

                if (isSelect)
                {
                    foreach (var item in Parent.CustomerPetItems)
                    {
                        // Rows are matched by PetUid, so a row sharing this uid stays selected;
                        // clearing others takes the false branch, so it does not recurse.
                        if (item.PetUid != PetUid)
                            item.IsSelect = false;
                    }
                }

                NotifyPropertyChanged(o => o.IsSelect);
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                // Each read builds a new command, and running it flips the current selection.
                return new ActionCommand<bool>(obj =>
                {
                    IsSelect = !IsSelect;
                }, true);
            }
        }
    }
}
