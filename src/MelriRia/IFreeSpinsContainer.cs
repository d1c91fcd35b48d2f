/*
 * Shows a free spin count, optionally as a gift, and plays an animation when spins are added; it
 * also says whether the spin button should be hidden.
 */
using UnityEngine;

namespace MelriRia {
    public interface IFreeSpinsContainer {

        void setFreeSpins(int freeSpins, bool isGift = false);

	    void setPosition(Vector3 position);

        void playAddedFreeSpinsAnimation(int freeSpins, string machineTag, bool isGift = false);

        bool shouldHideSpinButton { get; }
	}

}
