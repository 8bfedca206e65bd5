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
            var path = Path.Combine(Application.streamingAssetsPath, LocationFileName);
            province_dic = JsonConvert.DeserializeObject<Dictionary<int, Province>>(File.ReadAllText(path));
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
            try
            {
                var json = await client.GetStringAsync(url);
                address.adcode = int.Parse(JObject.Parse(json)["adcode"].ToString());
            }
            catch (Exception e)
            {
                Debug.Log("IP定位失败: " + e.Message);
                return;
            }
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
