/*
 * Splits a free-form Chinese address string into a country, a top-level region, a city and a
 * remaining detail part, and rebuilds a display string from those parts. Parse cuts the text at
 * the first 省 (or, for the listed municipalities, at 市) and at the next 市. It then classifies the
 * top-level part against three fixed name lists, and anything unmatched counts as a province. At
 * most one of the four region flags gets set, and that flag chooses the branch ToAddressString
 * uses. The stored region name is the list entry, so the suffix added there (市, 自治区, 特别行政区)
 * follows from the classification, not from the input text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PosTouch
{
    class ChineseAddress
    {
        /// <summary>
        /// Short forms used by IsMatch both for exact lookup and as prefix targets; after a match
        /// the list entry is stored, so input 广西 is kept as 广西壮族.
        /// </summary>
        private static readonly List<string> municipalities = new List<string>(new [] { "北京", "上海", "重庆", "天津" });
        private static readonly List<string> autonomousDistricts = new List<string>(new [] { "广西壮族", "西藏", "宁夏回族", "新疆维吾尔", "内蒙古" });
        private static readonly List<string> specialAdministrativeRegions = new List<string>(new [] { "澳门", "香港" });

        /// <summary>
        /// Set for a 海外 top-level part and also when that part starts with 中国; countryName then
        /// holds the text that ToAddressString writes first.
        /// </summary>
        public bool IsOversea { get; private set; }

        public string countryName { get; private set; }

        public bool IsProvince { get; private set; }

        public string Province { get; private set; }

        public bool IsMunicipality { get; private set; }

        public string Municipality { get; private set; }

        public bool IsAutonomousDistrict { get; private set; }

        public string AutonomousDistrict { get; private set; }

        public bool IsSpecialAdministrativeRegion { get; private set; }

        public string SpecialAdministrativeRegion { get; private set; }

        public string City { get; private set; }

        public string DetailAddress { get; private set; }

        /// <summary>
        /// Writes the country, then region parts from the first flag branch that applies, then
        /// DetailAddress. With municipalityToProvince set, a municipality goes through the province
        /// branch: its name is followed by 省 instead of 市, and the city gets 市 instead of 区.
        /// </summary>
        public string ToAddressString(bool municipalityToProvince = false)
        {
            var ret = new StringBuilder();
            if (IsOversea)
            {
                ret.Append(this.countryName);
            }

            if (IsProvince || (municipalityToProvince && IsMunicipality))
            {
                if (!string.IsNullOrEmpty(this.Province))
                {
                    ret.Append(this.Province);
                    ret.Append("省");
                }

                if (!string.IsNullOrEmpty(Municipality))
                {
                    ret.Append(this.Municipality);
                    ret.Append("省");
                }

                if (!string.IsNullOrEmpty(City))
                {
                    ret.Append(this.City);
                    ret.Append("市");
                }
            }
            else if (IsMunicipality)
            {
                ret.Append(this.Municipality);
                ret.Append("市");
                // Skips the city when it repeats the municipality: Parse of 北京市北京市东城区 gives
                // Municipality and City both 北京 and detail 东城区, so the output is 北京市东城区.
                if (this.Municipality != City && !string.IsNullOrEmpty(City))
                {
                    ret.Append(this.City);
                    // Substring test on a fixed text; of the four municipality names only 北京 and
                    // 上海 are found in it, so 重庆 and 天津 get 区/县.
                    if ("北京,上海".Contains(Municipality))
                    {
                        ret.Append("区");
                    }
                    else
                    {
                        ret.Append("区/县");
                    }
                }
            }
            else if (IsAutonomousDistrict)
            {
                ret.Append(this.AutonomousDistrict);
                ret.Append("自治区");
                ret.Append(this.City);
                ret.Append("市");
            }
            else if (IsSpecialAdministrativeRegion)
            {
                ret.Append(this.SpecialAdministrativeRegion);
                ret.Append("特别行政区");
                ret.Append(this.City);
            }
            ret.Append(this.DetailAddress);
            return ret.ToString();
        }

        /// <summary>
        /// Worked example: 广东省深圳市南山区 has 省 at index 2, so the province is 广东, the city is 深圳 (index
        /// 3 up to the 市 at 5) and the detail is 南山区. 广东 is in no list, so the result is a
        /// province. A null input throws at the first Replace.
        /// </summary>
        public static ChineseAddress Parse(string rawAddress)
        {
            // Collapses a doubled 省 so that the first 省 found ends the province name.
            var fixedAddress = rawAddress.Replace("省省", "省");
            string provinceString = null;
            string cityString = null;
            string districtString = null;
            var provinceIndex = fixedAddress.IndexOf("省");
            // With no 省, the first 市 ends the top-level part only when a municipality name appears
            // before it, as in 上海市浦东新区, where 上海 is at index 0 and 市 at 2.
            if (provinceIndex < 0 && municipalities.Exists(o => rawAddress.IndexOf(o) >= 0 && rawAddress.IndexOf(o) < rawAddress.IndexOf("市")))
            {
                provinceIndex = fixedAddress.IndexOf("市");
            }

            // A separator at index 0 is not used as a split point, so such text falls to the
            // city-only branch.
            if (provinceIndex > 0)
            {
                provinceString = fixedAddress.Substring(0, provinceIndex);
                var cityIndex = fixedAddress.IndexOf("市", provinceIndex + 1);
                if (cityIndex > 0)
                {
                    cityString = fixedAddress.Substring(provinceIndex + 1, cityIndex - provinceIndex - 1);
                    districtString = fixedAddress.Substring(cityIndex + 1, fixedAddress.Length - cityIndex - 1);
                }
                else
                {
                    districtString = fixedAddress.Substring(provinceIndex + 1, fixedAddress.Length - provinceIndex - 1);
                }
            }
            else
            {
                var cityIndex = fixedAddress.IndexOf("市");
                if (cityIndex > 0)
                {
                    cityString = fixedAddress.Substring(0, cityIndex);
                    districtString = fixedAddress.Substring(cityIndex + 1, fixedAddress.Length - cityIndex - 1);
                }
                else
                {
                    districtString = fixedAddress;
                }
            }

            var ret = new ChineseAddress();
            ret.DetailAddress = districtString;
            ret.City = cityString;
            // A leading 中国 is kept as the country and removed, so 中国广东 is then classified as 广东.
            if (provinceString?.StartsWith("中国") == true)
            {
                ret.countryName = "中国";
                ret.IsOversea = true;
                provinceString = provinceString.Substring(2);
            }

            string matchedItem;
            // For 海外, the text between 省 and 市 becomes the country and City is emptied.
            if (string.Equals(provinceString, "海外"))
            {
                ret.IsOversea = true;
                ret.countryName = cityString;
                ret.City = string.Empty;
            }
            else if (IsMatch(provinceString, municipalities, out matchedItem) || string.IsNullOrEmpty(provinceString) && IsMatch(cityString, municipalities, out matchedItem))
            {
                ret.IsMunicipality = true;
                ret.Municipality = matchedItem;
            }
            else if (IsMatch(provinceString, autonomousDistricts, out matchedItem) || string.IsNullOrEmpty(provinceString) && IsMatch(cityString, autonomousDistricts, out matchedItem))
            {
                ret.IsAutonomousDistrict = true;
                ret.AutonomousDistrict = matchedItem;
            }
            else if (IsMatch(provinceString, specialAdministrativeRegions, out matchedItem) || string.IsNullOrEmpty(provinceString) && IsMatch(cityString, specialAdministrativeRegions, out matchedItem))
            {
                ret.IsSpecialAdministrativeRegion = true;
                ret.SpecialAdministrativeRegion = matchedItem;
            }
            else
            {
                // Fallback for any unmatched or null top-level part: an address with neither 省 nor
                // 市 ends up with IsProvince true and Province null.
                ret.IsProvince = true;
                ret.Province = provinceString;
            }

            return ret;
        }

        /// <summary>
        /// Tries an exact match first, then the first entry that starts with the item, so 广西 yields
        /// 广西壮族; a null or empty item never matches and leaves matchedItem null.
        /// </summary>
        private static bool IsMatch(string item, List<string> container, out string matchedItem)
        {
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

            matchedItem = container.FirstOrDefault(it => it.StartsWith(item));
            return matchedItem != null;
        }
    }
}
