/*
 * Data shapes for producing a finished product from material items. ProductionProduct groups a
 * finished Product with its ProductionProductItem entries, and each of these carries a
 * ProductionProductUnitInfo for unit conversion. ProductionProductProduceRequestModel is the API
 * request for one production run, with the staff involved and a list of material requests.
 * Quantities appear throughout in both a chosen unit and a base unit.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ProductionProduct
    {
        public long Uid { get; set; }

        public long UserId { get; set; }

        public int ProductionType { get; set; }

        public int CostAccountingType { get; set; }

        public int IsModifyItemProduct { get; set; }

        public IList<ProductionProductItem> Items { get; set; }

        public Product Product { get; set; }

        public ProductionProductUnitInfo UnitInfo { get; set; }

        /// <summary>
        /// A stored flag that the code building the object sets; nothing in these types computes
        /// it.
        /// </summary>
        public bool HasMissingItemProducts { get; set; }
    }

    public class ProductionProductItem
    {
        /// <summary>
        /// Nullable, so an item with no quantity set can be told apart from one with zero.
        /// </summary>
        public decimal? ItemQuantity { get; set; }

        public Product Product { get; set; }

        public ProductionProductUnitInfo UnitInfo { get; set; }
    }

    public class ProductionProductUnitInfo
    {
        public long? UnitUid { get; set; }

        public long? BaseUnitUid { get; set; }

        public string UnitName { get; set; }

        public string BaseUnitName { get; set; }

        /// <summary>
        /// ExchangeQuantity and IsValid are stored values. IsValid is not derived from the other
        /// fields here.
        /// </summary>
        public decimal ExchangeQuantity { get; set; }

        public bool IsValid { get; set; }
    }

    public class ProductionProductProduceRequestModel : BaseApiModel
    {
        public long uid { get; set; }

        public long finishedProductUid { get; set; }

        public DateTime produceTime { get; set; }

        public long? finishedProductUnitUid { get; set; }

        public decimal finishedQuantity { get; set; }

        /// <summary>
        /// Each finished quantity is sent alongside its own unit uid: finishedQuantity with
        /// finishedProductUnitUid, and finishedBaseQuantity with finishedBaseProductUnitUid.
        /// </summary>
        public decimal finishedBaseQuantity { get; set; }

        public long? finishedBaseProductUnitUid { get; set; }

        public int costAccountingType { get; set; }

        public decimal substandardQuantity { get; set; }

        public string remark { get; set; }

        /// <summary>
        /// Each staff uid is nullable on its own, so any of the roles may be left unset.
        /// </summary>
        public ProductionProductProduceStaff produceStaff { get; set; }

        public IList<ProductionProductMaterialRequest> materials { get; set; }
    }

    public class ProductionProductProduceStaff
    {
        public long? cashierUid { get; set; }

        public long? guiderUid { get; set; }

        public long? producerUid { get; set; }

        public int operationStaffType { get; set; }
    }

    public class ProductionProductMaterialRequest
    {
        public long productUid { get; set; }

        public long? productUnitUid { get; set; }

        public decimal quantity { get; set; }

        /// <summary>
        /// Like the finished product, each material carries a quantity and a base quantity, each
        /// with its own unit uid.
        /// </summary>
        public decimal baseQuantity { get; set; }

        public long? baseProductUnitUid { get; set; }

        public decimal buyPrice { get; set; }

        public decimal totalBuyPrice { get; set; }

        public int joinBuyPriceCalculate { get; set; }
    }
}
