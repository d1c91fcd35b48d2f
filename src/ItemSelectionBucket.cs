/*
 * Reveals pre-placed bucket objects one at a time. Start hides every listed object. Each
 * addItemToBucket call shows the next object with a grow-then-settle scale tween and restarts the
 * optional particle burst.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSelectionBucket : MonoBehaviour {
	public List<GameObject> 	bucketItems;
	public ParticleSystem 		particleSystem;
	[SerializeField]
	private float duration = 0.5f;
	private int	  numberOfItemsInBuck;

	private void Start () {
		foreach(GameObject item in bucketItems)
			item.SetActive(false);
	}

	public void addItemToBucket() {
		if (numberOfItemsInBuck != 0 && particleSystem != null){
			particleSystem.Stop();
		}
		// The counter indexes bucketItems directly, so calls must not outnumber the list's
		// entries.
		bucketItems[numberOfItemsInBuck].SetActive(true); 
		var tween = new GoTweenChain();
		tween.append(bucketItems[numberOfItemsInBuck].transform.scaleTo(duration, 1.15f));
		tween.append(bucketItems[numberOfItemsInBuck].transform.scaleTo(duration, 1f));
		tween.play();
		if (particleSystem != null){
			particleSystem.Play();
		}
		numberOfItemsInBuck++;
	}
}
