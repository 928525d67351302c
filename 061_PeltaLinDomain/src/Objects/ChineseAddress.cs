/*
 * Splits a free-form Chinese address into a region part, a city and a remaining detail, then
 * rebuilds a display string from those parts. Parse cuts the text at the first 省, or at the first
 * 市 for a leading municipality name. It takes the city up to the next 市 and keeps the rest as
 * detail. It then classifies the region part against three fixed name lists through IsMatch and
 * sets one flag with its name. ToAddressString reads those flags to choose which suffixes to
 * append. The setters are private, and Parse is what fills them.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public class ChineseAddress
    {
        /// <summary>
        /// 直辖市
        /// </summary>
        private static readonly List<string> municipalities = new List<string> { "北京", "上海", "重庆", "天津" };
        /// <summary>
        /// 自治区
        /// </summary>
        private static readonly List<string> autonomousDistricts = new List<string> { "广西壮族", "西藏", "宁夏回族", "新疆维吾尔", "内蒙古" };
        /// <summary>
        /// 特别行政区
        /// </summary>
        private static readonly List<string> specialAdministrativeRegions = new List<string> { "澳门", "香港" };

        /// <summary>
        /// 是否为海外地址
        /// </summary>
        public bool IsOversea { get; private set; }
        /// <summary>
        /// 海外国家名称
        /// </summary>
        public string countryName { get; private set; }
        /// <summary>
        /// 是否为省份地址
        /// </summary>
        public bool IsProvince { get; private set; }
        /// <summary>
        /// 省名字
        /// </summary>
        public string Province { get; private set; }
        /// <summary>
        /// 是否为直辖市
        /// </summary>
        public bool IsMunicipality { get; private set; }
        /// <summary>
        /// 直辖市名字
        /// </summary>
        public string Municipality { get; private set; }
        /// <summary>
        /// 是否为自治区
        /// </summary>
        public bool IsAutonomousDistrict { get; private set; }
        /// <summary>
        /// 自治区名字
        /// </summary>
        public string AutonomousDistrict { get; private set; }
        /// <summary>
        /// 是否为特别行政区
        /// </summary>
        public bool IsSpecialAdministrativeRegion { get; private set; }
        /// <summary>
        /// 特别行政区名字
        /// </summary>
        public string SpecialAdministrativeRegion { get; private set; }
        /// <summary>
        /// 市名字
        /// </summary>
        public string City { get; private set; }
        /// <summary>
        /// 详细地址
        /// </summary>
        public string DetailAddress { get; private set; }

        /// <summary>
        /// Output follows the flag Parse set. For example, a parsed 广西省南宁市X prints as 广西壮族自治区南宁市X,
        /// with the full list name in place of the typed prefix.
        /// </summary>
        public string ToAddressString(bool municipalityToProvince = false)
        {
            var addressBuider = new System.Text.StringBuilder();

            // An address that Parse found with a leading 中国 also takes this path, so that prefix
            // is printed back first.
            if (IsOversea)
            {
                addressBuider.Append(countryName);
            }

            // With municipalityToProvince set, a municipality is rendered in province style: 北京
            // with detail X gives 北京省X. Without the flag, the next branch gives 北京市X.
            if (IsProvince || (municipalityToProvince && IsMunicipality))
            {
                if (!string.IsNullOrEmpty(Province))
                {
                    addressBuider.Append(Province);
                    addressBuider.Append("省");
                }

                if (!string.IsNullOrEmpty(Municipality))
                {
                    addressBuider.Append(Municipality);
                    addressBuider.Append("省");
                }

                if (!string.IsNullOrEmpty(City))
                {
                    addressBuider.Append(City);
                    addressBuider.Append("市");
                }
            }
            else if (IsMunicipality)
            {
                addressBuider.Append(Municipality);
                addressBuider.Append("市");
                // City is skipped when it is empty or equal to the municipality name, which avoids
                // output such as 北京市北京区.
                if (Municipality != City && !string.IsNullOrEmpty(City))
                {
                    addressBuider.Append(City);
                    // This is a substring test on a fixed string: 北京 and 上海 get 区, and the other
                    // two listed municipalities get 区/县.
                    if ("北京,上海".Contains(Municipality))
                        addressBuider.Append("区");
                    else
                        addressBuider.Append("区/县");
                }
            }
            else if (IsAutonomousDistrict)
            {
                // As in the branches above, the "市" suffix is only added when City is present.
                addressBuider.Append(AutonomousDistrict);
                addressBuider.Append("自治区");
                if (!string.IsNullOrEmpty(City))
                {
                    addressBuider.Append(City);
                    addressBuider.Append("市");
                }
            }
            else if (IsSpecialAdministrativeRegion)
            {
                addressBuider.Append(SpecialAdministrativeRegion);
                addressBuider.Append("特别行政区");
                // City is appended without a suffix, and a null City appends nothing.
                addressBuider.Append(City);
            }

            // Detail is appended after whichever branch ran. A null detail appends nothing.
            addressBuider.Append(DetailAddress);

            return addressBuider.ToString();
        }

        /// <summary>
        /// 解析地址
        /// </summary>
        /// <param name="rawAddress"></param>
        public static ChineseAddress Parse(string rawAddress)
        {
            // Collapses a doubled 省 so the city segment cut below does not begin with a stray 省.
            string sAddress = rawAddress.Replace("省省", "省");
            string sProvince = null;
            string sCity = null;
            string sDetailAddress = null;
            int cut_number = sAddress.IndexOf("省");
            // Without 省, the cut moves to 市 when a municipality name appears before the first 市.
            // For example, 北京市朝阳区X cuts at index 2, giving region 北京, and with no later 市 the
            // detail is 朝阳区X.
            if (cut_number < 0 && municipalities.Exists(o => rawAddress.IndexOf(o) >= 0 && rawAddress.IndexOf(o) < rawAddress.IndexOf("市")))
            {
                cut_number = sAddress.IndexOf("市");
            }

            // A cut at index 0 leaves no region text, so it is handled like no cut.
            if (cut_number > 0)
            {
                sProvince = sAddress.Substring(0, cut_number);
                var cut_number_2 = sAddress.IndexOf("市", cut_number + 1);
                if (cut_number_2 > 0)
                {
                    // Tracing 广东省深圳市南山区X: the cut at 2 gives region 广东, and the next 市 at 5 gives
                    // city Substring(3, 2) = 深圳 with detail 南山区X.
                    sCity = sAddress.Substring(cut_number + 1, cut_number_2 - cut_number - 1);
                    sDetailAddress = sAddress.Substring(cut_number_2 + 1, sAddress.Length - cut_number_2 - 1);

                }
                else
                    sDetailAddress = sAddress.Substring(cut_number + 1, sAddress.Length - cut_number - 1);
            }
            else
            {
                // With no region found, 深圳市南山区 gives city 深圳 and detail 南山区. Text without any 市
                // becomes detail only.
                var cut_number_2 = sAddress.IndexOf("市");
                if (cut_number_2 > 0)
                {
                    sCity = sAddress.Substring(0, cut_number_2);
                    sDetailAddress = sAddress.Substring(cut_number_2 + 1, sAddress.Length - cut_number_2 - 1);
                }
                else
                    sDetailAddress = sAddress;
            }

            ChineseAddress addressObject = new ChineseAddress()
            {
                DetailAddress = sDetailAddress,
                City = sCity,
            };

            string matchedItem = null;

            // A leading 中国 is stripped from the region and recorded as the country with IsOversea
            // set, so 中国广东省 still classifies as province 广东.
            if (sProvince?.StartsWith("中国") == true)
            {
                addressObject.countryName = "中国";
                addressObject.IsOversea = true;
                sProvince = sProvince.Substring(2);
            }

            // For region 海外, the city segment holds the country name and City is emptied. No
            // region flag is set, so ToAddressString prints the country and then the detail.
            if (string.Equals(sProvince, "海外"))
            {
                addressObject.IsOversea = true;
                addressObject.countryName = sCity;
                addressObject.City = string.Empty;
            }
            else if (IsMatch(sProvince, municipalities, out matchedItem) || (string.IsNullOrEmpty(sProvince) && IsMatch(sCity, municipalities, out matchedItem)))
            {
                addressObject.IsMunicipality = true;
                addressObject.Municipality = matchedItem;
            }
            else if (IsMatch(sProvince, autonomousDistricts, out matchedItem) || (string.IsNullOrEmpty(sProvince) && IsMatch(sCity, autonomousDistricts, out matchedItem)))
            {
                addressObject.IsAutonomousDistrict = true;
                addressObject.AutonomousDistrict = matchedItem;
            }
            else if (IsMatch(sProvince, specialAdministrativeRegions, out matchedItem) || (string.IsNullOrEmpty(sProvince) && IsMatch(sCity, specialAdministrativeRegions, out matchedItem)))
            {
                addressObject.IsSpecialAdministrativeRegion = true;
                addressObject.SpecialAdministrativeRegion = matchedItem;
            }
            else
            {
                // Anything unmatched falls back to province even when Province is null, as with
                // 深圳市南山区, which then prints only city and detail.
                addressObject.IsProvince = true;
                addressObject.Province = sProvince;
            }

            return addressObject;
        }

        /// <summary>
        /// 是否存在匹配
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <param name="matchedItem"></param>
        /// <returns></returns>
        private static bool IsMatch(string item, List<string> container, out string matchedItem)
        {
            // This check is needed because every string starts with the empty string, so an empty
            // item would otherwise match the first list entry below.
            if (string.IsNullOrEmpty(item))
            {
                matchedItem = null;
                return false;
            }
            if (container.Contains(item))
            {
                matchedItem = item;
                return true;
            }

            // A prefix match lets a short form hit the full name: 广西 returns 广西壮族. The first entry
            // in list order wins.
            matchedItem = container.FirstOrDefault(it => it.StartsWith(item));
            return matchedItem != null;
        }
    }
}
