/*
 * Reports counters and typed values under a DataReportKey, with explicit InitService and
 * UninitService calls around the service.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IDataReportServices : IBaseServices
    {
        /// <summary>
        /// The count defaults to 1 per call.
        /// </summary>
        void ReportCounter(DataReportKey reportKey, short count = 1);

        void ReportValue(DataReportKey reportKey, string value);

        void ReportValue(DataReportKey reportKey, long value);

        void ReportValue(DataReportKey reportKey, decimal value);

        void InitService(bool async = true);

        void UninitService();

        ulong SafeGetTickCount();
    }
}
