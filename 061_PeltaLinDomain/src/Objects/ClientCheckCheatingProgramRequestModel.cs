/*
 * Collects facts about the client environment into this request when DataInit is called. These are
 * the device id, the application version and OS version, the anti-cheat plugin and process lists
 * with the defense plugin version from IPayPluginServices, visible memory, total CPU cores, and
 * the size and free space of the drive the application runs from. Nothing is gathered at
 * construction, so the fields keep their defaults until DataInit runs.
 */
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Systems;
using System.IO;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ClientCheckCheatingProgramRequestModel:BaseApiModel
    {
        /// <summary>
        /// Fills the fields from live system queries and overwrites earlier values on every call.
        /// Run it before the model is sent.
        /// </summary>
        public void DataInit()
        {
            /// <summary>
            /// 客户端id
            /// </summary>
            deviceUid = PosClientContext.DeviceId;
            /// <summary>
            /// 客户端版本
            /// </summary>
            clientVersion = PosClientContext.ApplicationVersion;

            /// <summary>
            /// 系统版本信息
            /// </summary>
            osVersion = System.Environment.OSVersion.ToString();

            //防作弊客户端插件信息
            var payPluginServices = InstanceFactory.Current.GetInstance<IPayPluginServices>(null, false);
            // When no plugin service is resolved, installPlugList, runPlugList, processList and
            // cpdVersion keep whatever they held before, which is null on a fresh model.
            if (payPluginServices != null)
            {

                // Called first, before the plugin lists, the process list and the version are read
                // from the same service.
                payPluginServices.SetPayPluginInfo();
                List<ClientProcess> installPlugIn = payPluginServices.GetInstallPayPlugins();
                List<ClientProcess> plugIn = payPluginServices.GetLanuchPayPlugins();
                List<ClientProcess> processList = payPluginServices.GetLanuchAllProcess();
                string version = payPluginServices.GetDefensePluginVersion();

                this.installPlugList = installPlugIn;
                this.runPlugList = plugIn;
                this.processList = processList;
                this.cpdVersion = version;
            }

            ///<summary>
            /// 	内存大小。
            /// </summary>
            memoryStore = HardwareInformation.GetOperatingSystemInformation().GetTotalVisibleMenorySizeMB();

            /// <summary>
            /// cpu核心数
            /// </summary>
            cpuNum = HardwareInformation.GetCpuInformations().Sum(o => o.NumberOfCores);

            /// <summary>
            /// 安装盘大小
            /// </summary>
            DriveInfo[] allDrive = DriveInfo.GetDrives();
            // Picks the first drive whose Name, such as C:\, is a prefix of ApplicationPath. Bytes
            // become MB by integer division by 1048576 (1024 × 1024), so a 5,368,709,120-byte
            // drive gives 5120. The free-space line below repeats the same drive lookup.
            clientTotalDeviceNum = allDrive.FirstOrDefault(o => PosClientContext.ApplicationPath.StartsWith(o.Name)).TotalSize / 1048576;

            /// <summary>
            /// 安装盘剩余空间
            /// </summary>
            clientResidueDeviceNum = allDrive.FirstOrDefault(o => PosClientContext.ApplicationPath.StartsWith(o.Name)).AvailableFreeSpace / 1048576;


        }

        

        /// <summary>
        /// 客户端id
        /// </summary>
        public string deviceUid { get; set; }
        /// <summary>
        /// 客户端版本
        /// </summary>
        public string clientVersion { get; set; }
        /// <summary>
        /// 系统版本信息
        /// </summary>
        public string osVersion { get; set; }

        /// <summary>
        /// 防作弊插件版本号
        /// </summary>
        public string cpdVersion { get; set; }

        /// <summary>
        ///	内存大小。
        /// </summary>
        public ulong memoryStore { get; set; }
        /// <summary>
        /// cpu核心数
        /// </summary>
        public long cpuNum { get; set; }
        /// <summary>
        /// 安装盘大小
        /// </summary>
        public long clientTotalDeviceNum { get; set; }
        /// <summary>
        /// 安装盘剩余空间
        /// </summary>
        public long clientResidueDeviceNum { get; set; }

        /// <summary>
        /// 已安装防作弊插件
        /// </summary>
        public List<ClientProcess> installPlugList { get; set; }

        /// <summary>
        /// 已运行防作弊插件
        /// </summary>
        public List<ClientProcess> runPlugList { get; set; }

        /// <summary>
        /// 客户端所有进程
        /// </summary>
        public List<ClientProcess> processList { get; set; }
    }
}
