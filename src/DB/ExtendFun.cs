/*
 * Thin wrappers over Newtonsoft.Json's JsonConvert, so save code writes and reads objects with
 * default settings through one place.
 */
using Newtonsoft.Json;

namespace EvlaLio.DB
{
    /// <summary>
    /// JSON save and load through Newtonsoft.Json.
    /// </summary>
    public static class ExtendFun
    {
        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
