namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 预约计划 (table appointmentPlan): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncAppointmentPlan : Entity
    {
    }
}
