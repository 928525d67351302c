/*
 * Plain serializable data shapes for a crash report. CrashReport nests device, exception, process,
 * disk and environment sections under identifying fields. ShouldUploadDumpReport repeats the
 * exception-identifying fields of ExceptionInfo with a user id but no stack trace. Property names
 * are camelCase, so a serializer that keeps names as declared emits camelCase keys.
 */
using Newtonsoft.Json;
using System;

[Serializable]
public class CrashReport
{
    /// <summary>
    /// Unsigned, so a serialized value stays non-negative.
    /// </summary>
    public uint businessUid { get; set; }
    /// <summary>
    /// Shown to the user as the version line in CrashReportDialog.
    /// </summary>
    public string peltalinVersion { get; set; }
    public string timestamp { get; set; }
    public string userId { get; set; }
    public DeviceInfo device { get; set; }
    public ExceptionInfo exception { get; set; }
    public ProcessInfo process { get; set; }
    public DiskInfo disk { get; set; }
    public EnvironmentInfo environment { get; set; }
}

[Serializable]
public class ShouldUploadDumpReport
{
    public string userId { get; set; }
    public string moduleName { get; set; }
    public string type { get; set; }
    public string message { get; set; }
    public string md5StackFrame { get; set; }
}

[Serializable]
public class DeviceInfo
{
    public string os { get; set; }
    public string cpu { get; set; }
    public string memory { get; set; }
    public int totalCores { get; set; }
    public string architecture { get; set; }
}

[Serializable]
public class ExceptionInfo
{
    public string moduleName { get; set; }  // 出问题的模块 


    public string type { get; set; }
    public string message { get; set; }
    /// <summary>
    /// One string per trace entry; md5StackFrame is held as a separate string.
    /// </summary>
    public string[] stackTrace { get; set; }
    public string md5StackFrame { get; set; }

}

[Serializable]
public class ProcessInfo
{
    public int id { get; set; }
    public string name { get; set; }
    public double cpuUsage { get; set; }
    /// <summary>
    /// Both memory figures are in megabytes, as doubles.
    /// </summary>
    public double memoryUsageMB { get; set; }
    public double totalMemoryMB { get; set; }
    public int threadCount { get; set; }
    public int handleCount { get; set; }
}

[Serializable]
public class DiskInfo
{
    public string name { get; set; }
    /// <summary>
    /// Space figures are in gigabytes; usagePercent is stored alongside them rather than computed
    /// here.
    /// </summary>
    public double totalSpaceGB { get; set; }
    public double freeSpaceGB { get; set; }
    public double usagePercent { get; set; }
}

[Serializable]
public class EnvironmentInfo
{
    public string culture { get; set; }
    public bool isDebugMode { get; set; }
    /// <summary>
    /// Held as fractional minutes in a double.
    /// </summary>
    public double uptimeMinutes { get; set; }
}
