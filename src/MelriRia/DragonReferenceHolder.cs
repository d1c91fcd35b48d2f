/*
 * Holds references to four fire objects, which are assigned in the Unity inspector.
 */
using UnityEngine;

namespace MelriRia
{
	public class DragonReferenceHolder : MonoBehaviour 
	{
		public GameObject bottomFire;
		public GameObject topFire;
		public GameObject leftFire;
		public GameObject rightFire;
	}
}
