using System;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// POSTs files as multipart/form-data, one part per added file.
    /// </summary>
    public class FileUploadRequestSetting : RequestSetting
    {
        private readonly string url;
        private readonly HttpMsMultiPartFormContent form = new HttpMsMultiPartFormContent();

        public FileUploadRequestSetting(string url)
        {
            this.url = url;
            Method = "POST";
            ContentType = form.ContentType;
        }

        /// <summary>
        /// Adds a file part; name is both the form field name and the file name.
        /// </summary>
        public void AddFile(string name, byte[] buffer)
        {
            form.AddFile(name, name, buffer ?? new byte[0]);
        }

        public override bool GetContent(out byte[] buffer)
        {
            form.Initialize(null);
            buffer = form.GetBytes();
            return true;
        }

        public override Uri GetUri()
        {
            return new Uri(url);
        }
    }
}
