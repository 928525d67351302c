using System;
using System.Collections.Generic;
using System.Text;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A multipart/form-data request body: text fields and files, each part opened by the
    /// Boundary line; PrepareFormData writes the closing boundary.
    /// </summary>
    public class MsMultiPartFormData : BaseApiModel
    {
        private readonly List<byte> formData = new List<byte>();
        private bool prepared;

        public MsMultiPartFormData()
        {
            Boundary = "----" + Guid.NewGuid().ToString("N");
        }

        public string Boundary { get; private set; }

        public IApiSignature ApiSignature { get; set; }

        public void AddFormField(string name, string value)
        {
            Append("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + value + "\r\n");
        }

        public void AddStreamFile(string name, string fileName, byte[] data)
        {
            Append("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"; filename=\"" + fileName
                + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            if (data != null)
            {
                formData.AddRange(data);
            }
            Append("\r\n");
        }

        /// <summary>
        /// Ends the body with the closing boundary; later calls change nothing.
        /// </summary>
        public void PrepareFormData()
        {
            if (prepared) return;
            Append("--" + Boundary + "--\r\n");
            prepared = true;
        }

        public List<byte> GetFormData()
        {
            PrepareFormData();
            return formData;
        }

        private void Append(string text)
        {
            formData.AddRange(Encoding.UTF8.GetBytes(text));
        }
    }
}
