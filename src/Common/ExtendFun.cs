using System;
using System.Collections.Generic;

namespace EvlaLio
{
    /// <summary>
    /// Shared helpers: wrap-round indexing, random picks, alphabet counting, dictionary updates
    /// and the Chinese big-number text of the market value.
    /// </summary>
    public static class ExtendFun
    {
        #region 列表

        /// <summary>
        /// Wraps the index round the list, both ways: with 3 items, 3 gives 0 and -1 gives 2.
        /// An empty list gives -1.
        /// </summary>
        public static int GetCiycleIndex<T>(this IList<T> list, int index)
        {
            if (list == null || list.Count == 0)
            {
                return -1;
            }
            var count = list.Count;
            return (index % count + count) % count;
        }

        /// <summary>
        /// 循环取值，空列表返回默认值
        /// </summary>
        public static T GetCiycleItem<T>(this IList<T> list, int index)
        {
            var i = GetCiycleIndex(list, index);
            return i < 0 ? default(T) : list[i];
        }

        /// <summary>
        /// 随机取一项，空列表返回默认值
        /// </summary>
        public static T GetRandomItem<T>(this IList<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Draws an index in proportion to its weight: weights 3 and 1 give 0 three times as often
        /// as 1.
        /// </summary>
        public static int GetRandomIndexByWeight(List<int> weights)
        {
            var sum = 0;
            foreach (var w in weights)
            {
                sum += w;
            }
            var value = UnityEngine.Random.Range(0, sum);
            for (int i = 0; i < weights.Count; i++)
            {
                if (value < weights[i])
                {
                    return i;
                }
                value -= weights[i];
            }
            return weights.Count - 1;
        }

        #endregion

        #region 数字文本

        /// <summary>
        /// Bijective base 26: 1 is a, 26 is z, 27 is aa, 28 is ab. Zero or less gives "".
        /// </summary>
        public static string ToAlphabetNumber(this int n, bool upper = false)
        {
            var first = upper ? 'A' : 'a';
            var right = "";
            while (n > 0)
            {
                n--;
                right = (char)(first + n % 26) + right;
                n /= 26;
            }
            return right;
        }

        /// <summary>
        /// 中文大数单位，每四位一级
        /// </summary>
        static readonly string[] bigBossUnits =
            {"", "万", "亿", "兆", "京", "垓", "秭", "穰", "沟", "涧", "正", "载"};

        /// <summary>
        /// Text of value × 10^unit in four-digit Chinese units, the mantissa truncated to digits
        /// significant digits: 16384 gives "1.638万", (5, 8) gives "5亿". Past 载 the units
        /// compound, so 10^48 is "1万载". Works on the digit string, so unit may be large.
        /// </summary>
        public static string ToBigBossString(this int value, int unit, int digits)
        {
            if (value == 0)
            {
                return "0";
            }
            var sign = value < 0 ? "-" : "";
            var s = Math.Abs((long)value).ToString();

            // 整数位数与所在单位级
            long intLen = s.Length + (long)unit;
            long group = intLen > 0 ? (intLen - 1) / 4 : 0;
            var k = (int)(intLen - group * 4);

            // 有效数字，不足补零，截断不进位
            var sig = s.Length >= digits ? s.Substring(0, digits) : s + new string('0', digits - s.Length);

            string intPart;
            string fracPart;
            if (k <= 0)
            {
                intPart = "0";
                fracPart = new string('0', -k) + sig;
            }
            else if (k >= digits)
            {
                intPart = sig + new string('0', k - digits);
                fracPart = "";
            }
            else
            {
                intPart = sig.Substring(0, k);
                fracPart = sig.Substring(k);
            }

            fracPart = fracPart.TrimEnd('0');
            var number = fracPart.Length > 0 ? intPart + "." + fracPart : intPart;
            return sign + number + GetBigBossUnitName(group);
        }

        static string GetBigBossUnitName(long group)
        {
            var last = bigBossUnits.Length - 1;
            var tail = "";
            while (group > last)
            {
                group -= last;
                tail += bigBossUnits[last];
            }
            return bigBossUnits[group] + tail;
        }

        #endregion

        #region 字典

        /// <summary>
        /// 添加或替换一项
        /// </summary>
        public static void Update<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, TValue value)
        {
            dic[key] = value;
        }

        /// <summary>
        /// 添加或替换另一个字典的每一项
        /// </summary>
        public static void Update<TKey, TValue>(this Dictionary<TKey, TValue> dic, Dictionary<TKey, TValue> other)
        {
            foreach (var item in other)
            {
                dic[item.Key] = item.Value;
            }
        }

        #endregion
    }
}
