namespace PeltaLin.HostExtension.Services
{
    /// <summary>Kinds of data a terminal uploads to the host (ForUploadDto.uploadType).</summary>
    public static class UploadType
    {
        /// <summary>The result of a SQL statement the host asked the terminal to run.</summary>
        public const int Sql = 1;
    }
}
