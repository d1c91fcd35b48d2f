/*
 * Lists the assets a solitaire stage needs for the AbstractStageSetting contract.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SolitaireStageSettings : AbstractStageSetting
    {
        public string Tag;
		public List<string> _extraPrefabs;
		public List<string> _requiredScenes;

		/// <summary>
		/// Never filled here, so sounds and text assets are empty lists, the same instances
		/// returned on each get.
		/// </summary>
		private List<string> _requiredSounds = new List<string>();
        private List<string> _requiredTextAssets = new List<string>();

        public override List<string> requiredPrefabs 
        {
            get
            {
                // A new list of the seven fixed prefab names is built on every get, so changing a
                // returned list does not change the next one.
                List<string> requiredPrefabs = new List<string>()
                {
                    "LoadingScreen" ,
                    "MoreGamesScreen",
                    "SalePromoScreen",
                    "SolitaireWinPopup",
                    "InterstitialScreen",
                    "Dialog",
                    "FPSCounter"
                };

                return requiredPrefabs;
            }
        }

        public override List<string> requiredSounds
        {
            get { return _requiredSounds; }
        }

        public override List<string> requiredTextAssets
        {
            get { return _requiredTextAssets; }
        }

		/// <summary>
		/// Extra prefabs and scenes come from the public lists set on the component.
		/// </summary>
		public override List<string> extraPrefabs
		{
			get { return _extraPrefabs; }
		}

		public override List<string> requiredScenes
		{
			get { return _requiredScenes; }
		}
	}
}
