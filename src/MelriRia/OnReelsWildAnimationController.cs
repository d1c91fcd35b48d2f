using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// This class animates the on reel wilds.
	/// It takes in the symbols to animate as well as the reels for which to create the animation object
	/// for. It animates the symbols randomly and asynchonously.
	/// Ideally each of the on reel wilds should be changed to a blank token before this animation is called.
	/// </summary>
	public class OnReelsWildAnimationController : MonoBehaviour
	{

		/// <summary>
		/// This struct is to add an animation to a reel and symbol. It will contain the stampobject that should
		/// be animated, as well as the reel that should contain the animation.
		/// </summary>
		private struct Stamp {
			private GameObject stampObject;
			private Reel reel;

			public Stamp(GameObject stampObject, Reel reel) {
				this.stampObject = stampObject;
				this.reel = reel;
			}

			public GameObject StampObject
			{
				get { return stampObject; }
			}

			public Reel Reel {
				get { return reel; }
			}
		}


		// Callback that is called when the animation is complete
		Action onCompletion;

		// Prefab for the on reel wild animation
		public GameObject StampPrefab;

		// Prefab for the big screen particle effect
		public ParticleSystem flutterStamp;
		// Reference for the active particle effect
		ParticleSystem flutterStampClone;
		// This is the gecko sound, it will play before the main "stamp" animations are played
		public AudioClip tigerSound;

		// Counter to keep track of how manyu symbo animations are still running
		int symbolAnimationCounter;

		// List to contain the animations it will play.
		List<Stamp> stamps;


		public void Setup (MachineSettings machineSettings)
		{
			stamps = new List<Stamp>();

		}

		public IEnumerator RunAnimation(List<OnReelsWildSymbolData> symbolsSideExperienceData, Action onCompletion)
		{
			stamps.Clear();

			//On reels wild gecko and background particle effect
			flutterStampClone = Instantiate(flutterStamp) as ParticleSystem;
			flutterStampClone.Play();
			SoundManager.sharedManager().playEffectFromClip(tigerSound);

			// Reshuffles the symbols that this animation should play for, this is so the propagation
			// of the animation loos a bit random on the reels, instead of from top left to bottom right
			// as it does with inspector data
			for(int i = 0; i < symbolsSideExperienceData.Count; i++)
			{
				// temp is a reference to an element in the list.
				OnReelsWildSymbolData temp = symbolsSideExperienceData[i];

				// This is a Fisher–Yates shuffle. Random.Range with an int maximum excludes the
				// maximum, so the index stays inside the list. The caller's list is reordered in
				// place.
				int randomIndex = UnityEngine.Random.Range(i,symbolsSideExperienceData.Count);

				// Swaps the two elements
				symbolsSideExperienceData[i] = symbolsSideExperienceData[randomIndex];
				symbolsSideExperienceData[randomIndex] = temp;
			}


			// This loop sets up and plays the symbol icon animations one after another
			for(int i = 0; i < symbolsSideExperienceData.Count; i++)
			{
				// When the background particle effect has about 3 more stamps to go, stop the 
				// particles.
				if(symbolsSideExperienceData.Count - (i + 3) <= 0)
				{
					flutterStampClone.Stop();
				}

				// Get the side experience data for this index
				OnReelsWildSymbolData sideExperienceData = symbolsSideExperienceData[i];

				// Offsets the position of the "stamp" animations, so that they animate exactly over the
				// already existing wild symbols.
				float zOffsetOfClone = .032f;

				GameObject stampClone = Instantiate(StampPrefab) as GameObject;
				// The stamp is parented to the symbol first and then positioned in world space, so
				// it lines up exactly over the sprite.
				stampClone.gameObject.transform.SetParent(sideExperienceData.Symbol.transform);

				// Get the wild symbol icon as a game object.
				GameObject symbolSprite = sideExperienceData.Symbol.GetComponentInChildren<tk2dSprite>().gameObject;

				// Aligns the stamp animation exactly with the wild symbol.
				stampClone.gameObject.transform.position = new Vector3(symbolSprite.transform.position.x, symbolSprite.transform.position.y, symbolSprite.transform.position.z - zOffsetOfClone);

				// Get the script that manages the stamp animation.
				ISymbolAnimantionController iSymbolReelController = stampClone.GetComponentInChildren<ISymbolAnimantionController>();

				// When this animation is complete, call onFinishedNumberAnimation function.
				iSymbolReelController.onComplete += onFinishedNumberAnimation;

				iSymbolReelController.PlayAnimation();

				stamps.Add(new Stamp(stampClone, sideExperienceData.Reel));

				// The counter is raised after PlayAnimation is called. If an animation completed
				// synchronously, the counter could reach zero too early.
				symbolAnimationCounter++;


				// This delay makes the animations look more random when played one after another.
				yield return new WaitForSeconds(.1f);
			}

			// onCompletion is assigned only after all the stamps have started. A stamp that
			// finishes before this point could see a null or old callback.
			this.onCompletion = onCompletion;
		}

		private void onFinishedNumberAnimation()
		{
			symbolAnimationCounter -= 1;

			// Stamps are handed to their reels only after every animation has finished. The clear
			// at the start of the next run does not destroy them.
			if (symbolAnimationCounter <= 0) {

				foreach (Stamp item in stamps) {
					item.Reel.addReelObject(item.StampObject);
				}

				Destroy(flutterStampClone);


					if (onCompletion != null) {
						onCompletion();
					}
				}
			}
	}
}
