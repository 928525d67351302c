/*
 * Serializable second-screen advert: title, type, file URL, optional order, an integer enabled
 * flag, and creation, start and end times.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    internal class SecondScreenAD
    {
        public long Uid { get; set; }

        public int UserId { get; set; }

        public string Title { get; set; }

        public int AdType { get; set; }

        public string FileUrl { get; set; }

        /// <summary>
        /// Nullable, so an advert without an order index can be told apart from index 0.
        /// </summary>
        public int? OrderIndex { get; set; }

        public int Enabled { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }
    }
}
