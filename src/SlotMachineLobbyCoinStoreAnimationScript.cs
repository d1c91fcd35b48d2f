/*
 * Plays the child sprite animation in an endless cycle: shown and playing for two seconds, then
 * stopped and hidden for five.
 */
using UnityEngine;
using System.Collections;

public class SlotMachineLobbyCoinStoreAnimationScript : MonoBehaviour 
{
	tk2dSpriteAnimator animator;

	void Awake()
	{
		animator = GetComponentInChildren<tk2dSpriteAnimator>();
	}

	IEnumerator Start()
	{
		while(true)
		{
			animator.gameObject.SetActive(true);
			animator.Play();
			yield return new WaitForSeconds(2);
			animator.Stop();
			animator.gameObject.SetActive(false);
			yield return new WaitForSeconds(5);
		}
	}

	void OnDestroy()
	{
		StopCoroutine(Start());
	}
}
