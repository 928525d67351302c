using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request wrapper that carries an AppointmentModelSimpleInfos under its condition property.
    /// </summary>
    [Serializable]
    public class QueryAppointmentSimpleInfosRequestModel:BaseApiModel
    {
        public AppointmentModelSimpleInfos condition { get; set; }
    }
}
