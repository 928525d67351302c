/*
 * Adapts the HC_ICRF32CardDevice reader to one card layout by fixing the read settings before
 * handing off to the base class. ReadNumber forces ASCII output, card-number mode and the A key,
 * and zeroes the SLE4442 range. The SLE4442 override then replaces that range with its own and
 * decrypts what it reads. The RF override fixes the key, sector and block. Each override writes
 * these fields onto the passed setting, so whatever the caller put there is not used.
 */
using PeltaLin.Infrastructure.Security;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    public class SNMCardDevice : HC_ICRF32CardDevice
    {
        public override string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            setting.DataType = SectorBlockDataType.ASCII;
            setting.CardReadMode = CardReadMode.CardNumber;
            setting.RFCardKeyMode = RFCardKeyMode.AKey;

            setting.SLE4442Start = 0;
            setting.SLE4442End = 0;

            return base.ReadNumber(out msg, setting);
        }

        protected override string ReadCardNumber_4442(out string msg, CardDeviceSetting setting)
        {
            // The range is fixed here whatever the caller passed: 91 - 67 gives a 24-byte read, a
            // whole number of 8-byte DES blocks, which ECB with no padding requires.
            setting.SLE4442Start = 67;
            setting.SLE4442End = 91;
            msg = "";
            if (setting.SLE4442End < setting.SLE4442Start)
            {
                msg = "SLE4442结束位不允许小于起始位";
                return "";
            }
            int length = setting.SLE4442End - setting.SLE4442Start;
            byte[] data = new byte[length];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0;
            }

            // Only a zero return from srd_4442 is treated as a successful read; any other value
            // gives an empty number and a failure message.
            short result = srd_4442(icdev, (short)setting.SLE4442Start, (short)data.Length, data);

            if (result == 0)
            {
                string key = "YOUR_KEY";
                byte[] keyBytes = Encoding.ASCII.GetBytes(key);
                byte[] decryptRecords = DESCrypto.DecryptCommon(data, keyBytes, null,  CipherMode.ECB, PaddingMode.None);
                // A null decryption result leaves the raw bytes in place, so the card data is
                // still converted instead of the read failing.
                if (decryptRecords != null)
                {
                    data = decryptRecords;
                }

                var result1 = SectorBlockDataConverter.ToString(setting.DataType, data, null);
                return result1;
            }
            else
            {
                msg = "读取卡号失败！";
                return string.Empty;
            }

        }

        protected override string ReadCardNumber_RF(out string msg, CardDeviceSetting setting)
        {
            setting.RFCardKey = "YOUR_RF_CARD_KEY";
            setting.CardNumberSector = 0;
            setting.CardNumberBlock = 1;

            return base.ReadCardNumber_RF(out msg, setting);
        }
    }
}
