using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    /// <summary>
    /// Marked serializable; property names follow the price tag specification, so renaming them
    /// changes the exchanged field names.
    /// </summary>
    [Serializable]
    public class ElectronicPriceTagItem
    {
        /// <summary>
        /// 物料编号（长度必填49位。前2位为分类，需要与基础信息中的分类编号一致。）
        /// </summary>
        public string sku { get; set; }

        /// <summary>
        /// 品名
        /// </summary>
        public string itemName { get; set; }

        /// <summary>
        /// 吊牌价
        /// </summary>
        public decimal price1 { get; set; }

        /// <summary>
        /// EAN码
        /// </summary>
        public string ean { get; set; }

        /// <summary>
        /// 规格（整百支分）
        /// </summary>
        public string specification { get; set; }

        /// <summary>
        /// 类别代码
        /// </summary>
        public long level1CategoryCode { get; set; }

        /// <summary>
        /// 类别名
        /// </summary>
        public string level1CategoryName { get; set; }

        /// <summary>
        /// 单位(如千克、斤、件、外箱)
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 促销价或会员价(促销 ，显示标识：“促销价”)
        /// </summary>
        public decimal price2 { get; set; }

        /// <summary>
        /// 预留字段(显示标识“划线价”)
        /// </summary>
        public decimal price3 { get; set; }

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string supprlierCode { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string supplierName { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public string storageLife { get; set; }

        /// <summary>
        /// 简称
        /// </summary>
        public string itemShortName { get; set; }

        /// <summary>
        /// 生鲜码
        /// </summary>
        public string freshItemCode { get; set; }

        /// <summary>
        /// 状态(正常、缺货等状态，缺货时在标签上标识)
        /// </summary>
        public string itemStatus { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string brand { get; set; }

        /// <summary>
        /// 销售方式
        /// </summary>
        public string saleMode { get; set; }

        /// <summary>
        /// 商品产地
        /// </summary>
        public string placeOfOrigin { get; set; }

        /// <summary>
        /// 二维码信息
        /// </summary>
        public string qrcode { get; set; }

        /// <summary>
        /// 包装规格
        /// </summary>
        public int packSize { get; set; }

        /// <summary>
        /// 产品等级
        /// </summary>
        public string grade { get; set; }

        /// <summary>
        /// 商品描述
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 二级分类编码
        /// </summary>
        public long level2CategoryCode { get; set; }

        /// <summary>
        /// 二级分类名称
        /// </summary>
        public string level2CategoryName { get; set; }

        /// <summary>
        /// 三级分类编码
        /// </summary>
        public long level3CategoryCode { get; set; }

        /// <summary>
        /// 三级分类名
        /// </summary>
        public string level3CategoryName { get; set; }

        /// <summary>
        /// 四级分类编码
        /// </summary>
        public long level4CategoryCode { get; set; }

        /// <summary>
        /// 四级分类名
        /// </summary>
        public string level4CategoryName { get; set; }

        /// <summary>
        /// 五级分类编码
        /// </summary>
        public long level5CategoryCode { get; set; }

        /// <summary>
        /// 五级分类名
        /// </summary>
        public string level5CategoryName { get; set; }

        /// <summary>
        /// 监督单位
        /// </summary>
        public string supevisedBy { get; set; }

        /// <summary>
        /// 监督部门联系电话
        /// </summary>
        public string supevisionHotline { get; set; }

        /// <summary>
        /// 物价员
        /// </summary>
        public string pricingStaff { get; set; }

        /// <summary>
        /// 价格2描述
        /// </summary>
        public string price2Description { get; set; }

        /// <summary>
        /// 预留字段(显示标识“划线价”)
        /// </summary>
        public string price3Description { get; set; }

        /// <summary>
        /// 价格4
        /// </summary>
        public decimal price4 { get; set; }

        /// <summary>
        /// 价格4描述
        /// </summary>
        public string price4Description { get; set; }

        /// <summary>
        /// 价格5
        /// </summary>
        public decimal price5 { get; set; }

        /// <summary>
        /// 价格5描述
        /// </summary>
        public string price5Description { get; set; }

        /// <summary>
        /// 价格6
        /// </summary>
        public decimal price6 { get; set; }

        /// <summary>
        /// 价格6描述
        /// </summary>
        public string price6Description { get; set; }

        /// <summary>
        /// 促销原因
        /// </summary>
        public string promoReason { get; set; }

        /// <summary>
        /// 库存
        /// </summary>
        public decimal inventory { get; set; }

        /// <summary>
        /// 安全库存
        /// </summary>
        public decimal safetyStock { get; set; }

        /// <summary>
        /// 动销天数
        /// </summary>
        public decimal dms { get; set; }

        /// <summary>
        /// 今日销量
        /// </summary>
        public decimal todaySalesQty { get; set; }

        /// <summary>
        /// 累计销量
        /// </summary>
        public decimal cumulatedSalesQty { get; set; }

        /// <summary>
        /// 货架库存
        /// </summary>
        public decimal shelfQty { get; set; }

        /// <summary>
        /// 货架编码
        /// </summary>
        public string shelfCode { get; set; }

        /// <summary>
        /// 货架层
        /// </summary>
        public string shelfTier { get; set; }

        /// <summary>
        /// 货架列
        /// </summary>
        public string shelfColumn { get; set; }

        /// <summary>
        /// 展示位置
        /// </summary>
        public string displayLocation { get; set; }

        /// <summary>
        /// 在订量
        /// </summary>
        public decimal onOrderQty { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public int shelfLife { get; set; }

        /// <summary>
        /// 配料表
        /// </summary>
        public string ingredientTable { get; set; }

        /// <summary>
        /// 生产商
        /// </summary>
        public string manufacturer { get; set; }

        /// <summary>
        /// 生产商地址
        /// </summary>
        public string manufacturerAddress { get; set; }

        /// <summary>
        /// 会员积分
        /// </summary>
        public decimal memberPoints { get; set; }

        //////////////////////////////////////////////////以上保留字与电子标签规范对应//////////下方为自定义的保留字，对应价签保留字(有字母后缀的字段)///////////////

        public string rsrvTxt1 { get; set; }

        public string rsrvTxt2 { get; set; }

        public string rsrvTxt3 { get; set; }

        public string rsrvTxt4 { get; set; }

        public string rsrvTxt5 { get; set; }

        /// <summary>
        /// The five decimal reserved fields default to 0, so an unset value cannot be told from a
        /// real 0.
        /// </summary>
        public decimal rsrvDec1 { get; set; }
        public decimal rsrvDec2 { get; set; }
        public decimal rsrvDec3 { get; set; }
        public decimal rsrvDec4 { get; set; }
        public decimal rsrvDec5 { get; set; }

        /// <summary>
        /// The five int reserved fields also default to 0.
        /// </summary>
        public int rsrvInt1 { get; set; }

        public int rsrvInt2 { get; set; }

        public int rsrvInt3 { get; set; }

        public int rsrvInt4 { get; set; }

        public int rsrvInt5 { get; set; }

        /// <summary>
        /// Kept as a string; any binary content must be encoded as text by the caller.
        /// </summary>
        public string rsrvBlob { get; set; }
    }
}
