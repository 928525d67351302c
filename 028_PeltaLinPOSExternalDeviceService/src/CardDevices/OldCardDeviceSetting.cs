namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    public class OldCardDeviceSetting : CardDeviceSetting
    {
        /// <summary>
        /// Returns the number after "COM", or 1 when it does not parse. Setting 2 stores "COM2", and
        /// reading that back gives 2.
        /// </summary>
        public short IntPort
        {
            get
            {
                short port = 1;
                if (!short.TryParse(Port.Replace("COM", ""), out port))
                {
                    port = 1;
                }

                return port;
            }
            set { Port = "COM" + value; }
        }

        /// <summary>
        /// Text that is not an integer falls back to 9600 baud instead of throwing an exception.
        /// </summary>
        public string Band
        {
            set 
            {
                int buadRate = 9600;
                if (!int.TryParse(value, out buadRate))
                {
                    buadRate = 9600;
                }
                
                BaudRate = buadRate;
            }
            get { return BaudRate.ToString(); }
        }
    }

}
