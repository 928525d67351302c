/*
 * Maps each QualityCheckStatus value to a fixed Chinese label, returning an empty string for
 * values without a case.
 */
namespace PeltaLin.Domain.Objects
{
    public class QualityCheckStatusUtil
    {
        public static string switchName(QualityCheckStatus status)
        {
            switch (status)
            {
                case QualityCheckStatus.NotCheck: return "未质检";
                case QualityCheckStatus.Qualified: return "合格";
                case QualityCheckStatus.Unqualified: return "不合格";
                default: return string.Empty;
            }
        }
    }
}
