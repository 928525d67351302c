namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    public partial class K8_E7umfDevice
    {
        /// <summary>
        /// The built ICardDevice is IDisposable: disposing closes the E7umf connection, as the
        /// K8_E7umfCardDevice beside it does.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
    }
}
