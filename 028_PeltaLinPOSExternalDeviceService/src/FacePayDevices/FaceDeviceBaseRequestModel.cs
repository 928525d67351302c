/*
 * Fields every SDK request carries: the command name, a version defaulting to 1, and now, fixed at
 * construction as whole UTC seconds since 1970.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.FacePayDevices
{
    public class FaceDeviceBaseRequestModel
    {
        /// <summary>
        /// 指令
        /// </summary>
        public string cmd { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string version { get; set; } = "1";

        /// <summary>
        /// 当前时间戳
        /// </summary>
        public int now { get; set; } = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
    }
}
