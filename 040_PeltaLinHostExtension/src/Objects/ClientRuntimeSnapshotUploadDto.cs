/*
 * Carries one client runtime snapshot as a plain property bag with no logic. Identity fields say
 * which device, application and instance reported it, and the other properties hold process,
 * memory, thread, handle, file-descriptor and GC readings.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class ClientRuntimeSnapshotUploadDto
    {
        public string deviceId { get; set; }
        public string clientType { get; set; }
        public string applicationName { get; set; }
        public string appVersion { get; set; }
        public string runtimeType { get; set; }
        public string instanceId { get; set; }
        /// <summary>
        /// Nullable, so a snapshot with no collection time stays distinct from a real timestamp;
        /// nothing here fills it in.
        /// </summary>
        public System.Nullable<System.DateTime> collectTime { get; set; }

        public string osName { get; set; }
        public string osArch { get; set; }
        public string runtimeVersion { get; set; }
        /// <summary>
        /// Every metric from here down is nullable, so a reading the client did not report stays
        /// null instead of becoming zero.
        /// </summary>
        public System.Nullable<double> processCpuLoad { get; set; }
        public System.Nullable<double> systemCpuLoad { get; set; }
        public System.Nullable<long> processWorkingSetBytes { get; set; }
        public System.Nullable<long> processPrivateMemoryBytes { get; set; }
        public System.Nullable<long> heapUsedBytes { get; set; }
        public System.Nullable<long> heapMaxBytes { get; set; }
        /// <summary>
        /// Held as its own value; nothing here derives it from heapUsedBytes and heapMaxBytes or
        /// checks that they agree.
        /// </summary>
        public System.Nullable<double> heapUsageRate { get; set; }
        public System.Nullable<long> metaspaceUsedBytes { get; set; }
        public System.Nullable<long> metaspaceMaxBytes { get; set; }
        public System.Nullable<long> physicalTotalBytes { get; set; }
        public System.Nullable<long> physicalFreeBytes { get; set; }
        public System.Nullable<int> threadCount { get; set; }
        public System.Nullable<long> handleCount { get; set; }
        public System.Nullable<long> openFileDescriptorCount { get; set; }
        public System.Nullable<long> maxFileDescriptorCount { get; set; }
        public System.Nullable<long> gcTotalCount { get; set; }
        public System.Nullable<long> gcTotalTimeMs { get; set; }
        public System.Nullable<long> fullGcCount { get; set; }
        public System.Nullable<long> fullGcTimeMs { get; set; }
    }
}
