/*
 * Runs the flying-sack bonus. After setInitialCoinAmount, informAboutCoinTargetPosition and
 * setOnClosedAction are called, StartMoving starts looped background sound and spawns a lantern
 * each second. The first lantern tapped stops spawning, plays the end music and shows the real
 * win, while every other lantern shows a random fake win and fades. When the tapped lantern
 * reports it is out, the screen waits one second, closes and passes the win to onClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class PandaFlyingSack : MonoBehaviour, IFlyingSackScreen
	{
		public const string FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG = "seen flying sack lantern instructions";
		
		public GameObject lanternPrefab;
		public ParticleSystem backgroundEmitter;
		
		public static readonly int maxNumOfLanterns = 7;
		public static readonly float numberOfLanternsPerSecond = 1f;
		
		public AudioClip endGameMusic;
		public AudioClip backgroundSound;

		private AudioSource m_backSoundSource;
		public GameObject instructions;
		public GameObject coinPrefab;
		private bool didPress = false;
		private bool isEnding = false;
		private long totalBet;
		
		private Action<long, bool> onClose;
		
		private long m_coinAmount;
		private Vector3 m_coinsTargetPosition;
		private Screen screen;
		
		private List<FlyingSackLantern> lanterns = new List<FlyingSackLantern>();
		Vector3 previousPosition = new Vector3(0,0,0);
		
		
		void OnDestroy()
		{
			onClose = null;
			coinPrefab = null;
			instructions = null;
			endGameMusic = null;
			backgroundSound =null;
			backgroundEmitter = null;
			lanternPrefab = null;
		}

		void Awake()
		{
			// Instructions appear only on the first run; the key is saved straight away so that
			// later runs hide them.
			if (PlayerPreferencesWriter.HasKey(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG))
			{
				instructions.SetActive(false);
			}
			else
			{
				PlayerPreferencesWriter.SetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG, "yes");
				PlayerPreferencesWriter.Save();
				instructions.SetActive(true);
			}
		}

		public void setOnClosedAction(Action<long, bool> action)
		{
			onClose = action;
		}

		public void setInitialCoinAmount(long winAmount, long totalBet)
		{
			m_coinAmount = winAmount;
			this.totalBet = totalBet;
		}

		public void informAboutCoinTargetPosition(Vector3 targetPosition)
		{
			// Coins always fly at z -1, whatever z is passed in.
			m_coinsTargetPosition = new Vector3(targetPosition.x, targetPosition.y, -1f);
		}

		public void StartMoving()
		{
			SoundManager.sharedManager().stopSpinSound();
			m_backSoundSource = SoundManager.sharedManager().PlayEffectLooped(backgroundSound);
			screen = GetComponent<Screen>();
			StartCoroutine(EmittingCoroutine());
		}

		private IEnumerator EmittingCoroutine()
		{
			while (!didPress)
			{
				// Because the check is <=, up to eight lanterns can be alive: at seven one more is
				// spawned, and at eight none is.
				if (lanterns.Count <= maxNumOfLanterns)
				{				
					InstantiateLantern();
				}
				// At one lantern per second this waits 1 second, and the loop exits at the first
				// wake after a tap.
				yield return new WaitForSeconds(1/numberOfLanternsPerSecond);
			}
		}
		
		private void InstantiateLantern()
		{
			FlyingSackLantern sack = Instantiate(lanternPrefab).GetComponent<FlyingSackLantern>();
			sack.gameObject.transform.parent = transform;
			sack.transform.localPosition = new Vector3(0,0,0);
			int mapSideEdge = 375;
			// The start x is an integer in [-375, 375) below the screen, redrawn until it is at
			// least 100 away from the previous lantern's start.
			Vector3 first = new Vector3(UnityEngine.Random.Range(-mapSideEdge, mapSideEdge), -450f,0);
			while(Mathf.Abs(previousPosition.x - first.x) < 100)
			{
				first = new Vector3(UnityEngine.Random.Range(-mapSideEdge, mapSideEdge), -450f,0);
			}
			previousPosition = first;
			
			// Each lantern rises 880 units with up to 20 units of sideways drift, over 7.5
			// seconds.
			Vector3 second = new Vector3(UnityEngine.Random.Range(-20, 20), 880f, 0);
			sack.setPath(first, first + second);
			sack.startMovement(7.5f);
			lanterns.Add(sack);
			sack.onOutOfScreen += onLanternOut;
			sack.onPressed += onLanternPressed;
		}
		
		public void onLanternOut(FlyingSackLantern lantern)
		{
			lanterns.Remove(lantern);
			// After a tap, only the tapped lantern still reports out, once its shrink finishes;
			// that report starts the ending, and isEnding keeps it to a single run.
			if(didPress && !isEnding)
			{
				isEnding = true;
				StartCoroutine(endCoroutine());
			}
		}
		
		public void onLanternPressed(FlyingSackLantern pressedLantern)
		{
			if(!didPress)
			{
				didPress = true;
				instructions.SetActive(false);
				SoundManager.sharedManager().StopEffectLooped(m_backSoundSource);
				SoundManager.sharedManager().playEffect(endGameMusic);
				foreach(FlyingSackLantern lantern in lanterns)
				{
					if(lantern == pressedLantern)
					{
						lantern.startEndAnimation(2f, m_coinsTargetPosition, coinPrefab, m_coinAmount);
					}
					else
					{
						// The cast truncates the random draw before the multiplication, so a draw
						// of 3.7 with a bet of 100 shows 300.
						long lanternWin = (long)UnityEngine.Random.Range(FlyingSackData.DEFAULT_FLYING_SACK_MIN_WIN, FlyingSackData.DEFAULT_FLYING_SACK_MAX_WIN) * totalBet;
						lantern.startFadeAnimation(lanternWin);
					}
				}
			}
				
		}
		
		private IEnumerator endCoroutine()
		{
			backgroundEmitter.Stop();
			
			yield return new WaitForSeconds(1);
			OnClose();
		}
			
		private void OnClose()
		{
			SoundManager.sharedManager().playSpinSound();
			screen.Close();
			if(onClose != null)
			{
				onClose(m_coinAmount, true);
			}
		}
	}
}
