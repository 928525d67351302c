/*
 * Reads all appointment plans, one plan's periods, and the product uids attached to a plan. The
 * last two are keyed by planUid.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAppointmentPlanRepository
    {
        IEnumerable<AppointmentPlanModel> GetAllAppointmentPlan();

        IEnumerable<AppointmentPlanModel> GetAppointmentPlanPeriod(long planUid);

        IEnumerable<long> GetAppointmentPlanProduct(long planUid);
    }
}
