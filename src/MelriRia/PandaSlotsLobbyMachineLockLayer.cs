/*
 * Shows the lock requirement over a machine tile. Show fades in the background and text, keeps
 * them for 4 seconds and then fades them out. Show never displays anything for BALANCE locks.
 * Calling Show again stops the running coroutine and finishes any fades in progress before
 * starting fresh ones, so overlapping tooltips do not stack.
 */
using UnityEngine;
using System.Collections;
using TMPro;

namespace MelriRia{
	public class PandaSlotsLobbyMachineLockLayer : MonoBehaviour
	{
		public SpriteRenderer unlockBackground;
		public TextMeshPro textComponent;
		public ePandaLockType lockType;

		private Coroutine showLockTooltipCoroutine;

		private GoTween currentTweenBack;
		private GoTween currentTweenValue;
		
		public void Show()
		{
			if(lockType == ePandaLockType.BALANCE)
				return;

			if(showLockTooltipCoroutine != null)
			{
				StopCoroutine(showLockTooltipCoroutine);
			}

			showLockTooltipCoroutine = StartCoroutine(ShowPopupCoroutine());
		}

		private IEnumerator ShowPopupCoroutine()
		{
			if(currentTweenBack != null)
				currentTweenBack.complete();
			
			if(currentTweenValue != null)
				currentTweenValue.complete();

			currentTweenBack = unlockBackground.Fade(0.1f, 1f);
			currentTweenValue = textComponent.Fade(0.1f, 1f);

			Go.addTween(currentTweenBack);
			Go.addTween(currentTweenValue);

			yield return new WaitForSeconds(4f);

			currentTweenBack = unlockBackground.Fade(1f, 0f);
			currentTweenValue = textComponent.Fade(1f, 0f);
			
			Go.addTween(currentTweenBack);
			Go.addTween(currentTweenValue);
		}
			
		public void SetLockLayer(string requirement)
		{
			// The requirement text is only written for COIN and BALANCE locks;
			// SetLockLayerCompleteString writes it for any lock type.
			if(lockType == ePandaLockType.COIN || lockType == ePandaLockType.BALANCE){
				if(textComponent != null)
					textComponent.text = requirement;
			}
		}

		public void SetLockLayerCompleteString(string requirement)
		{
			if(textComponent != null)
				textComponent.text = requirement;
		}
	}
}
