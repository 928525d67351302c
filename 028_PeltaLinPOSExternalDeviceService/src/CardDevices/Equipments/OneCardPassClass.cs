/*
 * Holds a card number and its password as a pair of settable strings.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    /// <summary>
    /// Delcare OneCardPassClass.
    /// </summary>
    public class OneCardPassClass
    {
        public string CardNumber { get; set; }
        public string CardPassword { get; set; }
    }
}
