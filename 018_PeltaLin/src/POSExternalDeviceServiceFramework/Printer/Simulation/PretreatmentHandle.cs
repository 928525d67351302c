using System.Collections;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Simulation
{
    /// <summary>
    /// Delegate that preprocesses a template string against a model, optional source and
    /// collection.
    /// </summary>
    public delegate string PretreatmentHandle(object model, string tpl, object source = null, IEnumerable sourceCollection = null);
}
