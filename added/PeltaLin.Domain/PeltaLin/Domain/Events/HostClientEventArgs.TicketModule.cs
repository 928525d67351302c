namespace PeltaLin.Domain.Events
{
    public partial class HostClientEventArgs
    {
        /// <summary>
        /// The ticket group a request is about (ticket module's table restore, 063).
        /// </summary>
        public long GroupUid { get; set; }

        /// <summary>
        /// Set by the handler that took the request; Result and Message are its answer.
        /// </summary>
        public bool IsHandled { get; set; }

        public bool Result { get; set; }

        public string Message { get; set; }
    }
}
