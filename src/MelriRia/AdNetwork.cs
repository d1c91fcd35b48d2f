/*
 * Base component for each interstitial provider. It holds the network id, the player, the last
 * requested placement and a status record for each placement. Subclasses call
 * base.ShowInterstitial first to reset that placement's flags. They then set displayed or
 * load-failed from SDK callbacks and raise the public Action events with the network id and
 * placement. Callers poll IsInterstitialDisplayed, IsInterstitialLoadFailed and
 * IsInterstitialBeingProcessed.
 */
namespace MelriRia
{
	using UnityEngine;
	using System.Collections.Generic;


	public class AdNetwork : MonoBehaviour 
	{
        //Events
        public System.Action<AdManager.AdNetworkId, string> onInterstitialShow;
        public System.Action<AdManager.AdNetworkId, string> onInterstitialClosed;
        public System.Action<AdManager.AdNetworkId, string> onInterstitialLoadFailed;


        // protected members
        protected AdManager.AdNetworkId adNetworkId;
        protected IPlayer player;
        protected string resourceRequestTag;
        protected string lastInterstitialPlacement;
        /// <summary>
        /// Entries are added on the first show of a placement and never removed, so each one keeps
        /// the outcome of that placement's most recent attempt.
        /// </summary>
        protected Dictionary<string, InterstitialDisplayStatus> interstitialsStatusDictionary = new Dictionary<string, InterstitialDisplayStatus>();


        // getters
        public AdManager.AdNetworkId AdNetworkId
        {
            get
            {
                return adNetworkId;
            }
        }


        /// <summary>
        /// An unknown placement gives false.
        /// </summary>
        public bool IsInterstitialDisplayed(string placement)
        {
            if(interstitialsStatusDictionary.ContainsKey(placement))
            {
                InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];

                if(status != null)
                {
                    return status.interstitialDisplayed;
                }
            }

            return false;
        }

        public bool IsInterstitialLoadFailed(string placement)
        {
            if(interstitialsStatusDictionary.ContainsKey(placement))
            {
                InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];

                if(status != null)
                {
                    return status.interstitialLoadFailed;
                }
            }

            return false;
        }

        /// <summary>
        /// An unknown placement gives false here too, so a placement never shown does not count as
        /// in progress.
        /// </summary>
        public bool IsInterstitialBeingProcessed(string placement)
        {
            if(interstitialsStatusDictionary.ContainsKey(placement))
            {
                InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];

                if(status != null)
                {
                    return status.isBeingProcessed;
                }
            }

            return false;
        }


        public virtual void SetPlayer(IPlayer player)
        {
            this.player = player;
        }

		public void SetResourceRequestTag(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
		}

        // Show Intersitial 
        public virtual void ShowInterstitial(string placement)
        {       
            // Subclasses whose SDK callbacks carry no placement report events against this value,
            // so a second show before the first finishes sends later events to the newer
            // placement.
            lastInterstitialPlacement = placement;

            if(!interstitialsStatusDictionary.ContainsKey(placement))
            {
                // Both flags start false, which makes isBeingProcessed true until a callback sets
                // one of them.
                interstitialsStatusDictionary.Add(placement, new InterstitialDisplayStatus() { interstitialDisplayed = false, interstitialLoadFailed = false });
            }

            InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];

            if(status != null)
            {
                // Reusing the existing record clears the previous attempt's result, so the
                // placement reads as in progress again.
                status.interstitialDisplayed = false;
                status.interstitialLoadFailed = false;
            }
        }


        protected class InterstitialDisplayStatus
        {
            public bool interstitialDisplayed;
            public bool interstitialLoadFailed;

            public bool isBeingProcessed
            {
                get
                {
                    // Both false gives true; once a display or a load failure is recorded, this
                    // gives false.
                    return !interstitialDisplayed && !interstitialLoadFailed;
                }
            }
        }
    }
}
