/*
 * Backs the second registration step, where an account that already exists gets a store name,
 * email, industry and a province, city and address from the ProvinceCity lists. The constructor
 * receives the request model built by the first step and runs DataInit, which selects the first
 * province and its first city so the form starts filled. Each change to Province looks up the
 * province's index and reloads CitiesAndAreas from it. Submit validates the fields in a fixed
 * order, copies them onto the same request model, refreshes the area domain config for the
 * account, and sends the edit through IOwnerServices. It shows an alert and returns false on any
 * failure.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UserModule.ViewModels.UserRegister
{
    public class UserInfoEditorViewModel:Bindable
    {
        /// <summary>
        /// Request model shared with the first step. Submit writes the edited fields back onto this
        /// same instance before sending it.
        /// </summary>
        private UserRegesterRequestModel userRegesterRequestModel;
        private string storeName;
        private string email;
        private IndustryVersion industryVersion;
        private string[] citiesAndAreas;
        private string province;
        private string city;
        private string address;

        internal IMessageController MessageController { get; private set; }
            = ObjectsContainer.GetObject<IMessageController>(false);

        public UserInfoEditorViewModel(UserRegesterRequestModel userRegesterRequestModel)
        {
            this.userRegesterRequestModel = userRegesterRequestModel;
            DataInit();
        }

        /// <summary>
        /// Assigned by the creating code, not bound by the view. Submit copies it onto the request
        /// model's Password.
        /// </summary>
        internal string Password { get; set; }

        internal string Account
        {
            get { return userRegesterRequestModel.Account; }
        }

        public string StoreName
        {
            get { return storeName; }
            set
            {
                storeName = value;
                RaiseNotifyPropertyChanged("StoreName");
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                RaiseNotifyPropertyChanged("Email");
            }
        }

        public IndustryVersion IndustryVersion
        {
            get { return industryVersion; }
            set
            {
                industryVersion = value;
                RaiseNotifyPropertyChanged("IndustryVersion");
            }
        }

        /// <summary>
        /// Filled in DataInit from the descriptions of IndustryVersion.All, mapping each value to
        /// its display text.
        /// </summary>
        public System.Collections.Generic.IDictionary<IndustryVersion, string> IndustryVersions
        { get; set; }

        public string[] Provinces
        { get; private set; }

        public string[] CitiesAndAreas
        {
            get { return citiesAndAreas; }
            set
            {
                citiesAndAreas = value;
                RaiseNotifyPropertyChanged("CitiesAndAreas");
            }
        }


        public string Province
        {
            get { return province; }
            set
            {
                province = value;
                // Provinces must already be assigned when this setter runs. The index found here
                // is passed to ProvinceCity.GetCity, so both lists rely on the same ordering.
                var index = Provinces.IndexOf(value);
                if (index < 0)
                {
                    // A value that is not in the list gives an empty city list instead of the
                    // previous province's cities. City itself is left unchanged by this setter.
                    CitiesAndAreas = new string[0];
                }
                else
                {
                    CitiesAndAreas = ProvinceCity.GetCity(index);
                }
                RaiseNotifyPropertyChanged("Province");
            }
        }


        public string City
        {
            get { return city; }
            set
            {
                city = value;
                RaiseNotifyPropertyChanged("City");
            }
        }

        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                RaiseNotifyPropertyChanged("Address");
            }
        }

        private void DataInit()
        {
            IndustryVersions = EnumExtensions
                .GetDescriptions<IndustryVersion>(IndustryVersion.All);

            // Provinces is assigned first because the Province setter reads it. Province then
            // fills CitiesAndAreas, and only after that does City take its first entry.
            Provinces = ProvinceCity.GetProvince();
            Province = Provinces.FirstOrDefault();
            City = CitiesAndAreas.FirstOrDefault();
        }

        internal string FormatAddress()
        {
            // Joins the parts with no separator. For example, province "A", city "B" and a blank
            // or whitespace Address give "ABx", because "x" is appended whenever Address has no
            // text.
            var ret = Province + City;
            if (string.IsNullOrWhiteSpace(Address))
            {
                ret += "x";
            }
            else
            {
                ret += Address;
            }
            return ret;
        }

        /// <summary>
        /// 是否是邮箱格式
        /// </summary>
        internal static bool IsEmail(string value)
        {
            bool result = false;
            // 判断是否为null或空字符串
            if (!string.IsNullOrEmpty(value))
            {
                Regex regex = new Regex(@"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)*\.\w{2,}$");
                result = regex.IsMatch(value);
            }
            return result;
        }

        private bool IsSecondValidate(out string msg)
        {
            // The checks run in this order and stop at the first failure, so msg names the
            // earliest field that fails. On success msg is empty.
            bool ret = false;

            if(string.IsNullOrWhiteSpace(StoreName))
            {
                msg = "请输入店名！".Localize();
            }
            else if (string.IsNullOrWhiteSpace(Province))
            {
                msg = "请输入省份！".Localize();
            }
            else if (string.IsNullOrWhiteSpace(City))
            {
                msg = "请输入城市！".Localize();
            }
            else if (string.IsNullOrWhiteSpace(Address))
            {
                msg = "请输入详细地址！".Localize();
            }
            else if (IndustryVersion < 0)
            {
                msg = "请选择行业！".Localize();
            }
            else if (!IsEmail(Email))
            {
                msg = "请输入正确的邮箱！".Localize();
            }
            else
            {
                msg = string.Empty;
                ret = true;
            }
            return ret;
        }

        public bool Submit()
        {
            string msg;
            ///和第一个页面相比,多了几个字段
            if (!IsSecondValidate(out msg))
            {
                MessageController.Alert(msg, "提示".Localize());
                return false;
            }
            userRegesterRequestModel.email = Email;
            userRegesterRequestModel.company = StoreName;
            userRegesterRequestModel.address = FormatAddress();
            userRegesterRequestModel.industry = IndustryVersion.GetDescription();
            // Clearing encryptPassword and setting Password makes this request carry the password
            // as typed, not the encoded form sent at registration.
            userRegesterRequestModel.encryptPassword = null;
            userRegesterRequestModel.Password = Password;

            var areaServices = ObjectsContainer.GetObject<IAreaDomainServices>();
            // The message from this call is never shown, because EditUserInfo below overwrites
            // msg. The cache is cleared only when the config request returns true.
            if(areaServices.RequestAreaDomainConfig(userRegesterRequestModel.Account, out msg))
            {
                areaServices.ClearAreaDomainCache();
            }

            var userServices = InstanceFactory.GetObject<IOwnerServices>();
            // On failure the service message is shown and Submit returns false. Submit returns
            // true only when both validation and the edit succeed.
            if (!userServices.EditUserInfo(userRegesterRequestModel, out msg))
            {
                MessageController.Alert(msg, "提示".Localize());
                return false;
            }
            return true;
        }
    }
}
