using System;
using System.Collections.Generic;

namespace EvlaLio.FactorySystem
{
    /// <summary>
    /// 节点的一个物品口
    /// </summary>
    [Serializable]
    public class FactoryNodeInterface
    {
        public ItemDatas itemDatas;
    }

    /// <summary>
    /// Items held in a slot. As a bool it is false when null or empty, true when it holds items.
    /// </summary>
    [Serializable]
    public class ItemDatas
    {
        public List<string> items = new List<string>();

        public static implicit operator bool(ItemDatas datas)
        {
            return !ReferenceEquals(datas, null) && datas.items != null && datas.items.Count > 0;
        }
    }
}
