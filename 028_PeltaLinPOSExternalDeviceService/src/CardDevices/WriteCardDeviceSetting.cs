/*
 * Carries a card device setting plus the CardNumber to write, and can be built as a copy of an
 * existing setting.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    public class WriteCardDeviceSetting : CardDeviceSetting
    {
        public WriteCardDeviceSetting()
        {

        }

        /// <summary>
        /// Copies only the listed properties, so a property added to CardDeviceSetting keeps its
        /// default here until it is added. A null setting throws NullReferenceException.
        /// </summary>
        public WriteCardDeviceSetting(CardDeviceSetting setting)
        {
            BaudRate = setting.BaudRate;
            Port = setting.Port;
            CardReadMode = setting.CardReadMode;
            RFCardKey = setting.RFCardKey;
            RFCardKeyMode = setting.RFCardKeyMode;
            DataType = setting.DataType;
            CardNumberBlock = setting.CardNumberBlock;
            CardNumberSector = setting.CardNumberSector;
            DeviceType = setting.DeviceType;
            SLE4442End = setting.SLE4442End;
            SLE4442Start = setting.SLE4442Start;
            SpecifyTerminator = setting.SpecifyTerminator;
            ErrorCardIDReadType = setting.ErrorCardIDReadType;
            CardSectorDataKey = setting.CardSectorDataKey;
        }

        /// <summary>
        /// Not taken from the source setting; it must be set separately.
        /// </summary>
        public string CardNumber { get; set; }
    }

}
