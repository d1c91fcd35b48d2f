/*
 * Destroys whatever enters this trigger and reports it to the CauldronFillingBonus on bonusObject
 * as one caught ingredient.
 */
using UnityEngine;


namespace MelriRia.Bonuses
{
	public class CauldronCollisionScript : MonoBehaviour 
	{
		public GameObject bonusObject;
		
		void OnTriggerEnter2D(Collider2D other)
		{
			Destroy(other.gameObject);
			bonusObject.GetComponent<CauldronFillingBonus> ().CollisionDetected ();
		}
	}
}
