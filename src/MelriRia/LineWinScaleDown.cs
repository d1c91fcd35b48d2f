/*
 * Animates a line-win label on its own GameObject. After the given delay it fades in while
 * shrinking from four times to normal size, pauses 0.2 seconds, then flies to winTextPosition
 * while shrinking to 0.3. When the chain ends it pops the first amount from winAmountTweens,
 * destroys the object and passes that amount to onWinGainEnd.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MelriRia;

namespace MelriRia
{
	public class LineWinScaleDown : MonoBehaviour, ILineWinScale
	{
		public void StartAnimation(float delayBeforeDisplayingLineWin, long win, System.Action OnPlayLineWinSound, Vector3 winTextPosition, List<long> winAmountTweens, System.Action<long> onWinGainEnd)
		{
			ITextComponent winTextMesh = (ITextComponent)gameObject.GetComponent(typeof(ITextComponent));

			TextMeshPro tmp = gameObject.GetComponent<TextMeshPro>();
			// Starts fully transparent so the fade-in tween can raise alpha to 1.
			tmp.color = new Color(1, 1, 1, 0);
			gameObject.transform.localScale = Vector3.one * 4;
			winTextMesh.text = Tools.getNumericFormatString(win);

			GoTweenChain chain = new GoTweenChain();
			chain.appendDelay(delayBeforeDisplayingLineWin);

			GoTweenFlow flow = new GoTweenFlow();
			GoTween fadeIn = tmp.Fade(.3f, 1);
			GoTween scaleToRegular = gameObject.transform.scaleTo(.3f, Vector3.one);
			
			flow.setOnBeginHandler((tween) => {

				if (OnPlayLineWinSound != null)
					OnPlayLineWinSound();
			});
			GoTween moveToPosition = gameObject.gameObject.transform.positionTo(.4f, winTextPosition + new Vector3(0, 0, -1));
			GoTween scaleToSmall = gameObject.transform.scaleTo(.5f, Vector3.one * .3f);
			
			chain.setOnCompleteHandler(tween => {

				// Expects winAmountTweens to be non-empty with this label's amount at its head.
				// Removing it leaves the next amount for the next label.
				long amount = winAmountTweens[0];
				winAmountTweens.RemoveAt(0);
				Destroy(gameObject);
				
				onWinGainEnd(amount);
			});




			GoTweenFlow flow2 = new GoTweenFlow();

			flow.insert(0, fadeIn);
			flow.insert(0, scaleToRegular);
			flow2.insert(0, moveToPosition);
			flow2.insert(0, scaleToSmall);

			chain.append(flow);
			chain.appendDelay(.2f);
			chain.append(flow2);

			chain.play();
		}
	}
}
