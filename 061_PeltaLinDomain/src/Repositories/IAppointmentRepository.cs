/*
 * Appointment store that also implements ICacheable. It reads temporary appointments, or full ones
 * filtered by complete and sent flags. It saves with an out error message, deletes appointments or
 * single products, and marks completion or sending.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    public interface IAppointmentRepository : ICacheable
    {
        IEnumerable<AppointmentModel> GetTempAppointmentForDB();

        IEnumerable<AppointmentModel> GetFullAppointmentForDB(bool isComplete, bool isSent);

        IEnumerable<AppointmentProduct> GetAppointmentProduct(long appointmentUid);

        bool SaveAppointment(AppointmentModel model, out string msg);

        bool DeleteAppointment(long appointmentUid);

        bool DeleteAppointmentProduct(long appointmentProductUid);

        bool UpdateAppointmentComplete(AppointmentModel appointmentModel);

        bool UpdateAppointmentSent(long appointmentUid);
    }
}
