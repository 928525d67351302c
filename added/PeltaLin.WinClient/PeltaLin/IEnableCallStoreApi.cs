namespace PeltaLin
{
    /// <summary>
    /// Marks a class that calls the store API through the IBaseServicesExtensions methods.
    /// </summary>
    internal interface IEnableCallStoreApi
    {
    }
}
