/*
 * Keeps the carousel angle on a named object that RetroMachineCarousel finds and restores.
 */
using UnityEngine;

namespace MelriRia {
	public class RetroLobbyMachineCaraouselData : MonoBehaviour {
		public float rotation;
	}
}
