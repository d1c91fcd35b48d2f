/*
 * Plays a randomly chosen light-bar animation around a frame when a win is reported. Six of the
 * interface's entry points funnel into runOnWinAnimation, which lets only the first call through
 * until onWinCoroutineStart clears the block. runStageWinAnimation then greys the background,
 * stops any animation still playing and restores its bars, and starts one of five coroutines. Each
 * coroutine flashes the four bar arrays by switching alpha between 1 and 0.5, then clears
 * isPreviousAnimationRunning, restores the background and hides the bars. Every loop sizes all
 * four arrays by upperYellowBars.Length, so the other three need at least that many entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Go = BeldaVik.Go;
	
namespace MelriRia
{
	public class RetroMachineLightsAnimator : MonoBehaviour, IEntryPointsAnimator
	{
		#region Framework methods

		/// <summary>
		/// Only its RGB reaches the bars, because every animation overwrites the alpha with 1 or
		/// 0.5 before assigning the colour.
		/// </summary>
		[SerializeField]
		private Color m_LightsColor;

		/// <summary>
		/// These are the four sides of the frame, walked in parallel. In most patterns index i is
		/// lit on all four sides at once.
		/// </summary>
		public SpriteRenderer[] upperYellowBars;
		public SpriteRenderer[] lowerYellowBars;
		public SpriteRenderer[] leftYellowBars;
		public SpriteRenderer[] rightYellowBars;

		/// <summary>
		/// The background is tinted Color.gray (0.5) while an animation runs. It is set back to
		/// 0.75 grey when the animation ends or is cut off.
		/// </summary>
		[SerializeField]
		private SpriteRenderer m_Bg;
		
		/// <summary>
		/// This latch is set by the first entry point call and cleared only by onWinCoroutineStart,
		/// so at most one animation starts per win sequence.
		/// </summary>
		private bool blockAnimationFromRunningAgain;
		/// <summary>
		/// The handle is kept so that a later start can stop this coroutine partway through.
		/// </summary>
		private Coroutine previousAnimationCoroutine;
		/// <summary>
		/// True from the start of an animation until the coroutine reaches its own cleanup. A
		/// coroutine stopped early leaves it true, which tells runStageWinAnimation to do that
		/// cleanup itself.
		/// </summary>
		private bool isPreviousAnimationRunning;
		
		/// <summary>
		/// Re-arms the latch so the next entry point call can start a new animation.
		/// </summary>
		public void onWinCoroutineStart()
		{
			blockAnimationFromRunningAgain = false;			
		}
		
		/// <summary>
		/// This and the entry points below all route to the same guarded call. Whichever fires
		/// first after onWinCoroutineStart picks the animation, and the rest do nothing.
		/// </summary>
		public void beforeAllLinesShow()
		{			
			runOnWinAnimation();
		}
		
		public void runScatterWinAnimation()
		{
			runOnWinAnimation();			
		}
		
		public void runBonusWinAnimation()
		{
			runOnWinAnimation();			
		}

		public void runJackpotWinAnimation()
		{
			runOnWinAnimation();			
		}
		
		public void runScatterSpinAnimation()
		{
			runOnWinAnimation();			
		}
		
		/// <summary>
		/// spinResult is not inspected; win lines get the same random animation as any other
		/// trigger.
		/// </summary>
		public void runWinLinesAnimation( ISpinResult spinResult )
		{
			runOnWinAnimation();			
		}
		
		public bool ShouldAnimateOnScatterSpin { get; set; }

		public void resetEntryPointsData()
		{
		}

		public void runBigWinAnimation(IWin win)
		{
		}
		
		#endregion
		
		/// <summary>
		/// The latch is checked and set before starting, so a second call in the same win sequence
		/// returns without touching the lights.
		/// </summary>
		void runOnWinAnimation()
		{
			if(!blockAnimationFromRunningAgain)
			{
				blockAnimationFromRunningAgain = true;
				runStageWinAnimation();		
			};
		}
		
		/// <summary>
		/// Hides every bar on load so that the frame shows no lights until a win.
		/// upperYellowBars.Length is used as the count for all four sides.
		/// </summary>
		void Awake()
		{
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(false);
				rightYellowBars[i].gameObject.SetActive(false);
				lowerYellowBars[i].gameObject.SetActive(false);
				leftYellowBars[i].gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Prepares the frame and launches one animation. It can be reached while an older
		/// animation is still mid-run.
		/// </summary>
		void runStageWinAnimation()
		{		
			m_Bg.color = Color.gray;			           
			
			for(uint i = 0 ; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(true);
				rightYellowBars[i].gameObject.SetActive(true);
				lowerYellowBars[i].gameObject.SetActive(true);
				leftYellowBars[i].gameObject.SetActive(true);
			}
			
			// Reset colour for an interrupted animation: the light colour at half alpha, the same
			// dim level the coroutines use.
			Color ogColor = m_LightsColor;
			ogColor.a = 0.5f;
			// A coroutine halted by StopCoroutine never reaches its closing lines. This branch
			// therefore stands in for that cleanup: it restores the 0.75 grey background, hides
			// the bars and dims them to ogColor.
			if(isPreviousAnimationRunning)
			{
				StopCoroutine(previousAnimationCoroutine);
				m_Bg.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);			
				
				
				for(int i = 0; i < upperYellowBars.Length; i++)
				{
					upperYellowBars[i].gameObject.SetActive(false);
					rightYellowBars[i].gameObject.SetActive(false);
					lowerYellowBars[i].gameObject.SetActive(false);
					leftYellowBars[i].gameObject.SetActive(false);
				}
				for(uint i = 0 ; i < upperYellowBars.Length; i++)
				{
					upperYellowBars[i].color = ogColor;
					rightYellowBars[i].color = ogColor;
					lowerYellowBars[i].color = ogColor;
					leftYellowBars[i].color = ogColor;
				}
				
				for(uint i = 0 ; i < upperYellowBars.Length; i++)
				{
					upperYellowBars[i].color = ogColor;
					rightYellowBars[i].color = ogColor;
					lowerYellowBars[i].color = ogColor;
					leftYellowBars[i].color = ogColor;
				}
			}
			
			// The flag is set here rather than inside the coroutines, and each coroutine clears it
			// only after its last yield.
			isPreviousAnimationRunning = true;


			// The int overload excludes the maximum, so the result is 0 to 4 and one of the five
			// cases is taken. StartCoroutine runs the chosen routine up to its first yield at
			// once, so its opening loop re-shows any bars hidden above in the same frame.
			int animationType = UnityEngine.Random.Range(0, 5);
			switch(animationType)
			{
			case 0:
				previousAnimationCoroutine = StartCoroutine(runBlinkAnimation());
				break;
			case 1:
				previousAnimationCoroutine = StartCoroutine(runUpperRightLowerLeftAnimation());
				break;
			case 2:
				previousAnimationCoroutine = StartCoroutine(runRunningRightLightsAnimation());
				break;
			case 3:
				previousAnimationCoroutine = StartCoroutine(runSporadicBlinkAnimation());
				break;
			case 4:
				previousAnimationCoroutine = StartCoroutine(runCrossLightAnimation());
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Holds a full flash for 0.2 s, then runs four alternating steps: j=0 bright for 0.6 s,
		/// j=1 dim for 0.2 s, j=2 bright for 0.6 s, j=3 dim for 0.6 s. That is about 2.2 s in all.
		/// </summary>
		IEnumerator runBlinkAnimation()
		{
			m_Bg.color = Color.gray;
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(true);
				rightYellowBars[i].gameObject.SetActive(true);
				lowerYellowBars[i].gameObject.SetActive(true);
				leftYellowBars[i].gameObject.SetActive(true);
			}
			
			Color newColor = m_LightsColor;
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 1.0f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			yield return new WaitForSeconds(0.2f);
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 0.5f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			bool isOn = true;			
			for(int j = 0; j < 4; j++)
			{
				newColor.a = isOn ? 1.0f : 0.5f;
				for(uint i = 0; i < upperYellowBars.Length; i++)
				{
					upperYellowBars[i].color = newColor;
					rightYellowBars[i].color = newColor;
					lowerYellowBars[i].color = newColor;
					leftYellowBars[i].color = newColor;
				}
				
				for(uint i = 0; i < upperYellowBars.Length; i++)
				{
					upperYellowBars[i].color = newColor;
					rightYellowBars[i].color = newColor;
					lowerYellowBars[i].color = newColor;
					leftYellowBars[i].color = newColor;
				}
				
				isOn = !isOn;
				float timeToWait = 0.0f;
				
				if(j == 1)
				{
					timeToWait = 0.2f;
				}
				else
				{
					timeToWait = 0.6f;
				}
				yield return new WaitForSeconds(timeToWait);
			}
			
			// Reaching this point means the run was not interrupted, so the routine clears the
			// running flag and undoes its own setup.
			isPreviousAnimationRunning = false;
			
			m_Bg.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);			
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(false);
				rightYellowBars[i].gameObject.SetActive(false);
				lowerYellowBars[i].gameObject.SetActive(false);
				leftYellowBars[i].gameObject.SetActive(false);
			}	
		}
		
		/// <summary>
		/// Holds the opening flash for 0.5 s, then runs six 0.2 s checkerboard steps. On even j the
		/// even indices are bright and the odd ones dim; on odd j it is the reverse. With 6 bars,
		/// j=0 lights 0, 2 and 4, and j=1 lights 1, 3 and 5.
		/// </summary>
		IEnumerator runSporadicBlinkAnimation()
		{
			m_Bg.color = Color.gray;
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(true);
				rightYellowBars[i].gameObject.SetActive(true);
				lowerYellowBars[i].gameObject.SetActive(true);
				leftYellowBars[i].gameObject.SetActive(true);
			}
			
			Color newColor = m_LightsColor;
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 1.0f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 0.5f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			for(int j = 0; j < 6; j++)
			{
				bool isOn = false;
				if(j % 2 == 0)
				{
					isOn = true;
				}
				
				for(uint i = 0; i < upperYellowBars.Length; i++)
				{
					if(i % 2 == 0)
					{
						newColor.a = isOn ? 1.0f : 0.5f;
						upperYellowBars[i].color = newColor;
						rightYellowBars[i].color = newColor;
						lowerYellowBars[i].color = newColor;
						leftYellowBars[i].color = newColor;
					}
					else
					{
						newColor.a = !isOn ? 1.0f : 0.5f;
						upperYellowBars[i].color = newColor;
						rightYellowBars[i].color = newColor;
						lowerYellowBars[i].color = newColor;
						leftYellowBars[i].color = newColor;
					}
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			// The last step (j=5) leaves the odd indices bright, so this loop returns every bar to
			// half alpha before they are hidden.
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 0.5f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			isPreviousAnimationRunning = false;
			
			m_Bg.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);			
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(false);
				rightYellowBars[i].gameObject.SetActive(false);
				lowerYellowBars[i].gameObject.SetActive(false);
				leftYellowBars[i].gameObject.SetActive(false);
			}	
		}
		
		/// <summary>
		/// Runs a train of lights spaced two indices apart along all four sides, then a short tail
		/// pass. Each side needs at least four bars, because the tail indexes Length minus 4.
		/// </summary>
		IEnumerator runRunningRightLightsAnimation()
		{
			m_Bg.color = Color.gray;
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(true);
				rightYellowBars[i].gameObject.SetActive(true);
				lowerYellowBars[i].gameObject.SetActive(true);
				leftYellowBars[i].gameObject.SetActive(true);
			}
			
			Color newColor = m_LightsColor;
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 1.0f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 0.5f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			// Each step lights index i, plus i-2 and i-4 where they exist, holds for 50 ms, then
			// dims the same bars. With 8 bars, i=6 lights 6, 4 and 2 together.
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 1.0f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
				
				if(i >= 2)
				{
					upperYellowBars[i-2].color = newColor;
					lowerYellowBars[i-2].color = newColor;
					rightYellowBars[i-2].color = newColor;
					leftYellowBars[i-2].color = newColor;
				}
				
				if(i >= 4)
				{
					upperYellowBars[i - 4].color = newColor;
					lowerYellowBars[i - 4].color = newColor;
					rightYellowBars[i - 4].color = newColor;
					leftYellowBars[i - 4].color = newColor;
				}
				
				
				yield return new WaitForSeconds(0.05f);
				
				newColor.a = 0.5f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
				
				if(i >= 2)
				{
					upperYellowBars[i - 2].color = newColor;
					rightYellowBars[i - 2].color = newColor;
					lowerYellowBars[i - 2].color = newColor;
					leftYellowBars[i - 2].color = newColor;
				}
				
				if(i >= 4)
				{
					upperYellowBars[i - 4].color = newColor;
					rightYellowBars[i - 4].color = newColor;
					lowerYellowBars[i - 4].color = newColor;
					leftYellowBars[i - 4].color = newColor;
				}
			}
			
			// Tail pass over the last four indices. With 8 bars, i=4 lights 4 and 6, i=3 lights 5
			// and 7, i=2 lights 6 and i=1 lights 7. The i>2 test keeps Length-i+2 inside the
			// array, since at i=2 it would equal Length.
			for(int i = 4; i > 0; i--)
			{
				newColor.a = 1.0f;
				
				upperYellowBars[upperYellowBars.Length -i].color = newColor;
				rightYellowBars[upperYellowBars.Length - i].color = newColor;
				lowerYellowBars[upperYellowBars.Length - i].color = newColor;
				leftYellowBars[upperYellowBars.Length - i].color = newColor;
				
				if(i > 2)
				{
					upperYellowBars[upperYellowBars.Length - i + 2].color = newColor;
					lowerYellowBars[upperYellowBars.Length - i + 2].color = newColor;
					leftYellowBars[upperYellowBars.Length - i + 2].color = newColor;
					rightYellowBars[upperYellowBars.Length - i + 2].color = newColor;
				}
				
				yield return new WaitForSeconds(0.05f);
				
				newColor.a = 0.5f;
				upperYellowBars[upperYellowBars.Length -i].color = newColor;
				lowerYellowBars[upperYellowBars.Length - i].color = newColor;
				leftYellowBars[upperYellowBars.Length - i].color = newColor;
				rightYellowBars[upperYellowBars.Length - i].color = newColor;
				
				if(i > 2)
				{
					upperYellowBars[upperYellowBars.Length - i+2].color = newColor;
					lowerYellowBars[upperYellowBars.Length - i+2].color = newColor;
					leftYellowBars[upperYellowBars.Length - i+2].color = newColor;
					rightYellowBars[upperYellowBars.Length - i+2].color = newColor;
				}
			}
			isPreviousAnimationRunning = false;
			
			m_Bg.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);			
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(false);
				rightYellowBars[i].gameObject.SetActive(false);
				lowerYellowBars[i].gameObject.SetActive(false);
				leftYellowBars[i].gameObject.SetActive(false);
			}	
		}
		
		
		/// <summary>
		/// Runs two passes with a 0.2 s pause after each. The upper and right bars light forward
		/// from index 0 while the lower and left bars light backward from the last index, one step
		/// every 25 ms. With 8 bars, the first step lights upper[0], right[0], lower[7] and
		/// left[7].
		/// </summary>
		IEnumerator runUpperRightLowerLeftAnimation()
		{
			m_Bg.color = Color.gray;
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(true);
				rightYellowBars[i].gameObject.SetActive(true);
				lowerYellowBars[i].gameObject.SetActive(true);
				leftYellowBars[i].gameObject.SetActive(true);
			}
			
			Color newColor = m_LightsColor;
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 1.0f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 0.5f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			for(int j = 0; j < 2; j++)
			{
				for(int i = 0; i < upperYellowBars.Length; i++)
				{
					newColor.a = 1.0f;
					upperYellowBars[i].color = newColor;
					rightYellowBars[i].color = newColor;
					lowerYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					leftYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					
					yield return new WaitForSeconds(0.025f);
					
					newColor.a = 0.5f;
					upperYellowBars[i].color = newColor;
					rightYellowBars[i].color = newColor;
					lowerYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					leftYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			isPreviousAnimationRunning = false;
			
			m_Bg.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);			
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(false);
				rightYellowBars[i].gameObject.SetActive(false);
				lowerYellowBars[i].gameObject.SetActive(false);
				leftYellowBars[i].gameObject.SetActive(false);
			}	
		}
		
		/// <summary>
		/// Two points move in from both ends of every side and cross in the middle. Step i lights
		/// index i and index Length-1-i for 25 ms, with a 0.2 s pause after each pass. With 8 bars,
		/// i=0 lights 0 and 7, i=3 lights 3 and 4, and i=4 lights 4 and 3 again.
		/// </summary>
		IEnumerator runCrossLightAnimation()
		{
			m_Bg.color = Color.gray;
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(true);
				rightYellowBars[i].gameObject.SetActive(true);
				lowerYellowBars[i].gameObject.SetActive(true);
				leftYellowBars[i].gameObject.SetActive(true);
			}
			
			Color newColor = m_LightsColor;
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 1.0f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				newColor.a = 0.5f;
				upperYellowBars[i].color = newColor;
				rightYellowBars[i].color = newColor;
				lowerYellowBars[i].color = newColor;
				leftYellowBars[i].color = newColor;
			}
			
			for(int j = 0; j < 2; j++)
			{
				for(int i = 0; i < upperYellowBars.Length; i++)
				{
					newColor.a = 1.0f;
					upperYellowBars[i].color = newColor;
					rightYellowBars[i].color = newColor;
					lowerYellowBars[i].color = newColor;
					leftYellowBars[i].color = newColor;
					
					upperYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					rightYellowBars[upperYellowBars.Length - 1 -i].color = newColor;
					lowerYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					leftYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					
					yield return new WaitForSeconds(0.025f);
					
					// Dims both indices before the next step. On an odd Length, the middle step
					// has i equal to Length-1-i, so the same bar is set twice.
					newColor.a = 0.5f;
					upperYellowBars[i].color = newColor;
					rightYellowBars[i].color = newColor;
					lowerYellowBars[i].color = newColor;
					leftYellowBars[i].color = newColor;
					
					upperYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					rightYellowBars[upperYellowBars.Length - 1 -i].color = newColor;
					lowerYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
					leftYellowBars[upperYellowBars.Length - 1 - i].color = newColor;
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			// As in the other patterns, the flag is cleared only on an uninterrupted finish, and
			// then the background and bars are restored.
			isPreviousAnimationRunning = false;
			
			m_Bg.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);			
			
			for(int i = 0; i < upperYellowBars.Length; i++)
			{
				upperYellowBars[i].gameObject.SetActive(false);
				rightYellowBars[i].gameObject.SetActive(false);
				lowerYellowBars[i].gameObject.SetActive(false);
				leftYellowBars[i].gameObject.SetActive(false);
			}	
		}
	}
}
