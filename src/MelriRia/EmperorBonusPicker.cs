/*
 * In Awake, picks one of the two bonus prefab names at random and instantiates that bonus. Because
 * the upper bound of the integer Random.Range is exclusive, the index is 0 or 1. StartBonus passes
 * the call to that bonus and then destroys this picker; the chosen bonus is a separate object.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class EmperorBonusPicker : AbstractBonus
    {
        private static readonly string[] BONUSE_PREFAB_NAMES = {
            "bonus_gameshow",
            "bonus_fishing"
        };
        
		private AbstractBonus mBonus;

		void Awake ()
		{
            var prefab = ResourceManager.sharedManager.LoadPrefab(BONUSE_PREFAB_NAMES[UnityEngine.Random.Range(0, BONUSE_PREFAB_NAMES.Length)], resourceRequestTag);
			mBonus = GameObject.Instantiate(prefab).GetComponent<AbstractBonus>();
		}

        public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
        {
            mBonus.StartBonus(scoreAmount, onBonusEnd);
            Destroy(gameObject);
        }
	}
}
