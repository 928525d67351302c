using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Serializable pair of an image URL and a remark, with no logic of its own.
    /// </summary>
    [Serializable]
    public class AppointmentImageModel
    {
        public string imageUrl { get; set; }

        public string remark { get; set; }
    }
}
