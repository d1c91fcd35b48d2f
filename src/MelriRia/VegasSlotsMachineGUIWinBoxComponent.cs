/*
 * Win box for a slot machine: alternates two caption texts and counts the win label up to each new
 * win. initializeWinBoxComponent fills both captions and starts the crossfade loop.
 * setWinTextComponent must come before the win methods, as they all write to that label.
 * setWinAmount tweens winAmountProp, whose setter formats the label, and onSpinStart ends the
 * tween and resets the count.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

namespace MelriRia
{
	/// <summary>
	/// <para>
	/// This class is used for showing during spins different texts for the player 
	/// passes the currently used win after Spin is pressed
	/// </para>
	/// <para>
	/// Currently fades the two moving texts from alpha 1 to alpha 0 and back again
	/// </para>
	/// </summary>
	public class VegasSlotsMachineGUIWinBoxComponent : MonoBehaviour, IMachineGUIWinBoxComponent
	{

		public TextMeshPro movingTextComponentOne;
		public TextMeshPro movingTextComponentTwo;

		private Coroutine moveRoutine;

		private Vector3 startLocalPosOne;
		private Vector3 startLocalPosTwo;

		private ITextComponent winText;
		private GoTween amountTween;

		private long winAmount;

		public long winAmountProp
		{
			get { return winAmount; }
			set
			{
				winAmount = value;
				winText.text = Tools.getNumericFormatString(winAmount);
			}
		}

		void Awake()
		{
			startLocalPosOne = movingTextComponentOne.transform.localPosition;
			startLocalPosTwo = movingTextComponentTwo.transform.localPosition;
		}

		public void initializeWinBoxComponent(MachineSettings machineSettings)
		{
			constructTextOne(machineSettings);
			constructTextTwo();

			moveRoutine = StartCoroutine(moveCoroutine());
		}

		private IEnumerator moveCoroutine()
		{
			// Each cycle takes 39 s: 30 s on text one, a 2 s crossfade to text two, 7 s until the
			// fade back starts, then 2 s before the next cycle.
			while (true)
			{
				yield return new WaitForSeconds(30f);

				Go.addTween(movingTextComponentOne.Fade(2f, 0));
				Go.addTween(movingTextComponentTwo.Fade(2f, 1));

				yield return new WaitForSeconds(7f);

				Go.addTween(movingTextComponentTwo.Fade(2f, 0));
				Go.addTween(movingTextComponentOne.Fade(2f, 1));
				
				yield return new WaitForSeconds(2f);
			}
		}

		private void constructTextOne(MachineSettings machineSettings)
		{
			string level1 = string.Empty;
			switch (machineSettings.data.calculationType)
			{
				case CalculationType.LINES:
					level1 = "Playing " + ((int)machineSettings.data.numberOfLines).ToString() + " lines";
					if (machineSettings.data.featureTaxPercentage > 0)
					{
						level1 += " + Feature";
					}
					break;
				case CalculationType.WAYS:
					// Ways is the product of all reel lengths; five reels of 3 give 243.
					int ways = machineSettings.MACHINE_TABLE_DIMENSIONS.reelLengths[0];
					 
					for (int i = 1; i < machineSettings.MACHINE_TABLE_DIMENSIONS.reelLengths.Count; ++i)
					{
						ways *= machineSettings.MACHINE_TABLE_DIMENSIONS.reelLengths[i];
					}

					level1 = "Playing " + ways.ToString() + " ways";
					if (machineSettings.data.featureTaxPercentage > 0)
					{
						level1 += " + Feature";
					}
					break;
			}

			movingTextComponentOne.text = level1;
		}

		private void constructTextTwo()
		{
			movingTextComponentTwo.text = "Enjoy Spinning !";
		}

		void OnDestroy()
		{
			StopCoroutine(moveRoutine);
		}

		public void setWinTextComponent(ITextComponent winText)
		{
			this.winText = winText;
		}

		public void setInitialWinLabelText()
		{
			winText.text = String.Empty;
		}

		public void setWinAmount(long win, long totalBet)
		{
			// A zero win clears the label only while amountTween is null, so an earlier count-up
			// is left as it is.
			if (win == 0)
			{
				if (amountTween == null)
				{
					setInitialWinLabelText();
				}
				return;
			}

			if (amountTween != null)
			{
				amountTween.destroy();
			}

			// Duration is (max(win, totalBet) − current amount) / (2 × totalBet) seconds, clamped
			// to 0.5–20. Example: win 1000 on bet 50 from 0 takes 10 s; win 20 gives 50/100,
			// raised to 0.5 s.
			long delta = win;
			if (delta < totalBet)
			{
				delta = totalBet;
			}
			delta -= winAmount;

			float time = (float) 1.0d * delta / (totalBet * 2);
			if (time > 20f)
			{
				time = 20f;
			}
			else if (time < 0.5f)
			{
				time = 0.5f;
			}

			GoTweenConfig config = new GoTweenConfig();

			LongTweenProperty winAmountProperty = new LongTweenProperty("winAmountProp", win);
			config.addTweenProperty(winAmountProperty);
			amountTween = new GoTween(this, time, config, t =>
			{
			});
			amountTween.easeType = GoEaseType.CubicOut;
			
			Go.addTween(amountTween);
		}

		public void onSpinStart()
		{
			if (amountTween != null)
			{
				// Completing jumps the label to the last target before the count goes back to 0
				// for the new spin.
				amountTween.complete();
				amountTween = null;
			}
			winAmount = 0;
		}

		public void resetWinAmount(long currentWinAmount)
		{
		}
	}
}
