namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 现金收支类型 (table incomeExpensesType): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncIncomeExpensesType : Entity
    {
    }
}
