/*
 * Removes whatever enters this trigger. It disables the object's CircleCollider2D so it raises no
 * more contacts, fades its tk2dSprite and destroys it when the fade completes. The entering object
 * must carry both components.
 */
using UnityEngine;


namespace MelriRia.Bonuses
{
	public class destructionCollisionScript : MonoBehaviour 
	{
		
		void OnTriggerEnter2D(Collider2D other)
		{

			destroyItem (other.gameObject);
		}

		void destroyItem(GameObject other )
		{
			other.GetComponent<CircleCollider2D> ().enabled = false;
			GoTween fadeTween = other.GetComponent<tk2dSprite> ().Fade (0.2f, 0.0f);
			fadeTween.setOnCompleteHandler (tween2 => {
				Destroy (other);
			});
			Go.addTween (fadeTween);

		}
	}
}
