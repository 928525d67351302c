namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 预约计划关联服务商品 (table appointmentPlanProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncAppointmentPlanProduct : Entity
    {
    }
}
