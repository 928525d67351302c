/*
 * Reads card numbers using the inherited reader handle icdev and the srd_4442 call. ReadNumber
 * overwrites the caller's setting with a fixed profile and then hands off to the base ReadNumber.
 * That profile is the A key, offsets 58 to 74, ASCII, sector 0, block 0 and card-number mode.
 * ReadCardNumber reads end − start bytes from offset start and inverts every byte. It then
 * converts the bytes to text, either cutting at a configured terminator or using the given data
 * type.
 */
using System;
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    /// <summary>
    /// 自兮读卡器设备
    /// </summary>
    public class ZiXiCardDevice : MWIC_32MTCardDevice
    {
        /// <summary>
        ///  读卡
        /// </summary>
        /// <param name="msg"> 返回消息</param>
        /// <param name="setting">卡识别参数</param>
        /// <returns>读取结果</returns>
        public override string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            string result = string.Empty;
            // The setting object is changed in place, so the caller sees these fixed values after
            // the call returns.
            setting.RFCardKeyMode = RFCardKeyMode.AKey;
            // When used as start and end, these give 74 − 58 = 16 bytes read from offset 58.
            setting.Start = 58;
            setting.End = 74;
            setting.DataType = SectorBlockDataType.ASCII;
            setting.CardNumberBlock = 0;
            setting.CardNumberSector = 0;
            setting.CardReadMode = CardReadMode.CardNumber;
            result = base.ReadNumber(out msg, setting);
            return result;
        }

        /// <summary>
        /// 读取卡号
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        protected override string ReadCardNumber(SectorBlockDataType dataType, int start, int end, out string msg, CardDeviceSetting setting)
        {
            try
            {
                msg = "";
                // If end is less than start, the negative array size throws OverflowException,
                // which the catch turns into msg.
                byte[] readSNData = new byte[end - start];
                // A status of 0 means the read worked; any other value gives "读取卡号失败！".
                short st = srd_4442(icdev, (short)start, (short)readSNData.Length, readSNData);
                if (st == 0)
                {
                    // XOR with 0xFF flips every bit, so a stored 0xCE becomes 0x31, the ASCII
                    // digit '1'.
                    for (int i = 0; i < readSNData.Length; i++)
                        readSNData[i] = (byte)(readSNData[i] ^ 0xFF);
                    // The decoded ASCII is cut at the first terminator, so "12345#9" with "#"
                    // gives "12345". With no match or an empty terminator, the whole string is
                    // kept.
                    if (setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        var data = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, readSNData);
                        if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            var findIndex = data.IndexOf(setting?.SpecifyTerminator);
                            if (findIndex >= 0)
                                data = data.Substring(0, findIndex);
                        }
                        return data;
                    }

                    // This conversion follows the dataType argument, not setting.DataType.
                    return SectorBlockDataConverter.ToString(dataType, readSNData);
                }
                else
                    msg = "读取卡号失败！";
                return string.Empty;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return string.Empty;
            }
        }
    }
}
