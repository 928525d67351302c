/*
 * Turns a list of follow-up guider records into bindable rows and one summary string for display.
 * Init clears and refills the private observable collection, which the read-only wrapper exposes,
 * so the view sees each change while outside code cannot add rows. Each row copies the guider's
 * name and job number from its record when it is built. Init can be called any number of times,
 * and each call replaces the earlier rows and summary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerFllowupGuiderSelectorViewModel : Bindable
    {
        private string _fllowupGuidersInfo;
        private ObservableCollection<CustomerFllowupGuiderViewModel> _customerFllowupGuiderViewModels;
        public CustomerFllowupGuiderSelectorViewModel()
        {
            // The read-only wrapper built next wraps this exact instance, so the collection must
            // only be cleared and refilled, never replaced.
            _customerFllowupGuiderViewModels = new ObservableCollection<CustomerFllowupGuiderViewModel>();
            CustomerFllowupGuiderViewModels = new ReadOnlyObservableCollection<CustomerFllowupGuiderViewModel>(_customerFllowupGuiderViewModels);
        }

        public void Init(List<CustomerFllowupGuiders> customerFllowupGuiders)
        {
            // Clearing comes before the null-or-empty check, so a reload with no data leaves no
            // rows from an earlier call.
            _customerFllowupGuiderViewModels.Clear();
            if (customerFllowupGuiders == null || !customerFllowupGuiders.Any())
            {
                FllowupGuidersInfo = string.Empty;
                return;
            }
            foreach (var item in customerFllowupGuiders)
            {
                _customerFllowupGuiderViewModels.Add(
                    new CustomerFllowupGuiderViewModel(item));
            }
            // Each row renders as name(jobNumber), and the rows are joined by the ideographic
            // comma; guiders "A"/1001 and "B"/1002 give "A(1001)、B(1002)".
            FllowupGuidersInfo = String.Join("、", _customerFllowupGuiderViewModels.Select(o => $"{o.GuiderName}({o.GuiderJobNumber})"));
        }

        public string FllowupGuidersInfo
        {
            get => _fllowupGuidersInfo;
            set
            {
                RaiseNotifyPropertyChanged(ref _fllowupGuidersInfo, value, nameof(FllowupGuidersInfo));
            }
        }
        
        public ReadOnlyObservableCollection<CustomerFllowupGuiderViewModel> CustomerFllowupGuiderViewModels { get;private set; }
    }

    public class CustomerFllowupGuiderViewModel : Bindable
    {
        private CustomerFllowupGuiders customerFllowupGuider;

        public CustomerFllowupGuiderViewModel(CustomerFllowupGuiders customerFllowupGuider)
        {
            this.customerFllowupGuider = customerFllowupGuider;
            // Values are copied once here, so later changes to the record do not reach this row.
            GuiderName = customerFllowupGuider.guiderName;
            GuiderJobNumber = customerFllowupGuider.guiderJobNumber;
        }

        private string _guiderName;
        public string GuiderName
        {
            get => _guiderName;
            set => RaiseNotifyPropertyChanged(ref _guiderName, value, nameof(GuiderName));
        }
        private long _guiderJobNumber;

        public long GuiderJobNumber
        {
            get => _guiderJobNumber;
            set => RaiseNotifyPropertyChanged(ref _guiderJobNumber, value, nameof(GuiderJobNumber));
        }
    }
}
