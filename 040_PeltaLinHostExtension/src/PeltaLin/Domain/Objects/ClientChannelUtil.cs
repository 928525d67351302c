/*
 * Interprets the numeric device platform sent by clients. GetClientChannel maps platforms 1 to 5
 * to PC, Android phone, Android pad, iOS phone and iOS pad. NeedCheckDevice asks for a check for
 * those same five values, while any other number maps to UNKNOW and needs no check. GetName turns
 * a channel into its display label, including MINI_APP, which no platform number here produces.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class ClientChannelUtil
    {
        /// <summary>
        /// A device id ending in HostService is exempt for any platform. The suffix test is
        /// case-sensitive and userId is not used. Example: platform 3 with id "X-HostService" gives
        /// false, while platform 3 with id "X" gives true.
        /// </summary>
        public static bool NeedCheckDevice(int userId, string deviceId, int platform)
        {
            if (deviceId != null && deviceId.EndsWith("HostService"))
            {
                return false;
            }

            switch (platform)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 根据设备平台获取设备渠道
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public static ClientChannel GetClientChannel(int platform)
        {
            switch (platform)
            {
                case 1:
                    return ClientChannel.PC;

                case 2:
                    return ClientChannel.ANDROID_PHONE;

                case 3:
                    return ClientChannel.ANDROID_PAD;

                case 4:
                    return ClientChannel.IOS_PHONE;

                case 5:
                    return ClientChannel.IOS_PAD;

                default:
                    return ClientChannel.UNKNOW;
            }
        }

        public static string GetName(ClientChannel channel)
        {
            switch (channel)
            {
                case ClientChannel.PC:
                    return "PC";
                case ClientChannel.ANDROID_PAD:
                    return "安卓平板";
                case ClientChannel.ANDROID_PHONE:
                    return "安卓手机收银";
                case ClientChannel.IOS_PAD:
                    return "IOS平板";
                case ClientChannel.IOS_PHONE:
                    return "IOS手机收银";
                case ClientChannel.MINI_APP:
                    return "小程序";
                // Any channel without its own case, UNKNOW included, gets the unknown label.
                default:
                    return "未知";
            }
        }
    }
}
