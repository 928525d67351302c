namespace PosTouch.P
{
    /// <summary>
    /// The sub-type numbers of the end-of-day report rows (DailySummariesSubStaticsData.type) that
    /// the daily summary receipt treats apart: the salesman performance rows.
    /// </summary>
    internal enum SettleSubType
    {
        /// <summary>导购员在岗人数</summary>
        P_Salesman_subPerformanceOnDuty = 34500,

        /// <summary>导购员业绩</summary>
        P_Salesman_subPerformanceNormal = 34501,
    }
}
