/*
 * Statistics scope: per device (0, the default) or all in one (1).
 */
namespace PeltaLin.Domain.Objects
{
    //统计方式
    public enum StatisticsType
    {
        BY_DEVICE=0,
        ALL_IN_ON=1
    }
}
