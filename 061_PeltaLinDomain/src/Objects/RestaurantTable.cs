/*
 * Represents a restaurant table with its area uid, number, name, enable flag, timestamps and
 * optional seating settings. The static Create method builds an instance from a DataRow. It reads
 * required columns with GetValue into plain properties and optional columns with GetNullableValue
 * into the nullable properties. Clone returns a shallow copy of the whole object.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class RestaurantTable : System.ICloneable
    {
        private string number;
        private string name;
        private int enable;
        private DateTime createdDatetime;
        private DateTime updatedDatetime;
        private long uId;
        private long restaurantAreaUId;
        public string Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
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
        public int Enable
        {
            get
            {
                return this.enable;
            }
            set
            {
                this.enable = value;
            }
        }
        public DateTime CreatedDatetime
        {
            get
            {
                return this.createdDatetime;
            }
            set
            {
                this.createdDatetime = value;
            }
        }
        public DateTime UpdatedDatetime
        {
            get
            {
                return this.updatedDatetime;
            }
            set
            {
                this.updatedDatetime = value;
            }
        }
        public long UId
        {
            get
            {
                return this.uId;
            }
            set
            {
                this.uId = value;
            }
        }
        public long RestaurantAreaUId
        {
            get
            {
                return this.restaurantAreaUId;
            }
            set
            {
                this.restaurantAreaUId = value;
            }
        }

        /// <summary>
        /// This and the seating and type properties below are nullable, so null stays distinct from
        /// an explicit zero order, count or fee.
        /// </summary>
        public int? tableOrder { get; set; }

        public int? seatingQuantity { get; set; }
        public decimal? seatingFee { get; set; }
        public decimal? seatingMinFeeLimit { get; set; }

        public int? tableType { get; set; }

        /// <summary>
        /// Internal, so only code in the same assembly can build tables from rows. The string
        /// literals are the column names read, and renaming a property does not change them, so
        /// they must stay in step with the query that fills the row.
        /// </summary>
        internal static RestaurantTable Create(DataRow row)
        {
            return new RestaurantTable
            {
                UId = row.GetValue<long>("uId"),
                RestaurantAreaUId = row.GetValue<long>("restaurantAreaUId"),
                Number = row.GetValue<string>("number"),
                Name = row.GetValue<string>("name"),
                Enable = row.GetValue<int>("enable"),
                CreatedDatetime = row.GetValue<DateTime>("createdDatetime"),
                UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime"),
                tableOrder = row.GetNullableValue<int>("tableOrder"),
                seatingQuantity = row.GetNullableValue<int>("seatingQuantity"),

                tableType = row.GetNullableValue<int>("tableType"),

                seatingFee = row.GetNullableValue<decimal>("seatingFee"),
                //最低消费限制
                seatingMinFeeLimit = row.GetNullableValue<decimal>("seatingMinFeeLimit")
            };
        }

        /// <summary>
        /// MemberwiseClone copies every field, including auto-property backing fields. All fields
        /// are strings, value types or nullable value types, so the copy shares only immutable
        /// strings. Changing the copy's properties never affects the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
