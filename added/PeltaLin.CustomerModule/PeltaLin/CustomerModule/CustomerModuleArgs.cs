namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// The module's state shared by its pages (written from CustomerLoseViewModel, which reads TraceId): the trace id
    /// the member pages opened for the current sale log under.
    /// </summary>
    public static class CustomerModuleArgs
    {
        public static long TraceId { get; set; }
    }
}
