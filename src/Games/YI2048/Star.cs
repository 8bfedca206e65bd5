/*
 * Toggles a star between its highlighted and gray objects, so one shows when both are set; both
 * methods behave identically and skip whichever object is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
namespace EvlaLio.Games.YI2048
{
    public class Star : MonoBehaviour
    {
        public Image img_icon;
        public GameObject high;
        public GameObject gray;

        public void SetStar(bool active)
        {
            if(high)
                high.SetActive(active);
            if(gray)
                gray.SetActive(!active);
        }
        public void SetStar_WithoutNotifcation(bool active)
        {
            if(high)
            high.SetActive(active);
            if(gray)
            gray.SetActive(!active);
        }
    }
}
