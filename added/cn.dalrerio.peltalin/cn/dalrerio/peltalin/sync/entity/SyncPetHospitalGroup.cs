namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 宠物医院组合处方组 (table petHospitalGroup): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPetHospitalGroup : Entity
    {
    }
}
