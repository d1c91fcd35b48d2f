/*
 * Shows one sprite per remaining fish: the first fishLeft of five sprites are active and the rest
 * are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelriRia
{
    public class FishLeftBoard : MonoBehaviour
    {
        public List<GameObject> fishSprites;
        
        public void SetFishLeft(int fishLeft)
        {
            // The loop is fixed at five, so fishSprites needs five entries. A value of 3 shows
            // indices 0–2, and 0 or less hides all of them.
            for (int i = 0; i < 5; i++)
            {
                if (i < fishLeft)
                {
                    fishSprites[i].SetActive(true);
                }
                else
                {
                    fishSprites[i].SetActive(false);
                }
            }
        }
    }
}
