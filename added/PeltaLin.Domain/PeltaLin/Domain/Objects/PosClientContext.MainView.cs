namespace PeltaLin.Domain.Objects
{
    public static partial class PosClientContext
    {
        /// <summary>
        /// The main selling view the till shows now (UnKnow until a main view sets it).
        /// </summary>
        public static MainViewType CurrentMainViewType { get; set; }
    }
}
