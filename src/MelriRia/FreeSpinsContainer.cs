/*
 * Drives the free-spins counter: it writes the count, shows or hides the container, and turns
 * sparkle particle emission on or off. setFreeSpins creates the sparkle effect from a Resources
 * prefab on first use if none was passed in. It places the effect next to the container, with the
 * same parent, slightly in front and at the same scale. Newly added spins are passed to
 * RetriggerAnimationScreen with the counter's GameObject and the machine tag. shouldHideSpinButton
 * always reports true.
 */
using UnityEngine;

namespace MelriRia
{
	public class FreeSpinsContainer : IFreeSpinsContainer 
	{
		GameObject freeSpinsContainer;
		GameObject SparkelsOnFreeSpinsContainer;
		tk2dTextMesh freeSpinsAmount;
		
		public FreeSpinsContainer(GameObject freeSpinsContainer, GameObject SparkelsOnFreeSpinsContainer, tk2dTextMesh freeSpinsAmount)
		{
			this.freeSpinsContainer = freeSpinsContainer;
			this.SparkelsOnFreeSpinsContainer = SparkelsOnFreeSpinsContainer;
			this.freeSpinsAmount = freeSpinsAmount;
		}

		#region IFreeSpinsContainer
		public void setPosition (Vector3 position)
		{
		}
		
		public void playAddedFreeSpinsAnimation(int freespins, string machineTag, bool isGift)
		{
			// Zero or negative awards play no retrigger animation.
			if (freespins > 0)
			{
				RetriggerAnimationScreen.Consturct(freespins, freeSpinsAmount.gameObject, machineTag);
			}
		}

		public bool shouldHideSpinButton { get { return true; } }

		public void setFreeSpins(int freeSpins, bool isGift)
		{
			if (SparkelsOnFreeSpinsContainer == null)
			{
				// After this runs once, the field is set and later calls reuse the same effect.
				SparkelsOnFreeSpinsContainer = GameObject.Instantiate((GameObject)(Resources.Load("Prefabs/Effect/SparkelsOnFreeSpinsContainer"))) as GameObject;
				GameObject freeSpinsContainerInBaseGame = freeSpinsContainer;
				SparkelsOnFreeSpinsContainer.gameObject.transform.parent = freeSpinsContainerInBaseGame.gameObject.transform.parent;
				// Subtracting 0.1 on z puts the sparkles slightly in front of the counter at the
				// same x and y.
				SparkelsOnFreeSpinsContainer.gameObject.transform.position = new Vector3(freeSpinsContainerInBaseGame.gameObject.transform.position.x, freeSpinsContainerInBaseGame.gameObject.transform.position.y, freeSpinsContainerInBaseGame.gameObject.transform.position.z - 0.1f);
				SparkelsOnFreeSpinsContainer.gameObject.transform.localScale = freeSpinsContainerInBaseGame.gameObject.transform.localScale;
			}
			
			freeSpinsAmount.text = freeSpins.ToString();
			// A count of 0 or less hides the container and stops emission, but the text is still
			// set first.
			if (0 < freeSpins)
			{
				freeSpinsContainer.SetActive(true);
				ParticleSystem[] particleSystemArray = SparkelsOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem particleSystem in particleSystemArray)
				{
					particleSystem.enableEmission = true;
				}
			}
			else
			{
				freeSpinsContainer.SetActive(false);
				ParticleSystem[] particleSystemArray = SparkelsOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem particleSystem in particleSystemArray)
				{
					particleSystem.enableEmission = false;
				}
			}
		}
		#endregion
	}
}
