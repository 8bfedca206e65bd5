using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// Provinces and cities by their administrative codes (two digits each), read from
    /// StreamingAssets/locations.json, and the player's place from an IP-location service.
    /// </summary>
    public class LocationManager : MonoBehaviour
    {
        public const string LocationFileName = "locations.json";

        /// <summary>
        /// 省级代码 -> 省，按文件顺序
        /// </summary>
        public static Dictionary<int, Province> province_dic = new Dictionary<int, Province>();

        public IPLocation iPLocation;

        private void Awake()
        {
            province_dic = LoadProvinces(Path.Combine(Application.streamingAssetsPath, LocationFileName));
        }

        /// <summary>
        /// A missing or broken file is logged and gives an empty dictionary.
        /// </summary>
        public static Dictionary<int, Province> LoadProvinces(string path)
        {
            try
            {
                var json = File.ReadAllText(path);
                var dic = JsonConvert.DeserializeObject<Dictionary<int, Province>>(json);
                if (dic != null)
                {
                    return dic;
                }
            }
            catch (Exception e)
            {
                Debug.Log("地区数据读取失败: " + e.Message);
            }
            return new Dictionary<int, Province>();
        }
    }

    [Serializable]
    public class Province
    {
        public string province_name;
        /// <summary>
        /// 市级代码 -> 市名
        /// </summary>
        public Dictionary<int, string> city_dic = new Dictionary<int, string>();
    }

    /// <summary>
    /// Asks a web service at url where the caller is. The answer is JSON with a six-digit
    /// "adcode" (string or number), e.g. {"status":"1","adcode":"330100"}.
    /// </summary>
    [Serializable]
    public class IPLocation
    {
        public string url;
        public IPAddressData address = new IPAddressData();

        static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// Fills address.adcode and then calls back. On a failure it only logs and does not call
        /// back.
        /// </summary>
        public async void RefreshAddress(UnityAction callback)
        {
            string json = null;
            int adcode;
            try
            {
                json = await client.GetStringAsync(url);
                var token = JObject.Parse(json)["adcode"];
                if (token == null || !int.TryParse(token.ToString(), out adcode) || adcode < 100000 || adcode > 999999)
                {
                    Debug.Log("IP定位失败: " + json);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log("IP定位失败: " + e.Message);
                return;
            }

            address.adcode = adcode;
            callback?.Invoke();
        }
    }

    [Serializable]
    public class IPAddressData
    {
        /// <summary>
        /// 六位行政区划代码，如 330100
        /// </summary>
        public int adcode;
    }
}
