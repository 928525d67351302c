using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerSelector.Models;
using PeltaLin.CustomerModule.CustomerSelector.Views;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerSelector
{
    /// <summary>
    /// The member search of one selector page (written from its callers: the selector's inputs TextSearchCustomerInput,
    /// SearchByCustomerUidCustomerInput, AlipayNFCCustomerInput, AiFaceCustomerInput, the CardReaderBox that owns it,
    /// CustomerCameraControl and CustomerEditViewModel). The inputs find members and hand them over with SetCustomer;
    /// the box shows them (CustomersChanged) and the page's view model confirms one through OnConfirm.
    /// </summary>
    public class CustomerSearchService : ICustomerSearchService
    {
        /// <summary>
        /// Members confirmed on this till, newest first (the selector's history row).
        /// </summary>
        private static readonly List<Customer> lastUsedCustomers = new List<Customer>();
        private const int LastUsedCustomersMax = 20;

        private readonly object _queryLock = new object();
        private readonly CardReaderBox _cardReaderBox;
        private readonly TextSearchCustomerInput _textInput = new TextSearchCustomerInput();
        private readonly SearchByCustomerUidCustomerInput _uidInput = new SearchByCustomerUidCustomerInput();
        private readonly AlipayNFCCustomerInput _nfcInput = new AlipayNFCCustomerInput();
        private readonly AiFaceCustomerInput _faceInput = new AiFaceCustomerInput();
        private CustomerCameraControl _camera;
        private bool _isCustomerQuering;
        private Func<Customer> _selectedItem;
        private Func<bool> _confirm;
        private Action<string> _gotoAddCustomer;

        public CustomerSearchService(CardReaderBox cardReaderBox)
        {
            _cardReaderBox = cardReaderBox;
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            _textInput.Init(cardReaderBox, messageController, this);
            _uidInput.Init(cardReaderBox, messageController, this);
            _nfcInput.Init(cardReaderBox, messageController, this);
        }

        public long TraceId { get; private set; }

        public bool IsShowLoseCustomer { get; set; }

        public bool IsFromAddCustomer { get; set; }

        public bool EnableGotoAddCustomer => _gotoAddCustomer != null;

        /// <summary>
        /// The member the last input handed over.
        /// </summary>
        public ICustomerInput CurrentInput { get; private set; }

        public void SetTraceId(long traceId)
        {
            TraceId = traceId;
        }

        public void SetCallback(Func<Customer> selectedItem, Func<bool> confirm, Action<string> gotoAddCustomer)
        {
            _selectedItem = selectedItem;
            _confirm = confirm;
            _gotoAddCustomer = gotoAddCustomer;
        }

        /// <summary>
        /// Marks a member query as running; a second query while one runs is refused (false).
        /// </summary>
        public bool SetIsCustomerQuering(bool isQuering)
        {
            lock (_queryLock)
            {
                if (isQuering && _isCustomerQuering)
                {
                    return false;
                }
                _isCustomerQuering = isQuering;
                return true;
            }
        }

        /// <summary>
        /// A member may be chosen unless its card is reported lost (shown only when IsShowLoseCustomer).
        /// </summary>
        public bool ValidCustomer(Customer customer, out string msg)
        {
            msg = string.Empty;
            if (customer == null)
            {
                msg = "Key_查找不到相关会员".Localize("PeltaLin.CustomerModule", "遗憾，查找不到相关会员");
                return false;
            }
            if (customer.isLoss == 1 && !IsShowLoseCustomer)
            {
                msg = string.Format("会员【{0}】已挂失！".Localize(), customer.Name);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The members that may be chosen; msg holds the reason of the last one refused.
        /// </summary>
        public IEnumerable<Customer> ValidCustomers(IEnumerable<Customer> customers, out string msg)
        {
            msg = string.Empty;
            var valid = new List<Customer>();
            if (customers == null)
            {
                return valid;
            }
            foreach (var customer in customers)
            {
                if (ValidCustomer(customer, out string reason))
                {
                    valid.Add(customer);
                }
                else
                {
                    msg = reason;
                }
            }
            return valid;
        }

        /// <summary>
        /// An input found members: the box shows them (its CustomersChanged goes to the page's view model).
        /// </summary>
        public void SetCustomer(ICustomerInput input)
        {
            if (input == null)
            {
                return;
            }
            CurrentInput = input;
            var usedCustomer = input.GetUsedCustomer();
            IEnumerable<Customer> customers = (input as ICustomerListInput)?.GetCustomers();
            if (customers == null)
            {
                customers = usedCustomer == null ? new List<Customer>() : new List<Customer> { usedCustomer };
            }
            _cardReaderBox?.RaiseCustomersChanged(customers.ToList(), usedCustomer);
        }

        public bool OnConfirm(Customer customer, out string msg)
        {
            msg = string.Empty;
            if (customer == null)
            {
                return true;
            }
            if (!ValidCustomer(customer, out msg))
            {
                return false;
            }
            lock (lastUsedCustomers)
            {
                lastUsedCustomers.RemoveAll(c => c.UId == customer.UId);
                lastUsedCustomers.Insert(0, customer);
                if (lastUsedCustomers.Count > LastUsedCustomersMax)
                {
                    lastUsedCustomers.RemoveRange(LastUsedCustomersMax, lastUsedCustomers.Count - LastUsedCustomersMax);
                }
            }
            TraceLogger.Current.CustomerSelected(TraceId, customer, "选中会员");
            return true;
        }

        public IEnumerable<Customer> LastUsedCustomers(int count)
        {
            lock (lastUsedCustomers)
            {
                return lastUsedCustomers.Take(count).ToList();
            }
        }

        public void OnClosePage()
        {
            _textInput.OnClosePage();
            _uidInput.OnClosePage();
            _nfcInput.OnClosePage();
            _faceInput.OnClosePage();
            CurrentInput = null;
            IsFromAddCustomer = false;
        }

        public void SearchText(string defalutCustomerNumber)
        {
            SearchText(defalutCustomerNumber, false);
        }

        /// <summary>
        /// Searches a keyword; fromKeyboardDevice applies the static member code rule of typed input.
        /// </summary>
        public void SearchText(string keyword, bool fromKeyboardDevice)
        {
            _textInput.SearchCustomer(keyword ?? string.Empty, fromKeyboardDevice, false);
        }

        public void SearchByCustomerUid(long customerUid)
        {
            _uidInput.SetCustomer(customerUid);
        }

        /// <summary>
        /// The camera of the page (set when the page binds the service to it).
        /// </summary>
        internal void InitCamera(CustomerCameraControl camera)
        {
            _camera = camera;
            _faceInput.Init(camera, InstanceFactory.Current.GetInstance<IMessageController>(null, false, null), this);
        }

        public bool AiFaceSearch(Image img, out string msg)
        {
            return _faceInput.ProcessStepFrame(img, out msg);
        }

        public bool ProcessStepFrameDetectFace(Image image, out Image faceImage, out string msg)
        {
            return _faceInput.ProcessStepFrameDetectFace(image, out faceImage, out msg);
        }

        /// <summary>
        /// The selector's own settings: exact match of a single result (CustomerPreciseQuery) and lost cards shown (CustomerLose).
        /// </summary>
        public void SettingLoad()
        {
            var userConfig = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            if (userConfig == null)
            {
                return;
            }
            IsShowLoseCustomer = userConfig.EqualsValue(UserConfigKeys.CustomerLose, "1", false);
            if (_cardReaderBox != null)
            {
                _cardReaderBox.PreciseSingleCustomerInTextSearch = userConfig.EqualsValue(UserConfigKeys.CustomerPreciseQuery, "1", false);
            }
        }

        public void GotoAddCustomer(string keyword)
        {
            _gotoAddCustomer?.Invoke(keyword);
        }

        public void ClearLastKeyword()
        {
            _textInput.OnClearLastKeyword();
        }

        public void CloseDevice()
        {
            _nfcInput.StopNfc();
            _cardReaderBox?.StopAutoRead();
            _camera?.HideAndStopCamera();
        }
    }
}
