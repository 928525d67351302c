namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 预约计划预约时段 (table appointmentPlanPeriod): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncAppointmentPlanPeriod : Entity
    {
    }
}
