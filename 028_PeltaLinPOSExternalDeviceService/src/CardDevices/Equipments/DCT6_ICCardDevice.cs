/*
 * Reads a card number from a contactless card through the native dcic32.dll reader library and
 * reports failures as a message instead of throwing. ReadNumber checks that the library file is
 * present and opens the port through ConnectToDevice, which stores the handle in icdev. When the
 * read mode is CardNumber, it then calls ReadCardNumberRF. ReadCardNumberRF uses that same handle
 * to find a card, authenticate with the configured key, read one 16-byte block and turn part of it
 * into text. Close releases the handle and is also reached through Dispose; writing a card always
 * fails.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;

    using PeltaLin.Infrastructure.Data;

    /// <summary>
    /// Implement DCT6_ICCardDevice.
    /// </summary>
    public class DCT6_ICCardDevice : ICardDevice, IDisposable
    {
        #region Constants

        /// <summary>
        /// Shared by every DllImport below and passed to DeviceSDKHelper.HasFile by ReadNumber
        /// before any native call is made.
        /// </summary>
        public const string DllPath = "dcic32.dll";

        #endregion

        #region Methods

        /// <summary>
        /// ConnectToDevice treats any returned handle greater than zero as a successful connection.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int IC_InitComm(int Port);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int IC_InitComm_Baud(int Port, long combaud);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int16 IC_ExitComm(int icdev);

        /// <summary>
        /// A return of 0 means a card was found; ReadCardNumberRF does not use the serial number
        /// written to _Snr.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int16 IC_Card(int icdev, byte mode, out ulong _Snr);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int16 IC_Load_Key(int icdev, byte _bMode, byte _bSecNr, [MarshalAs(UnmanagedType.LPArray)] byte[] _bNKey);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int16 IC_Authentication_Passaddr(int icdev, byte _Mode, byte _Addr, [MarshalAs(UnmanagedType.LPArray)] byte[] passbuff);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int16 IC_ReadMifare(int idComDev, byte _bAdr, [MarshalAs(UnmanagedType.LPArray)] byte[] _dData);

        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Every failure path returns an empty string with msg set, and exceptions raised here,
        /// including those from loading the library, are turned into msg.
        /// </summary>
        public virtual string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            msg = string.Empty;
            try
            {
                if (!DeviceSDKHelper.HasFile(DllPath))
                {
                    msg = "未配置读卡器的调用库！";
                    return string.Empty;
                }

                // The reader is reconnected on every call, and any handle already held is closed
                // first.
                if (!this.ConnectToDevice(setting.Port, setting.BaudRate))
                {
                    msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                    return string.Empty;
                }

                // Only CardNumber is handled, so any other mode reaches the "not read" message
                // below.
                switch (setting.CardReadMode)
                {
                    case CardReadMode.CardNumber:
                        return this.ReadCardNumberRF(setting, out msg);
                }

                msg = "未能读取到卡号！";
                return string.Empty;
            }
            catch (Exception e)
            {
                msg = e.Message;
                return string.Empty;
            }
        }
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Always returns false with a message, whatever the input.
        /// </summary>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            msg = "该读卡器不支持写卡！";
            return false;
        }

        protected virtual string ReadCardNumberRF(CardDeviceSetting setting, out string msg)
        {
            try
            {
                msg = "";

                int mSector = setting.CardNumberSector;
                int mBlock = setting.CardNumberBlock;

                // Six 0xFF bytes are used as the key when no key is configured.
                byte[] rfKey = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                if (!string.IsNullOrEmpty(setting.RFCardKey))
                {
                    // A shorter key is left-padded with 'F' and a longer one is cut to 12
                    // characters, so "1234" becomes "FFFFFFFF1234" before
                    // BinaryConverter.ToByteArray converts it.
                    string key = setting.RFCardKey.PadLeft(12, 'F').Substring(0, 12);
                    rfKey = BinaryConverter.ToByteArray(key);
                }

                UInt64 ulSnr;
                var status = IC_Card(icdev, 1, out ulSnr);
                if (status != 0)
                {
                    msg = "寻卡失败!rf_card error!";
                    return string.Empty;
                }

                // The block address is sector * 4 + block, so sector 2, block 1 gives address 9.
                // The same address is used for the read below, and Convert.ToByte throws above
                // 255, which the catch turns into msg.
                status = IC_Authentication_Passaddr(icdev, 1, Convert.ToByte(mSector * 4 + mBlock), rfKey);
                if (status != 0)
                {
                    msg = "密码核对失败！";
                    return string.Empty;
                }

                // 读取数据
                var buff = new byte[16];
                for (int i = 0; i < 16; i++)
                {
                    buff[i] = (byte)0;
                }
                status = IC_ReadMifare(icdev, Convert.ToByte(mSector * 4 + mBlock), buff);

                if (status == 0)
                {
                    // The range is inclusive and applies only when End is positive and above
                    // Start, so Start 2 and End 5 keep bytes 2 to 5, four bytes in all.
                    if (setting.End > 0 && setting.Start < setting.End)
                    {
                        buff = buff.Skip(setting.Start).Take(setting.End - setting.Start + 1).ToArray();
                    }

                    if (setting.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        // The text is decoded as ASCII and cut before the first match of the
                        // terminator, so with "#" the text "12345#9" gives "12345". Without a
                        // match, the whole text is kept.
                        var number = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, buff);

                        if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            var index = number.IndexOf(setting?.SpecifyTerminator);
                            if (index >= 0)
                            {
                                number = number.Substring(0, index);
                            }
                        }

                        return number;
                    }

                    return SectorBlockDataConverter.ToString(setting.DataType, buff);
                }

                msg = "读取卡号失败！";
                return string.Empty;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return string.Empty;
            }
        }

        #endregion
        #region Methods

        private bool ConnectToDevice(string port, int band)
        {
            try
            {
                if (icdev > 0)
                {
                    this.Close();
                }

                byte com;
                // "COM3" becomes "3" and parses to port 3. A name that does not parse as a byte
                // falls back to IC_InitComm(100).
                if (byte.TryParse(port.Replace("COM", ""), out com))
                {
                    icdev = IC_InitComm_Baud(com, band);
                }
                else
                {
                    icdev = IC_InitComm(100);
                }
            }
            catch (Exception)
            {
                // A throwing native call leaves the handle at -1, so the method reports failure.
                icdev = -1;
            }

            return icdev > 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true whenever IC_ExitComm does not throw; its status code is ignored.
        /// </summary>
        private bool Close()
        {
            bool res = false;
            try
            {
                IC_ExitComm(icdev);
                res = true;
            }
            catch (Exception)
            {
                res = false;
            }

            return res;
        }
        #endregion
        #region Fields

        /// <summary>
        /// Holds the handle from IC_InitComm or IC_InitComm_Baud. Every native call shares it, and
        /// it stays 0 until the first connection.
        /// </summary>
        private int icdev;

        #endregion
    }
}
