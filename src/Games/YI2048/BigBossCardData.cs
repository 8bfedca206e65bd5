using EvlaLio.SubGames.Sub2048;
using EvlaLio.UIEngine;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// Display data for one card. HandBookPanel selects it from customCardDatas using cardValue -
    /// 1.
    /// </summary>
    [Serializable]
    public class BigBossCardData
    {
        /// <summary>
        /// 描边贴图
        /// </summary>
        public Sprite icon_outline;
        /// <summary>
        /// 角色贴图
        /// </summary>
        public Sprite icon;
        /// <summary>
        /// 名字
        /// </summary>
        public string cardName;
        /// <summary>
        /// 颜色
        /// </summary>
        public Color color;
        /// <summary>
        /// 昵称
        /// </summary>
        public string nick;
        /// <summary>
        /// 性别 0男1女
        /// </summary>
        public int sex;
        /// <summary>
        /// 职务
        /// </summary>
        public string post;
    }


    /// <summary>
    /// Received form of card data. Color and icon are strings here, unlike the Color and Sprite
    /// fields of BigBossCardData.
    /// </summary>
    [Serializable]
    public class BigBossCardDataReceive
    {
        /// <summary>
        /// id exists only in this received form.
        /// </summary>
        public int id;
        /// <summary>
        /// 名字
        /// </summary>
        public string name;
        /// <summary>
        /// 颜色
        /// </summary>
        public string color;
        public string icon;
        /// <summary>
        /// 昵称
        /// </summary>
        public string nick;
        /// <summary>
        /// 性别 0男1女
        /// </summary>
        public int sex;
        /// <summary>
        /// 职务
        /// </summary>
        public string post;
    }

}
