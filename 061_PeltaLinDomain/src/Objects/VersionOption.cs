/*
 * A serializable pairing of a version number string with int id, status and operation values.
 */
using System;
namespace PeltaLin.Domain.Objects
{

    [Serializable]
    public class VersionOption
    {
        public int Id { get; set; }
        public string VersionNumber { get; set; }
        public int Status { get; set; }
        public int Operation { get; set; }
    }
}
