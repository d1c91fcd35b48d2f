using UnityEngine;
using System;

namespace MelriRia.Bonuses
{
	// The script handles the behavior of a Disc body contrller (discus for short).
	public class Discus : MonoBehaviour, IClickableButton, IProjectile {

		// flag for destroying the disc.
		private bool discIsFired = false;

		private float speed = 0f;
		private float zToFireFlyBySound = 0f;
		private bool flyByPlayed = false;

		private Rigidbody rigidbody;
		private Vector3 directionVector;

		private void Awake(){
			rigidbody = this.gameObject.GetComponent<Rigidbody> ();
		}
		
		private void Update(){
			// if the disc is fired.
			if (discIsFired) {
				// move it by it's direction.
				transform.position -= directionVector * speed * Time.deltaTime;
			}
			// check if a flyby sound needs to be played.
			if (!flyByPlayed) {
				// Fires once per disc when its z first drops to the threshold.
				if (transform.position.z <= zToFireFlyBySound) {
					flyByPlayed = true;
					if (_onFlyBy != null)
						_onFlyBy (this.gameObject);
				}
			}
		}

		// on collider with the top, bottom, left or right catch barrier.
		private void OnTriggerEnter(Collider other){
			// Discs that reach a catch barrier are removed without counting as a hit.
			if (other.transform.tag == "catchall") {
				// fire the callback.
				if (_onLeftScreen != null)
					_onLeftScreen (this.gameObject);
				// destroy the disc.
				GameObject.Destroy (this.gameObject);
			}
		}

		#region IClickableButton implementation

		private Action<GameObject> _onDestroyed;

		public Action<GameObject> onDestroyed { get { return _onDestroyed; } set { _onDestroyed = value; } }

		private Action<GameObject> _onLeftScreen;

		public Action<GameObject> onLeftScreen { get { return _onLeftScreen; } set { _onLeftScreen = value; } }

		private Action<GameObject> _onFlyBy;

		public Action<GameObject> onFlyBy { get { return _onFlyBy; } set { _onFlyBy = value; } }

		public void Shoot (float speed, Vector3 direction, float whenToFireFlyBySound)
		{
			directionVector = direction;
			this.speed = speed;
			zToFireFlyBySound = whenToFireFlyBySound;
			discIsFired = true;
		}

		// on click or on touch.
		public void Clicked ()
		{
			// fire the callback.
			if (_onDestroyed != null)
				_onDestroyed (this.gameObject);
			// destroy the disc.
			GameObject.Destroy (this.gameObject);
		}

		#endregion
	}
}
