/*
 * Holds appointment table status rows. Rows can be added, deleted by appointment uid, listed, or
 * bulk replaced, and an appointment can be marked completed.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAppointmentTableStatusRepository
    {
        bool AddTableStatus(AppointmentTableStatus appointmentTableStatus);

        bool DeleteTableStatus(long appointmentUid);
        List<AppointmentTableStatus> GetAll();

        bool ReplaceAppointmentTableStatus(IEnumerable<AppointmentTableStatus> appointmentTableStatuses);

        bool AppointmentCompleted(long appointmentUid);
    }
}
