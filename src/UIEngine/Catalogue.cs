using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.UIEngine
{
    /// <summary>
    /// Tab bar: clicking the button at index i selects tab i. The selected tab's button is made
    /// non-interactable to show it.
    /// </summary>
    public class Catalogue : MonoBehaviour
    {
        public List<Button> titles;
        public int currentTitleIndex;

        private void Awake()
        {
            for (int i = 0; i < titles.Count; i++)
            {
                var index = i;
                titles[i].onClick.AddListener(() => SelectTitle(index));
            }
            RefreshTitles();
        }

        /// <summary>
        /// 选中标签
        /// </summary>
        public void SelectTitle(int index)
        {
            currentTitleIndex = index;
            RefreshTitles();
        }

        void RefreshTitles()
        {
            for (int i = 0; i < titles.Count; i++)
            {
                titles[i].interactable = i != currentTitleIndex;
            }
        }
    }
}
