/*
 * Loops a child sprite animation forever, playing it for 1.5 s and then stopping it for 12 s, so
 * one cycle takes 13.5 s. Unity runs Start as a coroutine because it returns IEnumerator.
 */
using System.Collections;
using UnityEngine;

public class SlotMachineCasinoLobbyFrameAnimationScript : MonoBehaviour
{
	private tk2dSpriteAnimator animator;

	private void Awake()
	{
		animator = GetComponentInChildren<tk2dSpriteAnimator>();
	}

	private IEnumerator Start()
	{
		while (true)
		{
			animator.Play();
			yield return new WaitForSeconds(1.5f);
			animator.Stop();
			yield return new WaitForSeconds(12f);
		}
	}

	private void OnDestroy()
	{
		StopCoroutine(Start());
	}
}
