/*
 * Holds appointment data, including products and extData, plus three computed read-only properties
 * that supply display names. productNames and guiderName resolve repositories from
 * ObjectsContainer and query them on every read, so the container must be set up before those
 * getters run. petName queries nothing: it falls back to parsing the extData JSON.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CancelAppointmentModel
    {
        public DateTime? beginDateTime { get; set; }
        public long beReservedorUid { get; set; }
        public DateTime? createdDatetime { get; set; }
        public string customerName { get; set; }
        public string customerTel { get; set; }
        public long customerUid { get; set; }
        public long customerUserId { get; set; }
        public DateTime? endDateTime { get; set; }
        public long id { get; set; }
        public string remarks { get; set; }
        public int status { get; set; }
        public long uid { get; set; }
        public DateTime? updateDateTime { get; set; }
        public long userId { get; set; }
        public List<AppointmentProduct> products { get; set; }
        public string appointmentNo { get; set; }
        public string serviceObjectName { get; set; }
        /// <summary>
        /// A long here, while AppointmentModel declares serviceObjectEntityKey as a string.
        /// </summary>
        public long serviceObjectEntityKey { get; set; }
        public string extData { get; set; }

        // 通过 产品 Friend获取出该预约商品的 产品信息  感觉在Model层进行处理不好。。照抄 
        public string productNames
        {
            // Fetches all products in one call by productUid and joins their names with commas,
            // adding "-" plus attribute6 when that is non-empty. For example, Bath (attribute6
            // "Large") and Trim (empty) give "Bath-Large,Trim".
            get {
                var iproductRepository = ObjectsContainer.GetObject<IProductRepository>();
                var products = iproductRepository.GetPoductListByUids(this.products?.Select(o => o.productUid));
                return string.Join(",", products?.Select(o => o.name + (string.IsNullOrEmpty(o.attribute6) ? "" : "-" + o.attribute6)).ToArray());
            }
        }
        /// <summary>
        /// 临时加的属性 list查询与getMode查询 返回结果不同 统一
        /// </summary>
        public string guiderName {
            // Looks up the guider by beReservedorUid on each read; returns "-" when none is found
            // or its Name is null.
            get {
                var iGuiderRepository = ObjectsContainer.GetObject<IGuiderRepository>();
                var items = iGuiderRepository.GetGuiderByUId(this.beReservedorUid);
                return items?.Name??"-";
            }
        }
        /// <summary>
        /// 临时加的属性 list查询与getMode查询 返回结果不同 统一
        /// </summary>
        public string petName
        {
            // A parsed object without a petName returns null, not "-".
            get {
                if (!string.IsNullOrEmpty(this.serviceObjectName))
                {
                    return this.serviceObjectName;
                }
                else
                {
                    var result= JsonHelper.ToObject<PetModelForWeChat>(extData);
                    if (result!= null)
                    {
                        return result.petName;
                    }
                    else
                    {
                        return "-";
                    }
                }
             
            }
        }

        public long? appointmentType { get; set; }
    }
    /// <summary>
    /// Typed shape for the pet JSON read by petName; petUid, petType and serviceUid are numbers
    /// here, whereas AppointmentExtDataModel keeps them as strings.
    /// </summary>
    public class PetModelForWeChat {
        public string petName { get; set; }
        public long petUid { get; set; }
        public int petType { get; set; }
        public string service { get; set; }
        public long serviceUid { get; set; }
      }
}
