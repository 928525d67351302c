/*
 * Collects the public static transaction fields below into one string by reading each property
 * through reflection and appending its value with no separator. Because the fields are static,
 * every instance shares one set of values, so callers set them before calling GetAllElement, and
 * the instance passed in only supplies the type.
 */
using System.Text;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Reflection;

namespace PosTouch
{
    [Serializable]
    class UmsData
    {
        /// <summary>
        /// APP类型
        /// </summary>
        public static string AppType { get; set; }
        /// <summary>
        /// UMSPOS编号;
        /// </summary>
        public static string PosId { get; set; }
        /// <summary>
        /// 操作员号
        /// </summary>
        public static string OperId { get; set; }
        /// <summary>
        /// 交易类型
        /// </summary>
        public static string TransType { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public static string Amount { get; set; }
        /// <summary>
        /// 原交易日期
        /// </summary>
        public static string OldDate { get; set; }
        /// <summary>
        /// 原交易参考号 12byte
        /// </summary>
        public static string OldRefNo { get; set; }
        /// <summary>
        /// 原交易跟踪号6byte
        /// </summary>
        public static string OldTraceNo { get; set; }
        /// <summary>
        /// 主账号明文域尾余数远端校验 4byte 
        /// </summary>
        public static string LRC { get; set; }

        /// <summary>
        /// 二维码 32byte
        /// </summary>
        public static string QRCode { get; set; }

        /// <summary>
        /// 调用银联接口读取银联终端时，需要填写的参数
        /// </summary>
        public string GetAllElement(UmsData umsdata)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                Type type = umsdata.GetType();
                Activator.CreateInstance(type);
                // GetValue with a null target works because these properties are static; a null
                // value appends nothing, so fixed-width fields such as the 12-byte reference
                // number must already be padded.
                PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Static);
                foreach (PropertyInfo propertyInfo in properties)
                {
                    sb.Append(propertyInfo.GetValue(null, null));
                }
            }
            catch (Exception ex)
            {
                // A null umsdata fails at GetType and ends here, returning an empty string; other
                // failures return what was appended so far.
                LoggerFactory.GetLogger().ErrorAsync("构造银联交易数据时出错：" + ex.Message);
            }



            return sb.ToString();
        }
    }
}
