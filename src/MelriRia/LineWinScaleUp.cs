/*
 * Animates a line-win label on its own GameObject. It grows from 0.1 to 0.4 scale, pauses 0.2
 * seconds, then moves to winTextPosition while settling at 0.3. Unlike the scale-down variant, it
 * ignores delayBeforeDisplayingLineWin and leaves the text color alone.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using MelriRia;

namespace MelriRia
{
	public class LineWinScaleUp : MonoBehaviour, ILineWinScale
	{
		public void StartAnimation(float delayBeforeDisplayingLineWin, long win, System.Action OnPlayLineWinSound, Vector3 winTextPosition, List<long> winAmountTweens, System.Action<long> onWinGainEnd)
		{
			ITextComponent winTextMesh = (ITextComponent)gameObject.GetComponent(typeof(ITextComponent));

			TextMeshPro tmp = gameObject.GetComponent<TextMeshPro>();
			gameObject.transform.localScale = Vector3.one * .1f;
			winTextMesh.text = Tools.getNumericFormatString(win);

			GoTweenChain chain = new GoTweenChain();
			// The delay here is zero, so the delay argument has no effect.
			chain.appendDelay(0);

			GoTweenFlow flow = new GoTweenFlow();
			GoTween scaleUp = gameObject.transform.scaleTo(.3f, Vector3.one * .4f);

			flow.setOnBeginHandler((tween) => {
				
				if (OnPlayLineWinSound != null)
					OnPlayLineWinSound();
			});
			GoTween moveToPosition = gameObject.transform.positionTo(.2f, winTextPosition + new Vector3(0, 0, -1));
			GoTween scaleToSmall = gameObject.transform.scaleTo(.2f, Vector3.one * .3f);
			
			chain.setOnCompleteHandler(tween => {
				
				// Takes the oldest pending amount, so labels must finish in the order their
				// amounts were queued. An empty list throws here.
				long amount = winAmountTweens[0];
				winAmountTweens.RemoveAt(0);
				Destroy(gameObject);
				onWinGainEnd(amount);
			});


			GoTweenFlow flow2 = new GoTweenFlow();

			flow.insert(0, scaleUp);

			flow2.insert(0, moveToPosition);
			flow2.insert(0, scaleToSmall);

			chain.append(flow);
			chain.appendDelay(.2f);
			chain.append(flow2);

			chain.play();
		}
	}
}
