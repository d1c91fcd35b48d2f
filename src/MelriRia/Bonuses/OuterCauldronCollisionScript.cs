/*
 * Any 2D physics collision with this object asks the CauldronFillingBonus on bonusObject to play a
 * random hit sound.
 */
using UnityEngine;


namespace MelriRia.Bonuses
{
	public class OuterCauldronCollisionScript : MonoBehaviour 
	{
		
		public GameObject bonusObject;

		void OnCollisionEnter2D(Collision2D other)
		{

			bonusObject.GetComponent<CauldronFillingBonus> ().reactToSideHit ();
		}
	}
}
