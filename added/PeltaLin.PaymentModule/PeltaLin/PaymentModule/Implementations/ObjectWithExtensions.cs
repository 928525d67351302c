using System;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// <c>obj.With(o => ...)</c>: runs the action on the object and returns it (held in no part; named by
    /// AggregateThirdPayMultipleCardPackage, which sets a progress step's Sender this way).
    /// </summary>
    internal static class ObjectWithExtensions
    {
        public static T With<T>(this T obj, Action<T> action)
        {
            action?.Invoke(obj);
            return obj;
        }
    }
}
