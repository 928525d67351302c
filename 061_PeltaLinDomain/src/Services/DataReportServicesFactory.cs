/*
 * Creates one shared IDataReportServices lazily on first access, using double-checked locking. The
 * service is initialised with InitService(true) before it is published. UninitService tears it
 * down, but the field keeps the instance.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Repositories.Implementations;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// DataReportServices工厂
    /// </summary>
    public class DataReportServicesFactory
    {
        private static readonly object serviceLock = new object();

        /// <summary>
        /// Volatile so that a thread passing the unlocked null check sees the fully published
        /// reference.
        /// </summary>
        private static volatile IDataReportServices dataReportService;
        /// <summary>
        /// 数据上报服务
        /// </summary>
        public static IDataReportServices DataReportService
        {
            get
            {
                if (dataReportService == null)
                {
                    lock (serviceLock)
                    {
                        if (dataReportService == null)
                        {
                            // Built and initialised in a local first. If InitService throws, the
                            // field stays null and the next access tries again.
                            IDataReportServices service = new DataReportServices();
                            service.InitService(true);
                            // Published only after initialisation, so no thread observes a
                            // half-initialised service.
                            dataReportService = service;
                        }
                    }
                }
                return dataReportService;
            }
        }

        /// <summary>
        /// 卸载服务
        /// </summary>
        public static void UninitService()
        {
            // The field is not cleared here, so DataReportService later returns this same
            // uninitialised instance.
            if (dataReportService != null)
            {
                dataReportService.UninitService();
            }
        }
    }
}
