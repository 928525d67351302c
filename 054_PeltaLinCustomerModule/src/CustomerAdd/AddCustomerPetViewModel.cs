/*
 * Backs the form for adding a pet to a customer, together with the pet-type chooser it opens. At
 * construction, every pet type from IPetRepository is wrapped in a PetTypeViewModel and kept in
 * allPetTypes. GetPetType splits that list by ParentId into the dog, cat and other collections the
 * chooser uses, and typing in SearchKey rebuilds those collections from allPetTypes. SelectPetType
 * opens PetTypeWindow on this same instance and copies the chosen type into PetTypeName and
 * PetTypeId. AddPet validates the fields with isValidate, converts them to a CustomerPet and hands
 * it to IPetFosterageService.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;

namespace PeltaLin.CustomerModule.CustomerAdd
{
   public class AddCustomerPetViewModel : Bindable
    {
        private ObservableCollection<PetTypeViewModel> dogTypes;
        private ObservableCollection<PetTypeViewModel> catTypes;
        private ObservableCollection<PetTypeViewModel> otherTypes;

        public INavigationWindowService navigationWindowService
        {
            get; set;
        }
        /// <summary>
        /// Master list of pet types. The three grouped collections are always rebuilt from it, so
        /// clearing a search filter only needs another pass over this list.
        /// </summary>
        public List<PetTypeViewModel> allPetTypes = new List<PetTypeViewModel>();

        public AddCustomerPetViewModel()
        {
            InitPetTypeData();
            SelectDateCommand = new ActionCommand(SelectDate);
            SelectPetTypeCommand = new ActionCommand(SelectPetType);
        }

        public ObservableCollection<PetTypeViewModel> DogTypes
        {
            get { return dogTypes; }
            set
            {
                dogTypes = value;
                base.RaiseNotifyPropertyChanged("DogTypes");
            }
        }

        public ObservableCollection<PetTypeViewModel> CatTypes
        {
            get { return catTypes; }
            set
            {
                catTypes = value;
                base.RaiseNotifyPropertyChanged("CatTypes");
            }
        }

        public ObservableCollection<PetTypeViewModel> OtherTypes
        {
            get { return otherTypes; }
            set
            {
                otherTypes = value;
                base.RaiseNotifyPropertyChanged("OtherTypes");
            }
        }

        private string petName;
        public string PetName
        {
            get { return petName; }
            set
            {
                petName = value;
                base.RaiseNotifyPropertyChanged("PetName");
            }
        }

        private bool? isPetSex;
        public bool? IsPetSex
        {
            get { return isPetSex; }
            set
            {
                isPetSex = value;
                base.RaiseNotifyPropertyChanged("IsPetSex");
            }
        }

        private DateTime? petBirthday;
        public DateTime? PetBirthday
        {
            get { return petBirthday; }
            set
            {
                petBirthday = value;
                base.RaiseNotifyPropertyChanged("PetBirthday");
            }
        }

        private string remark;
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                base.RaiseNotifyPropertyChanged("Remark");
            }
        }

        private bool? isBeSterilized;
        public bool? IsBeSterilized
        {
            get { return isBeSterilized; }
            set
            {
                isBeSterilized = value;
                base.RaiseNotifyPropertyChanged("IsBeSterilized");
            }
        }

        private decimal petWeight;
        public decimal PetWeight
        {
            get { return petWeight; }
            set
            {
                petWeight = value;
                base.RaiseNotifyPropertyChanged("PetWeight");
            }
        }

        private string petTypeName;
        public string PetTypeName
        {
            get { return petTypeName; }
            set
            {
                petTypeName = value;
                base.RaiseNotifyPropertyChanged("PetTypeName");
            }
        }

        private int petTypeId;
        public int PetTypeId
        {
            get { return petTypeId; }
            set
            {
                petTypeId = value;
                base.RaiseNotifyPropertyChanged("PetTypeId");
            }
        }

        private string searchKey;
        public string SearchKey
        {
            get { return searchKey; }
            set
            {
                searchKey = value;
                // Filtering runs before the change notification, so the grouped collections
                // already hold the filtered types when SearchKey listeners are notified.
                Search(searchKey);
                base.RaiseNotifyPropertyChanged("SearchKey");
            }
        }

        /// <summary>
        /// 获取宠物类型
        /// </summary>
        public void InitPetTypeData()
        {
            // Reloads from the repository each time it is called, which discards existing wrappers
            // and their selection state. Refresh, handed to every wrapper, clears IsSelect in
            // allPetTypes and all three groups.
            IPetRepository petRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<IPetRepository>();
            List<PetType> petTypes = petRepository.GetAllPetTypes();
            allPetTypes = new List<PetTypeViewModel>();
            foreach (var item in petTypes)
            {
                PetTypeViewModel ptVM = new PetTypeViewModel(item);
                ptVM.RefreshAction = Refresh;
                allPetTypes.Add(ptVM);
            }
            GetPetType(allPetTypes);
        }

        /// <summary>
        /// Only ParentId 3, 2 and 1 are used, for DogTypes, CatTypes and OtherTypes respectively; a
        /// type with any other ParentId appears in none. Each call replaces all three collections
        /// and raises their change notifications.
        /// </summary>
        private void GetPetType(IEnumerable<PetTypeViewModel> types)
        {
            DogTypes = new ObservableCollection<PetTypeViewModel>(types.Where(o => o.ParentId == 3));
            CatTypes = new ObservableCollection<PetTypeViewModel>(types.Where(o => o.ParentId == 2));
            OtherTypes = new ObservableCollection<PetTypeViewModel>(types.Where(o => o.ParentId == 1));
        }

        /// <summary>
        /// Matching uses String.Contains on TypeName, which is case-sensitive ordinal: the key
        /// "err" matches "Terrier", but "ter" does not. A null or empty key restores all types.
        /// </summary>
        private void Search(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                GetPetType(allPetTypes);
                return;
            }
            GetPetType(allPetTypes.Where(o => o.TypeName.Contains(key)));
        }

        /// <summary>
        /// Clears IsSelect in the master list and in every group, leaving no type marked.
        /// </summary>
        private void Refresh()
        {
            allPetTypes?.ForEach(o => o.IsSelect = false);
            DogTypes?.ForEach(o => o.IsSelect = false);
            CatTypes?.ForEach(o => o.IsSelect = false);
            OtherTypes?.ForEach(o => o.IsSelect = false);
        }

        /// <summary>
        /// 切换类型
        /// </summary>
        public void SelectPetType()
        {
            // Marks only the type whose Id equals the current PetTypeId, so the previous choice
            // shows as selected. Rebuilding from allPetTypes also drops any search filter,
            // although SearchKey keeps its text.
            allPetTypes.ForEach(o => o.IsSelect = (o.Id == petTypeId));
            GetPetType(allPetTypes);
            // The window gets this instance as its DataContext, so it works on the same DogTypes,
            // CatTypes and OtherTypes that are read after it closes.
            PetTypeWindow petTypeWindow = new PetTypeWindow() { DataContext = this };
            petTypeWindow.SetOwner(navigationWindowService?.CurrentWindow);
            // Only a true dialog result applies a choice. The groups are searched dog, cat, then
            // other, and the first selected item wins; if none is selected, the previous name and
            // id stay.
            if (petTypeWindow.ShowDialog() == true)
            {
                PetTypeViewModel ptVM = null;
                ptVM = DogTypes.FirstOrDefault(o => o.IsSelect == true);
                if (ptVM == null) ptVM = CatTypes.FirstOrDefault(o => o.IsSelect == true);
                if (ptVM == null) ptVM = OtherTypes.FirstOrDefault(o => o.IsSelect == true);
                if (ptVM != null)
                {
                    PetTypeName = ptVM.TypeName;
                    PetTypeId = ptVM.Id;
                }
            }
        }

        /// <summary>
        /// 选择日期
        /// </summary>
        public void SelectDate()
        {
            // The current PetBirthday is the picker's starting value, and a null result leaves it
            // unchanged.
            var result = SelectDateTimeService.SelectDay(this.petBirthday, DateTimeRange.Year.BirthDay_PageSize16, DateTimeRange.Month.All, null, navigationWindowService?.CurrentWindow, "Theme.DateTimePickerWindow.SelectDayStyle2", LocalizeExtensions.Localize("会员生日", "PeltaLin.CustomerModule"));
            if (result != null)
            {
                PetBirthday = result;
            }
        }

        /// <summary>
        /// 判断宠物信息输入有效性
        /// </summary>
        internal bool isValidate(out string msg)
        {
            msg = "";
            // Returns at the first failure with its message in msg, checking name, chosen type,
            // weight from 0 to 10000 inclusive, then a birthday date not after today. A null
            // PetBirthday passes because the lifted comparison with null is false.
            if (string.IsNullOrEmpty(PetName))
            {
                msg = LocalizeExtensions.Localize("请输入名称！", "PeltaLin.CustomerModule");
                return false;
            }
            if (string.IsNullOrEmpty(PetTypeName))
            {
                msg = LocalizeExtensions.Localize("请选择类型！", "PeltaLin.CustomerModule");
                return false;
            }
            if (PetWeight < 0 || PetWeight > 10000)
            {
                msg = LocalizeExtensions.Localize("体重数值超出限定范围，请确认！", "PeltaLin.CustomerModule");
                return false;
            }
            if (PetBirthday?.Date > DateTime.Today)
            {
                msg = LocalizeExtensions.Localize("生日不能大于今天！", "PeltaLin.CustomerModule");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 新增宠物
        /// </summary>
        internal bool AddPet(Customer customer, out string msg)
        {
            msg = "";
            // A null customer or one with UId 0 returns false with msg still empty, so the caller
            // gets no text to show.
            if (customer == null || customer.UId == 0)
                return false;
            if (!isValidate(out msg))
            {
                return false;
            }
            CustomerPet pet = new CustomerPet(true);
            pet.petName = PetName;
            pet.petType = PetTypeId;
            // petSex is set only when a sex was picked: true gives 1 and false gives 2; null
            // leaves CustomerPet's own value.
            if (isPetSex != null)
                pet.petSex = isPetSex == true ? 1 : 2;
            pet.petBirthDay = PetBirthday;
            // Unlike sex, an unset sterilized choice is stored as 2, the same as false.
            pet.beSterilized = isBeSterilized == true ? 1 : 2;
            // Math.Round on a decimal uses banker's rounding by default, so 3.125 becomes 3.12 and
            // 3.135 becomes 3.14.
            pet.weight = Math.Round(PetWeight, 2);
            pet.remark = this.Remark;
            pet.customerUid = customer.UId;
            pet.cashierUid = Cashier.Current.UId;
            // Every pet is stored with this fixed localized unit label, since this class has no
            // property for choosing a unit.
            pet.weightUnit =LocalizeExtensions.Localize("斤", "PeltaLin.CustomerModule");
            IPetFosterageService service = PeltaLin.Core.InstanceFactory.Current.GetInstance<IPetFosterageService>();
            // From here on, msg holds whatever the service reports.
            return service.AddPet(pet, out msg);
        }

        public IViewCommand SelectDateCommand { get; }

        public IViewCommand SelectPetTypeCommand { get; }
    }

}
