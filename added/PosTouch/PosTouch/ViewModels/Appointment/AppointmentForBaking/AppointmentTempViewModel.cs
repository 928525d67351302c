using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// The cake-order drafts kept on the till (AppointmentTempView, opened from the order list): read from
    /// the appointment repository, one AppointmentTempItemViewModel a draft. Held in no part; written from
    /// its callers (AppointmentListWindow, AppointmentTempItemViewModel, AppointmentTempPage).
    /// </summary>
    public class AppointmentTempViewModel : BaseWinFormViewModel<AppointmentTempViewModel>
    {
        public AppointmentTempViewModel(AppointmentViewModel appointmentViewModel)
        {
            AppointmentViewModel = appointmentViewModel;
            Items = new ObservableCollection<AppointmentTempItemViewModel>();
        }

        public AppointmentViewModel AppointmentViewModel { get; private set; }

        /// <summary>The drafts as stored.</summary>
        public List<AppointmentModel> TempAppointmentList { get; private set; }

        public ObservableCollection<AppointmentTempItemViewModel> Items { get; private set; }

        /// <summary>Reads the drafts anew.</summary>
        public void LoadData()
        {
            var appointmentRepository = ObjectsContainer.GetObject<IAppointmentRepository>(false);
            TempAppointmentList = appointmentRepository.GetTempAppointmentForDB()?.ToList() ?? new List<AppointmentModel>();
            Items.Clear();
            foreach (var model in TempAppointmentList)
            {
                Items.Add(new AppointmentTempItemViewModel(this)
                {
                    AppointmentUid = model.uid ?? 0,
                    CustomerUid = model.customerUid ?? 0,
                    CustomerName = model.customerName,
                    CustomerTel = model.customerTel,
                    CreatedDatetime = model.createdDatetime,
                });
            }
        }
    }
}
