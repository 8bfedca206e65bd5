/*
 * Keeps a row of Star instances sized to a maximum and lights the first ones up to a current
 * count.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
namespace EvlaLio.Games.YI2048
{
    public class StarGrid : MonoBehaviour
    {

        public List<Star> stars;
        public GameObject star_pre;
        public Transform star_grid;
        public int starCount, maxStarCount;
        public void SetStarCount(int currentCount, int maxCount)
        {
            // Shrinking rebuilds from scratch: with 5 stars and a max of 3, all 5 are destroyed
            // and 3 new ones created, so the list ends at maxCount.
            if (stars.Count > maxCount)
            {
                foreach (var star in stars)
                {
                    Destroy(star.gameObject);
                }
                stars.Clear();
            }
            if (stars.Count < maxCount)
            {
                int addCount = maxCount - stars.Count;
                for (int i = 0; i < addCount; i++)
                {
                    var star = Instantiate(star_pre, star_grid).GetComponent<Star>();
                    stars.Add(star);
                }
            }
            starCount = currentCount;
            maxStarCount = maxCount;
            // With currentCount 2, stars 0 and 1 light and the rest go gray.
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i]?.SetStar(i < currentCount);
            }
        }
        /// <summary>
        /// Relights existing stars without resizing the list or changing maxStarCount.
        /// </summary>
        public void SetStarCount_WithoutNotifcation( int count)
        {
            this.starCount = count;
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i]?.SetStar_WithoutNotifcation(i < count);
            }
        }
    }
}
