/*
 * Shows one handbook entry either unlocked, with the card's icon, name, value and level text, or
 * locked, with a blacked-out icon and question marks.
 */
using EvlaLio.SubGames.Sub2048;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace EvlaLio.Games.YI2048
{
    public class HandBookCell : MonoBehaviour
    {
        public BigBossCardData cardData;
        public Image icon;
        public TMP_Text text_name;
        public TMP_Text text_value;
        public TMP_Text text_level;
        public bool _isUnlocked;
        public int cardValue;
        public int level;
        /// <summary>
        /// Built from cardValue, not level: a cardValue of 8 shows as "p8".
        /// </summary>
        public string string_level => "p" + cardValue;
        public string string_value;
        public UnityEvent evt_OnUnlocked;
        public UnityEvent<bool> evt_isUnlockChanged;
        public UnityEvent<bool> evt_isUnlockChanged_Instance;
        public bool isUnlocked
        {
            get => _isUnlocked;
            set
            {
                _isUnlocked = value;
                ShowUnlock(_isUnlocked);
                evt_isUnlockChanged.Invoke(value);
            }
        }
        /// <summary>
        /// Applies the same display as the isUnlocked setter but raises
        /// evt_isUnlockChanged_Instance instead of evt_isUnlockChanged, so listeners of the latter
        /// are not told.
        /// </summary>
        public void SetValueWithoutNotify(bool value)
        {
            _isUnlocked = value;
            ShowUnlock(_isUnlocked);
            evt_isUnlockChanged_Instance.Invoke(value);
        }
        public void ShowUnlock()
        {
            ShowUnlock(isUnlocked);
        }
        public void ShowUnlock(bool value)
        {
            icon.color = value ? Color.white : Color.black;
            // cardData must be assigned for an unlocked display, since its name is read.
            text_name.text = value ? cardData.cardName : "???";
            text_value.text = value ? string_value : "???";
            text_level.text = value ? string_level : "??";
        }
    }
}
