/*
 * Pairs a template type number with the name of the type it maps to; the constructor sets both,
 * and both stay writable.
 */
namespace PeltaLin.Domain.Objects.Print
{
    public class LabelTemplateSpec
    {
        public LabelTemplateSpec(int specType, string typeValue)
        {
            SpecType = specType;
            SpecTypeValue = typeValue;
        }
        /// <summary>
        /// 模板类型
        /// </summary>
        public int SpecType { get; set; }
        /// <summary>
        /// 反射对应类型
        /// </summary>
        public string SpecTypeValue { get; set; }
    }
}
