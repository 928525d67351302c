namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// new update log start request
    /// </summary>
    public class StartRecordUploadRequest
    {
        /// <summary>
        /// example:
        /// xx-xx-xx.zip
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// filt total file block count
        /// </summary>
        public int fileBlockCount { get; set; }

        /// <summary>
        /// file block size
        /// </summary>
        public int fileBlockSize { get; set; }

        /// <summary>
        /// file total size
        /// </summary>
        public int fileTotalSize { get; set; }
    }

    /// <summary>
    /// new update log start response
    /// </summary>
    public class StartRecordUploadResponse
    {
    }
}
