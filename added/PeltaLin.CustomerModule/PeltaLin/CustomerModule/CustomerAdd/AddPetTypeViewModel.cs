using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// Adding a pet type from the pet type picker (PetTypeWindow's add button, AddPetTypeWindow): the name
    /// and the group (dogs 3, cats 2, others 1, the parent ids the picker groups by) are sent to the
    /// server through IPetFosterageService.AddPetType.
    /// </summary>
    public class AddPetTypeViewModel : Bindable
    {
        private string petTypeName;
        private int petParentId = 3;

        public string PetTypeName
        {
            get { return petTypeName; }
            set
            {
                petTypeName = value;
                RaiseNotifyPropertyChanged("PetTypeName");
            }
        }

        /// <summary>The group of the new type: 3 dogs, 2 cats, 1 others.</summary>
        public int PetParentId
        {
            get { return petParentId; }
            set
            {
                petParentId = value;
                RaiseNotifyPropertyChanged("PetParentId");
                RaiseNotifyPropertyChanged("IsDog");
                RaiseNotifyPropertyChanged("IsCat");
                RaiseNotifyPropertyChanged("IsOther");
            }
        }

        public bool IsDog
        {
            get { return petParentId == 3; }
            set { if (value) PetParentId = 3; }
        }

        public bool IsCat
        {
            get { return petParentId == 2; }
            set { if (value) PetParentId = 2; }
        }

        public bool IsOther
        {
            get { return petParentId == 1; }
            set { if (value) PetParentId = 1; }
        }

        /// <summary>
        /// Sends the new type; false with a message when the name is empty or the server refuses.
        /// </summary>
        public bool AddPetType(out string msg)
        {
            if (string.IsNullOrWhiteSpace(PetTypeName))
            {
                msg = LocalizeExtensions.Localize("请输入名称！", "PeltaLin.CustomerModule");
                return false;
            }
            var model = new AddPetTypeModel { petParentId = PetParentId, petTypeName = PetTypeName.Trim() };
            IPetFosterageService service = InstanceFactory.Current.GetInstance<IPetFosterageService>();
            return service.AddPetType(model, out msg);
        }
    }
}
