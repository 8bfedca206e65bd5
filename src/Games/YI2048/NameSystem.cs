/*
 * Builds random names from one NameStructType picked by weight. A random type_A part is joined to
 * a random type_B part from that same entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    public class NameSystem : MonoBehaviour
    {
        /// <summary>
        /// 名字是由部分【A+B】组成的
        /// </summary>
        public NameStructType[] nameTypes;


        public string GetRandomName()
        {
            List<int> values = new List<int>();
            foreach (var type in nameTypes)
            {
                // The weight is only the size of type_A, so an entry with more A parts is picked
                // more often.
                values.Add(type.type_A.Length);
            }
            var typeIndex = ExtendFun.GetRandomIndexByWeight(values);

            var resultA = ExtendFun.GetRandomItem(nameTypes[typeIndex].type_A);
            var resultB = ExtendFun.GetRandomItem(nameTypes[typeIndex].type_B);

            return resultA + resultB;

        }
    }

    [Serializable]
    public class NameStructType
    {
        /// <summary>
        /// 名字类型的组成部分，数量越多的几率越大，比如张某，可以随机出2个字到4个字
        /// </summary>
        public string[] type_A;

        /// <summary>
        /// 名字类型的组成部分，比如王老板、张的损友、宅男，可以随机
        /// </summary>
        public string[] type_B;

        
    }
}
