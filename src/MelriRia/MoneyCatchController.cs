/*
 * Runs a bill-catching bonus. SetupBonus spawns a full set of bills, and each frame every bill is
 * pushed with a random force so they drift. Pressing a bill spends one catch and the first
 * remaining result, shows a points popup and particles, tweens the score and tops the bills back
 * up to MAX_NUM_OF_BILLS. When catches reach zero, the bills stop being pushed, the background
 * loop stops, the score display moves and grows, and the screen closes, reporting m_Score.
 * m_CanCatch blocks input while a catch is being handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	public class MoneyCatchController : MonoBehaviour {

		[SerializeField]
		private TMPro.TextMeshPro m_RemainingCatchesText;
		[SerializeField]
		private TMPro.TextMeshPro m_ScoreText;
		[SerializeField] 
		private GameObject m_ScoreTextCointainer;
		[SerializeField]
		private tk2dUIItem m_BillPrefab;
		[SerializeField]
		private Transform m_Vent1Transform;
		[SerializeField]
		private GameObject m_Particles;
		[SerializeField]
		private PointsTween m_Points;
		[SerializeField]
		private int MAX_NUM_OF_BILLS = 20;
		[SerializeField]
		private float Force = 50;
		[SerializeField]
		private float ForceVectorMagnitude = 100;
		[SerializeField]
		private AudioClip m_MoneyPickEffect;
		[SerializeField]
		private AudioClip BackgroundSoundEffect;
		private AudioSource BackgroundSoundLooped;

		public int ScoreProp
		{
			get{ return m_Score; }
			set 
			{ 
				m_Score = value; 
				m_ScoreText.text = m_Score.ToString();
			}
		}
		private int m_Score;

		/// <summary>
		/// Tracks live bills. It is raised before spawning and lowered on each catch.
		/// </summary>
		int m_NumberOfCurrentBills;
		private int NumberOfCatches
		{
			get{ return m_NumberOfCatches; }
			set 
			{ 
				m_NumberOfCatches = value; 
				m_RemainingCatchesText.text = m_NumberOfCatches.ToString();
			}
		}
		private int m_NumberOfCatches;
		private Screen m_Screen;
		private System.Action<int> m_OnBonusEnded;
		private List<int> m_Results;
		/// <summary>
		/// Holds every live bill with its Rigidbody. Update iterates the keys, so bills are added
		/// and removed only from the spawn and catch handlers.
		/// </summary>
		private Dictionary<tk2dUIItem , Rigidbody> m_ButtonToRigidBodyDict;
		private GoTween m_ScoreTween;
		private bool m_CanCatch;

		void Awake()
		{
			m_Screen = GetComponent<Screen>();
			m_ButtonToRigidBodyDict = new Dictionary<tk2dUIItem, Rigidbody>();
			ScoreProp = 0;
			NumberOfCatches = 0;
			BackgroundSoundLooped = SoundManager.sharedManager().PlayEffectLooped(BackgroundSoundEffect);
		}
		
		void Update()
		{
			foreach (tk2dUIItem item in m_ButtonToRigidBodyDict.Keys)
			{
				// Each axis is random within plus or minus ForceVectorMagnitude, then scaled by
				// Force, so the defaults give up to 5000 per axis with z left at 0. Setting Force
				// to 0 stops the pushes.
				Vector3 forceVector = new Vector3(UnityEngine.Random.Range(-ForceVectorMagnitude, ForceVectorMagnitude), UnityEngine.Random.Range(-ForceVectorMagnitude, ForceVectorMagnitude))*Force;
				m_ButtonToRigidBodyDict[item].AddForce(forceVector);
			}
		}
		
		public void SetupBonus(int numberOfCatches, List<int> results, System.Action<int> onBonusEnded)
		{
			m_Results = results;
			NumberOfCatches = numberOfCatches;
			m_OnBonusEnded = onBonusEnded;
			instantiateBills(MAX_NUM_OF_BILLS);
		}
		
		private void instantiateBills(int numOfBills) 
		{
			m_NumberOfCurrentBills += numOfBills;
			for (int i = 0; i < numOfBills; ++i)
			{
				tk2dUIItem bill = (Instantiate(m_BillPrefab.gameObject) as GameObject).GetComponent<tk2dUIItem>();
				bill.transform.SetParent(transform, false);
				// Bills spawn across a random x from -400 to 399 at a fixed height, in local
				// space.
				bill.transform.localPosition = new Vector3((float)Random.Range(-400,400),300, -3);
				bill.OnDownUIItem += onCatchBill;
				m_ButtonToRigidBodyDict.Add(bill, bill.GetComponent<Rigidbody>());
			}

			m_CanCatch = true;
		}
		
		private void onCatchBill(tk2dUIItem bill)
		{
			if (!m_CanCatch)
			{
				return;
			}

			// The pressed bill stops taking input even if the catch is refused.
			bill.enabled = false;

			// Results are taken from the front of the list. For example, [50, 20] awards 50 and
			// then 20.
			if (NumberOfCatches > 0 && m_Results.Count > 0)
			{
				m_CanCatch = false;

				SoundManager.sharedManager().playEffect(m_MoneyPickEffect);
				PointsTween points = (Instantiate(m_Points) as PointsTween).GetComponent<PointsTween>();
				points.transform.position = bill.transform.position;
				Instantiate(m_Particles, bill.transform.position, Quaternion.identity);
				m_ButtonToRigidBodyDict.Remove(bill);
				Destroy(bill.gameObject);
				NumberOfCatches--;
				m_NumberOfCurrentBills--;
				points.m_Points.text = "+" + m_Results[0];
				addScore(m_Results[0]);
				m_Results.RemoveAt(0);
			}
			// Refills the pool. After one catch with 20 as the maximum, 19 bills remain, so one is
			// spawned.
			checkIfNeedInstantiateMoreBills();
			CheckIfBonusEnded();
		}
		
		private void addScore(int scoreToAdd)
		{
			// Completing the running tween jumps the score to its end value, so the new relative
			// tween adds onto the full prior total.
			if (m_ScoreTween != null)
			{
				m_ScoreTween.complete();
			}
			GoTweenConfig config = new GoTweenConfig();
			// true makes the tween add scoreToAdd to the current ScoreProp over one second.
			IntTweenProperty scoreProp = new IntTweenProperty("ScoreProp", scoreToAdd, true);
			config.addTweenProperty(scoreProp);
			m_ScoreTween = new GoTween(this, 1, config, tweenRef => { });
			Go.addTween(m_ScoreTween);
		}
		
		private void checkIfNeedInstantiateMoreBills() 
		{		
			if (m_NumberOfCurrentBills < MAX_NUM_OF_BILLS)
			{
				instantiateBills(MAX_NUM_OF_BILLS - m_NumberOfCurrentBills);
			}
		}

		private void CheckIfBonusEnded()
		{
			// Input is re-enabled here only while catches remain.
			if (NumberOfCatches == 0)
			{
				m_CanCatch = false;
				StartCoroutine(endExperienceCoroutine());
			}
			else
			{
				m_CanCatch = true;
			}
		}

		private IEnumerator endExperienceCoroutine()
		{
			// Forces the score to its final value before it is shown and reported.
			if (m_ScoreTween != null)
			{
				m_ScoreTween.complete();
			}
			Force = 0;
			SoundManager.sharedManager().StopEffectLooped(BackgroundSoundLooped);
			yield return new WaitForSeconds(1.0f);
			GoTweenChain chain = new GoTweenChain();
			// The chain moves the score for 2 s, pauses 1 s and scales it to double size over 0.5
			// s, all inside the 5 s wait that follows.
			GoTween positionsTween = m_ScoreTextCointainer.transform.positionTo(2, new Vector3(512,364,m_ScoreTextCointainer.transform.position.z));
			GoTween scaleTween = m_ScoreTextCointainer.transform.scaleTo(0.5f, Vector3.one * 2);
			chain.append(positionsTween);
			chain.appendDelay(1);
			chain.append(scaleTween);
			chain.play();
			yield return new WaitForSeconds(5.0f);
			m_Screen.Close(() => m_OnBonusEnded(m_Score));
		}
	}
}
