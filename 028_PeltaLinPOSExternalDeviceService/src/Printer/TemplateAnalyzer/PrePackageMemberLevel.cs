/*
 * Holds one member level's pricing line for a prepackaged item: the level name, quantity, unit,
 * member price and total amount. All are plain settable values, and the total is stored as given,
 * not computed here.
 */
using System.Windows;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class PrePackageMemberLevel
    {
        /// <summary>会员等级名称</summary>
        public string MemberLevelName { get; set; }

        /// <summary>会员数量</summary>
        public decimal MemberLevelQty { get; set; }

        /// <summary> 单位名称</summary>
        public string UnitName { get; set; }

        /// <summary>会员零售价</summary>
        public decimal MemberLevelPrice { get; set; }

        /// <summary>会员数量乘以会员零售价</summary>
        public decimal MemberLevelTotalAmount { get; set; }
    }
}
