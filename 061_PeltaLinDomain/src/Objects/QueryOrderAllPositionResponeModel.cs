/*
 * Holds a name and a telephone number plus three coordinate pairs: an unlabeled position, the
 * customer's position and the shop's position. Every coordinate is a string, so callers must parse
 * it before any arithmetic or comparison.
 */
namespace PeltaLin.Domain.Objects
{
    public class QueryOrderAllPositionResponeModel
    {
        public string name { get; set; }

        public string tel { get; set; }

        public string latitude { get; set; }

        public string longitude { get; set; }

        public string customerLatitude { get; set; }

        public string customerLongitude { get; set; }

        public string shopLatitude { get; set; }

        public string shopLongitude { get; set; }
    }
}
