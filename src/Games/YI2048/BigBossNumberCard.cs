/*
 * A number card that picks its displayed identity from the card manager's custom card data by its
 * value, then shows that icon, color and name on its board.
 */
using EvlaLio.SubGames.Sub2048;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    public class BigBossNumberCard : NumberCard
    {
        public BigBossCardData cardData;
        protected override void SwitchCustom()
        {
            if(showBoard)
                showBoard.valueString = this.string_value;
            var datas = GameManager.instance.cardManager.customCardDatas;
            ApplyCardData(datas[datas.GetCiycleIndex(mValue - 1)]);
        }
        void ApplyCardData(BigBossCardData cardData)
        {
            this.cardData = cardData;
            if (showBoard)
            {
                this.showBoard.sprite_icon = cardData.icon_outline;
                this.showBoard.mainColor = cardData.color;
                this.showBoard.cardName = cardData.cardName;
            }

            // The GameObject is named from the value and card name, for example "8 - " followed by
            // the name.
            this.name = mValue+" - "+cardData.cardName;
        }
    }
}
