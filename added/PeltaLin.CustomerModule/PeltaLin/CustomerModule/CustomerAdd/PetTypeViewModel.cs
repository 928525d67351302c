using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// One pet type in the type picker of AddCustomerPetViewModel (written from its callers): the type's
    /// id, parent group and name, and whether it is the chosen one. Choosing a type clears the choice in
    /// every group first (RefreshAction), so one type stays chosen.
    /// </summary>
    public class PetTypeViewModel : Bindable
    {
        private bool isSelect;

        public PetTypeViewModel(PetType petType)
        {
            Id = petType.id;
            ParentId = petType.parentId;
            TypeName = petType.typeName;
            SelectCommand = new ActionCommand(Select);
        }

        public int Id { get; private set; }

        public int ParentId { get; private set; }

        public string TypeName { get; private set; }

        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }

        /// <summary>Clears the choice of every type (set by the pet view model).</summary>
        public Action RefreshAction { get; set; }

        public IViewCommand SelectCommand { get; private set; }

        private void Select()
        {
            RefreshAction?.Invoke();
            IsSelect = true;
        }
    }
}
