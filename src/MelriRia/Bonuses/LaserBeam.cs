/*
 * Moves the beam a cannon fires. The beam tweens down in its local frame by the camera's native
 * height and, if it catches nothing, retracts to its stored start and hides itself. A caught gem
 * is destroyed and replaced by a sprite copy carried on the beam. A return tween, timed from
 * distance and pull strength, then hands the gem's record to AddPower.
 */
using UnityEngine;

namespace MelriRia.Bonuses {
	public class LaserBeam : MonoBehaviour, IShipWeapon {
		private const float INIT_PULL_STRENGTH = 2.5f;
		private const float MAX_PULL_SPEED = 50.0f;
		private const float MIN_PULL_SPEED = 1.0f;
		private const float STRENGTH_INCREMENT = 2.0f;
		
		public GameObject draggableGem;
		public Vector3 relativeGemPosition;
        public Sprite mainLazer;
        public Sprite strengthLazer;
        
        public GameObject cannon;
		
		private Vector3 laserPos;
		private GoTween laserTween;
		private bool isRunning;
		private bool isPickedUp;
		private bool isBackward;
        private float pullStrength;
		private bool didGrab;
        
		private tk2dSprite dragSprite;
        
		void Awake() {
            this.pullStrength = INIT_PULL_STRENGTH;
        }
		
		public void ShootLaser() {
			// Both return tweens aim at this stored local y and z (with x forced to 0), so it must
			// be captured before the beam starts moving.
			this.laserPos = this.transform.localPosition;
			this.shootLaser(this.gameObject.transform);
		}
		
		public bool IsRunning() {
			return this.isRunning;
		}

		private void shootLaser( Transform otherTransform ) {
			if( this.isRunning ) return;

			this.didGrab = false;
			this.isRunning = true;
			this.isBackward = false;
			this.laserTween = Go.to(otherTransform, 0.6f, new GoTweenConfig().localPosition(new Vector3(0 , -tk2dCamera.Instance.nativeResolutionHeight, 0), true));
			this.laserTween.setOnCompleteHandler( (tween) => {
				Transform transform = (tween as GoTween).target as Transform;
				if (!this.didGrab){
					GoTween tween1 = Go.to(transform,0.6f,new GoTweenConfig().localPosition( new Vector3(0 , this.laserPos.y , this.laserPos.z) , false));
					// Setting isBackward makes CanDrag false, so the retracting beam cannot catch
					// anything.
					this.isBackward = true;
					tween1.setOnCompleteHandler((tween2) => {
						this.gameObject.SetActive(false);
						this.isRunning = false;
					});	
				}
			});
		}

		void OnDestroy() {
			if( this.laserTween != null )
				Go.killAllTweensWithTarget( this.laserTween.target );
		}
		
		void OnTriggerEnter2D( Collider2D other ) {
			if (CanDrag()){
				// isPickedUp is set before the component check and cleared again for colliders
				// without a GemObject, so touching a non-gem leaves the beam free to grab.
				this.isPickedUp = true;

				GemObject gemScript = other.gameObject.GetComponent<GemObject>();
				if (gemScript == null) {
					this.isPickedUp = false;
					return;
				}

				this.didGrab = true;
				float carryingTime = this.getCarryingTime( other.gameObject, gemScript);
				// SetDraggableGem subscribes RemoveGemFromList and adds the gem to the
				// controller's count. Because this happens before Destroy, the gem's OnDestroy
				// fires that handler and matches the extra add.
				SetDraggableGem(other.gameObject);
				Destroy( other.gameObject );
				if (this.laserTween != null)
					this.laserTween.pause();
				Go.to(this.gameObject.transform, carryingTime, new GoTweenConfig().localPosition(new Vector3( 0 , this.laserPos.y , this.laserPos.z ),false)).setOnCompleteHandler( (tween2) => {
					spaceGemController.instance.AddPower( gemScript.GetGemInfo() );
					this.draggableGem.SetActive(false);
					this.gameObject.SetActive( false );
					this.isRunning = false;
					this.isPickedUp = false;
				});
			}
		}

		private bool CanDrag(){
			return !this.isPickedUp && !this.isBackward ; 
		}

		/// <summary>
		/// Carry time is the 2D distance to the cannon divided by 100 and then by pullStrength. For
		/// example, 500 units at the starting strength of 2.5 takes 2 s, and takes 1 s once a
		/// potion has doubled the strength to 5.
		/// </summary>
		private float getCarryingTime( GameObject gem , GemObject gemScript ) {
			Vector3 cannonPosition = this.cannon.transform.position;
			Vector3 gemPosition = gem.transform.position;
			
			float distance = Mathf.Sqrt( Mathf.Pow(cannonPosition.x - gemPosition.x, 2 ) + Mathf.Pow(cannonPosition.y - gemPosition.y, 2 ));
			
			float carryingTime = distance/100 / this.pullStrength;
			return carryingTime;
		}
		
		private float pullSpeedForWeight(float weight) {
			float tempSpeed = this.pullStrength + weight;
			
			float upperBound = MAX_PULL_SPEED;
			float lowerBound = MIN_PULL_SPEED;
			
			if (tempSpeed > upperBound) {
				tempSpeed = upperBound;
			}
			
			if (tempSpeed < lowerBound) {
				tempSpeed = lowerBound;
			}
			
			return tempSpeed;
		}
		
		private void SetDraggableGem(GameObject gem) {
			gem.GetComponent<GemObject>().gemDestoryed += spaceGemController.instance.RemoveGemFromList;
			spaceGemController.instance.AddGemToList(gem);
			this.dragSprite = this.draggableGem.GetComponent<tk2dSprite>();
			var spriteName = gem.GetComponent<tk2dSprite>().CurrentSprite.name;
			this.dragSprite.SetSprite(spriteName);
			this.draggableGem.transform.rotation = gem.transform.rotation;
			this.draggableGem.transform.localPosition = relativeGemPosition;
			this.draggableGem.SetActive(true);
		}
		
		public void AddStrength() {
            // Doubling and halving are exact inverses, so overlapping potions stack and unwind in
            // pairs: 2.5, 5, 10, then back to 5 and 2.5.
            this.pullStrength *= 2.0f;
            GetComponent<SpriteRenderer>().sprite = strengthLazer;
        }

        public void RemoveStrength()
        {
            this.pullStrength /= 2.0f;
            GetComponent<SpriteRenderer>().sprite = mainLazer;
        }



    }
}
