/*
 * Serializable tag with an id, a name and a price; plain pass-through properties.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    public class Tag
    {
        private long id;
        /// <summary>
        /// Starts as an empty string, so `Name` never reads null until null is assigned.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// Decimal price with no range check; zero and negatives are stored as given.
        /// </summary>
        private decimal price;

        public Tag()
        {
        }

        public long Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public decimal Price
        {
            get
            {
                return this.price;
            }
            set
            {
                this.price = value;
            }
        }
    }
}
