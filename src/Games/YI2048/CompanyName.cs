using System;
using Newtonsoft.Json;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// The company's name and seat. Only the name and the two codes are saved; the place names
    /// are looked up in LocationManager.province_dic.
    /// </summary>
    [Serializable]
    public class CompanyName
    {
        public string mName;
        /// <summary>
        /// 省级代码，如 33
        /// </summary>
        public int province;
        /// <summary>
        /// 市级代码，如 1
        /// </summary>
        public int city;

        [JsonIgnore]
        public Province pv
        {
            get
            {
                LocationManager.province_dic.TryGetValue(province, out var data);
                return data;
            }
        }

        [JsonIgnore]
        public string string_pv
        {
            get
            {
                return pv?.province_name ?? "";
            }
        }

        [JsonIgnore]
        public string string_ct
        {
            get
            {
                string name = null;
                pv?.city_dic.TryGetValue(city, out name);
                return name ?? "";
            }
        }

        /// <summary>
        /// 公司全称，如 杭州市某某有限公司
        /// </summary>
        public override string ToString()
        {
            return string_ct + mName + "有限公司";
        }
    }
}
