/*
 * Backs the form for adding, viewing, editing and deleting one relative record of a customer.
 * Passing an existing CustomerKinShip to the constructor fills the fields from it and opens the
 * form in view mode (IsSearch true). With no record, the form opens blank for a new entry.
 * Relative type and sex are edited as localized strings picked from DicRelativeTypes and DicSexs.
 * Add turns them back into the numeric codes that InitData reads, so both methods depend on the
 * list order staying the same. Add and Delete call ICustomerServices, report the outcome through
 * navigationWindowService and close the window on success; the caller must assign
 * navigationWindowService and Customer before those commands run.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    public class AddCustomerKinshipViewModel : Bindable
    {
        /// <summary>
        /// Starts as the new-record caption; InitData and Change replace it when a record is being
        /// viewed or edited.
        /// </summary>
        private string title = LocalizeExtensions.Localize("新增亲属档案", "PeltaLin.CustomerModule");

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaiseNotifyPropertyChanged("Title");
            }
        }


        /// <summary>
        /// Recomputed from the client's second-industry version on every read, and no change
        /// notification is ever raised for it.
        /// </summary>
        public bool IsShowKinship
        {
            get { return PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Portuguese; }
        }


        /// <summary>
        /// The record passed to the constructor, or null for a new entry. It is assigned only in
        /// the constructor and decides four things: create versus update in Add, the uid that Add
        /// reuses, the caption in Change, and whether Delete does anything.
        /// </summary>
        private CustomerKinShip currentCustomerKinShip;

    
        public AddCustomerKinshipViewModel(CustomerKinShip customerKinShip = null)
        {
            // A relative's stored relativeType is its position here plus one: the first entry is
            // code 1 and the fourth is code 4. Reordering or inserting entries changes how saved
            // records are read.
            DicRelativeTypes = new List<string>
            {
                LocalizeExtensions.Localize("父母", "PeltaLin.CustomerModule"),
                LocalizeExtensions.Localize("配偶", "PeltaLin.CustomerModule"),
                LocalizeExtensions.Localize("子女", "PeltaLin.CustomerModule"),
                LocalizeExtensions.Localize("其他", "PeltaLin.CustomerModule")
            };
            // The stored sex code is the position in this list. InitData maps sex 1 to the second
            // entry and any other value to the first, and Add stores the index back.
            DicSexs = new List<string> { LocalizeExtensions.Localize("女", "PeltaLin.CustomerModule"), LocalizeExtensions.Localize("男", "PeltaLin.CustomerModule") };
            // Defaults for a blank form are the first sex entry and the last relative type;
            // InitData overrides both when a record is loaded.
            Sex = LocalizeExtensions.Localize("女", "PeltaLin.CustomerModule");
            Relative = LocalizeExtensions.Localize("其他", "PeltaLin.CustomerModule");

            SelectTypeCommand = new ActionCommand<string>(SelectType);
            // Overrides the field's initial true, so IsHasKinship starts false until SelectType
            // receives "1".
            IsHasKinship = false;

            // The lists and defaults are set before this point because InitData indexes
            // DicRelativeTypes and would fail on a null list.
            if (customerKinShip != null)
            {
                currentCustomerKinShip = customerKinShip;
                IsSearch = true;
                InitData(customerKinShip);
            }

            AddCommand = new ActionCommand(() => { Add(); });
            ChangeCommand = new ActionCommand(Change);
            DelCommand = new ActionCommand(() => { Delete(); });
            SelectDateCommand = new ActionCommand(SelectDate);
        }

      

        private void InitData(CustomerKinShip customerKinShip)
        {
            Name = customerKinShip.name;
            Tel = customerKinShip.tel;
            Sex = customerKinShip.sex == 1 ? LocalizeExtensions.Localize("男", "PeltaLin.CustomerModule") : LocalizeExtensions.Localize("女", "PeltaLin.CustomerModule");
            Birthday = customerKinShip.birthDay;
            // relativeType is 1-based, so a stored 3 picks index 2. A value outside 1 to the list
            // count throws ArgumentOutOfRangeException here, inside the constructor.
            Relative = DicRelativeTypes[customerKinShip.relativeType - 1];
            Remark = customerKinShip.remark;
            Title = LocalizeExtensions.Localize("亲属档案", "PeltaLin.CustomerModule");
        }

        private bool isSearch;

        public bool IsSearch
        {
            get { return isSearch; }
            set
            {
                isSearch = value;
                RaiseNotifyPropertyChanged("IsSearch");
            }
        }

        public bool IsDelete
        {
            // True only when an existing record was passed to the constructor; it raises no change
            // notification of its own.
            get { return currentCustomerKinShip != null; }
        }

        /// <summary>
        /// Must be set before AddCommand runs. Add reads Customer.UId, and a null Customer ends in
        /// Add's catch block, where the error is only logged.
        /// </summary>
        public Customer Customer { get; set; }

        public IViewCommand SelectTypeCommand { get; }
        
        /// <summary>
        /// Any argument other than the exact string "1", including null, sets IsHasKinship to
        /// false.
        /// </summary>
        private void SelectType(string type)
        {
            IsHasKinship = type== "1";
        }

        private List<string> dicRelativeTypes;

        public List<string> DicRelativeTypes
        {
            get { return dicRelativeTypes; }
            set
            {
                dicRelativeTypes = value;
                RaiseNotifyPropertyChanged("DicRelativeTypes");
            }
        }

        private List<string> dicSexs;

        public List<string> DicSexs
        {
            get { return dicSexs; }
            set
            {
                dicSexs = value;
                RaiseNotifyPropertyChanged("DicSexs");
            }
        }

        private string sex;

        public string Sex
        {
            get { return sex; }
            set
            {
                sex = value;
                RaiseNotifyPropertyChanged("Sex");
            }
        }

        private bool isHasKinship= true;

        public bool IsHasKinship
        {
            get { return isHasKinship; }
            set
            {
                isHasKinship = value;
                RaiseNotifyPropertyChanged("IsHasKinship");
            }
        }

        private bool isMale = true;

        public bool IsMale
        {
            get { return isMale; }
            set
            {
                isMale = value;
                RaiseNotifyPropertyChanged("IsMale");
            }
        }

        /// <summary>
        /// Add refuses to save while this is false, and nothing in this class sets it, so it must
        /// be set true from outside.
        /// </summary>
        private bool isValidForPhoneNumber;

        public bool IsValidForPhoneNumber
        {
            get { return isValidForPhoneNumber; }
            set
            {
                isValidForPhoneNumber = value;
                RaiseNotifyPropertyChanged("IsValidForPhoneNumber");
            }
        }

        private string countryCode = "86";

        public string CountryCode
        {
            get { return countryCode; }
            set
            {
                countryCode = value;
                RaiseNotifyPropertyChanged("CountryCode");
            }
        }



        private string tel;

        public string Tel
        {
            get { return tel; }
            set
            {
                tel = value;
                RaiseNotifyPropertyChanged("Tel");
            }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        private DateTime? birthday;

        public DateTime? Birthday
        {
            get { return birthday; }
            set
            {
                birthday = value;
                RaiseNotifyPropertyChanged("Birthday");
            }
        }

        private int relativeType;

        public int RelativeType
        {
            get { return relativeType; }
            set
            {
                relativeType = value;
                RaiseNotifyPropertyChanged("RelativeType");
            }
        }

        private string relative;

        public string Relative
        {
            get { return relative; }
            set
            {
                relative = value;
                RaiseNotifyPropertyChanged("Relative");
            }
        }

        
        public IViewCommand SelectDateCommand { get; }

        private string remark;

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// Opens the day picker with the current Birthday as its starting value; a null result
        /// leaves Birthday unchanged.
        /// </summary>
        public void SelectDate()
        {
            var result = SelectDateTimeService.SelectDay(Birthday, DateTimeRange.Year.BirthDay_PageSize16, DateTimeRange.Month.All, null, navigationWindowService?.CurrentWindow, "Theme.DateTimePickerWindow.SelectDayStyle2", LocalizeExtensions.Localize("会员生日", "PeltaLin.CustomerModule"));
            if (result != null)
            {
                Birthday = result;
            }
        }
      

        public INavigationWindowService navigationWindowService
        {
            get;
            set;
        }

        private void ShowMessage(string msg)
        {
            var caption = LocalizeExtensions.Localize("提示", "PeltaLin.CustomerModule");
            ShowMessage(msg, caption);
        }

        /// <summary>
        /// Does nothing for a null or empty message, a missing navigation service or a closed
        /// window. That is why Add and Delete can pass a service message that may be empty.
        /// </summary>
        private void ShowMessage(string msg, string caption)
        {
            if (!string.IsNullOrEmpty(msg) && navigationWindowService != null && !navigationWindowService.IsWindowClosed())
            {
                navigationWindowService.ShowMessageBox(msg, caption, MessageBoxButton.OK);
            }
        }


        /// <summary>
        /// Checks run in this order and stop at the first failure, showing one message: name, phone
        /// present, phone flagged valid, then birthday not later than now. A null Birthday is
        /// allowed, and because the comparison uses DateTime.Now with its time of day, today's date
        /// at midnight passes.
        /// </summary>
        private bool isValid()
        {
            if (string.IsNullOrEmpty(Name))
            {
                ShowMessage(LocalizeExtensions.Localize("请输入亲属姓名！", "PeltaLin.CustomerModule"));
                return false;
            }

            if (string.IsNullOrEmpty(Tel))
            {
                ShowMessage(LocalizeExtensions.Localize("请输入亲属联系电话！", "PeltaLin.CustomerModule"));
                return false;
            }

            if (!IsValidForPhoneNumber)
            {
                ShowMessage(LocalizeExtensions.Localize("请输入正确的亲属联系电话！", "PeltaLin.CustomerModule"));
                return false;
            }

            if (Birthday != null)
            {
                if (Birthday > DateTime.Now)
                {
                    ShowMessage(LocalizeExtensions.Localize("请输入正确的亲属生日！", "PeltaLin.CustomerModule"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a new CustomerKinShip from the form for both create and update. Only the fields
        /// set below come from the form or the loaded record; the rest keep CustomerKinShip's
        /// defaults.
        /// </summary>
        private bool Add()
        {
            try
            {
                if (!isValid())
                {
                    return false;
                }

                CustomerKinShip customerKinship = new CustomerKinShip();
                customerKinship.cashierUid = Cashier.Current.UId;
                customerKinship.customerUid = Customer.UId;

                // With no birthday, the three birth fields keep their defaults.
                if (birthday.HasValue)
                {
                    customerKinship.birthDay = birthday;
                    customerKinship.birthYear = birthday.Value.Year;
                    // birthMonthDay holds month and day as MMdd: 2010-03-15 gives birthYear 2010,
                    // birthMonthDay 315.
                    customerKinship.birthMonthDay = birthday.Value.Month * 100 + birthday.Value.Day;
                }

                customerKinship.enable = 1;
                customerKinship.name = name;
                // This is the inverse of InitData: the third relative entry has index 2 and is
                // stored as 3. A Relative missing from the list gives IndexOf -1, which stores 0.
                customerKinship.relativeType = DicRelativeTypes.IndexOf(Relative) + 1;
                customerKinship.remark = remark;
                // Stores the list index, 0 for the first sex entry and 1 for the second, which
                // InitData reads back.
                customerKinship.sex = DicSexs.IndexOf(sex);
                customerKinship.tel = tel;
                // An edit keeps the loaded record's uid so the service updates that record; a new
                // entry gets a freshly generated uid.
                customerKinship.uid = currentCustomerKinShip?.uid ?? PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();

                var tmpCardInfo = new CustomerKinShipRequestModel();
                tmpCardInfo.kinshipInfo = customerKinship;

                string msgForWrite = string.Empty;

                // The second argument is true only for a new record. When the call returns false,
                // msgForWrite carries the text shown to the user.
                var result = ObjectsContainer.GetObject<ICustomerServices>().AddOrUpdateCustomerKinShip(tmpCardInfo, currentCustomerKinShip == null, out msgForWrite);
                if (result)
                {
                    // The success text chooses the create or edit wording from
                    // currentCustomerKinShip.
                    ShowMessage($"{LocalizeExtensions.Localize("会员亲属信息", "PeltaLin.CustomerModule")}{(currentCustomerKinShip == null ? LocalizeExtensions.Localize("新增", "PeltaLin.CustomerModule") : LocalizeExtensions.Localize("编辑", "PeltaLin.CustomerModule"))}{LocalizeExtensions.Localize("成功!", "PeltaLin.CustomerModule")}");
                    navigationWindowService?.CloseWindow();
                    return true;
                }
                ShowMessage(msgForWrite);
                return false;
            }
            catch (Exception e)
            {
                // Exceptions are only logged, including one from a null Customer. The user sees no
                // message, and the window stays open.
                LoggerFactory.GetLogger().ErrorAsync($"{LocalizeExtensions.Localize("会员亲属信息新增失败：", "PeltaLin.CustomerModule")}{e.ToString()}");
            }
            return false;
        }

        /// <summary>
        /// Toggles between view and edit mode. Entering view mode shows the view caption; leaving
        /// it shows the new-record caption if no record was loaded, otherwise the edit caption.
        /// </summary>
        private void Change()
        {
            IsSearch = !IsSearch;
            Title = IsSearch ? LocalizeExtensions.Localize("亲属档案", "PeltaLin.CustomerModule") : currentCustomerKinShip == null ? LocalizeExtensions.Localize("新增亲属档案", "PeltaLin.CustomerModule") : LocalizeExtensions.Localize("编辑亲属档案", "PeltaLin.CustomerModule");
        }

        /// <summary>
        /// Returns false without a call for an unsaved entry. Otherwise it sends only the record's
        /// uid to ICustomerServices. On success it reports and closes the window, on failure it
        /// shows the service message, and exceptions are only logged.
        /// </summary>
        private bool Delete()
        {
            try
            {
                if (currentCustomerKinShip == null)
                {
                    return false;
                }

                var tmpCardInfo = new DelCustomerKinShipRequestModel();
                tmpCardInfo.kinshipUid = currentCustomerKinShip.uid ;
                
                string msgForWrite = string.Empty;

                var result = ObjectsContainer.GetObject<ICustomerServices>().DelCustomerKinShip(tmpCardInfo,out msgForWrite);
                if (result)
                {
                    ShowMessage(LocalizeExtensions.Localize("会员亲属信息删除成功!", "PeltaLin.CustomerModule"));
                    navigationWindowService?.CloseWindow();
                    return true;
                }

                ShowMessage(msgForWrite);
                return false;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync($"{LocalizeExtensions.Localize("会员亲属信息删除失败：", "PeltaLin.CustomerModule")}{e.ToString()}");
            }
            return false;
        }

        public IViewCommand AddCommand { get; }
               
        public IViewCommand ChangeCommand { get; }
     
        public IViewCommand DelCommand { get; }

    }

}
