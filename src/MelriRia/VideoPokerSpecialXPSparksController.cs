/*
 * Plays a repeating, staggered animation of five sparks and reports through m_notifyClose once its
 * owner sets m_canClose. play starts animateSparks, which rebuilds and plays one tween flow every
 * 7 seconds until the flag is set. It notifies either from the completion of a flow, after the
 * loop exits, or from OnDisable, and the shared notified flag keeps the coroutine from reporting
 * twice.
 */
using UnityEngine;
using System;
using System.Collections;

namespace MelriRia
{
	public class VideoPokerSpecialXPSparksController : MonoBehaviour 
	{
		/// <summary>
		/// animateSparks runs only when exactly this many spark objects are assigned.
		/// </summary>
		private const int SPARKS_AMOUNT = 5;
		public GameObject[] m_sparks;
		private GoTweenFlow m_tweenFlowSparks;

		/// <summary>
		/// Set by the owner to ask the loop to stop and report.
		/// </summary>
		public bool m_canClose = false;
		public Action m_notifyClose;

		public void play()
		{
			StartCoroutine(animateSparks());
		}

		// Hiding the screen on close stops animateSparks, so a close that comes after the current
		// flow has finished is notified here; a flow still running notifies when it completes.
		void OnDisable()
		{
			if(m_canClose && m_tweenFlowSparks != null && m_tweenFlowSparks.state == GoTweenState.Complete)
			{
				m_notifyClose();
			}
		}

		private IEnumerator animateSparks()
		{
			// With any other count, the coroutine ends at once and never calls m_notifyClose.
			if(m_sparks.Length == SPARKS_AMOUNT)
			{
				// This is shared by the completion handlers of every flow built in this coroutine,
				// so at most one notification comes from here.
				bool notified = false;
				while(!m_canClose)//that means that close wasn't called 
				{		
					m_tweenFlowSparks = new GoTweenFlow();
					
					// Each spark scales up for 0.5 s while turning 180° about z (relative) over 1
					// s, then scales to zero from 0.5 s after its start; spark 0 runs from 0.5 s
					// to 1.5 s.
					m_tweenFlowSparks.insert(.5f, m_sparks[0].transform.scaleTo(.5f, new Vector3(1, 1, 1), false));
					m_tweenFlowSparks.insert(.5f, m_sparks[0].transform.rotationTo(1, Quaternion.Euler(0, 0, 180), true));
					m_tweenFlowSparks.insert(1, m_sparks[0].transform.scaleTo(.5f, new Vector3(0, 0, 0), false));
					
					m_tweenFlowSparks.insert(2, m_sparks[1].transform.scaleTo(.5f, new Vector3(.7f, .7f, .7f), false));
					m_tweenFlowSparks.insert(2, m_sparks[1].transform.rotationTo(1, Quaternion.Euler(0, 0, 180), true));
					m_tweenFlowSparks.insert(2.5f, m_sparks[1].transform.scaleTo(.5f, new Vector3(0, 0, 0), false));
					
					m_tweenFlowSparks.insert(3.2f, m_sparks[2].transform.scaleTo(.5f, new Vector3(1.3f, 1.3f, 1.3f), false));
					m_tweenFlowSparks.insert(3.2f, m_sparks[2].transform.rotationTo(1, Quaternion.Euler(0, 0, 180), true));
					m_tweenFlowSparks.insert(3.7f, m_sparks[2].transform.scaleTo(.5f, new Vector3(0, 0, 0), false));
					
					m_tweenFlowSparks.insert(4, m_sparks[3].transform.scaleTo(.5f, new Vector3(1, 1, 1), false));
					m_tweenFlowSparks.insert(4, m_sparks[3].transform.rotationTo(1, Quaternion.Euler(0, 0, 180), true));
					m_tweenFlowSparks.insert(4.5f, m_sparks[3].transform.scaleTo(.5f, new Vector3(0, 0, 0), false));
					
					// The last scale-out ends at 5.9 + 0.5 = 6.4 s, inside the 7 s wait below, so
					// each flow completes before the next one is built.
					m_tweenFlowSparks.insert(5.4f, m_sparks[4].transform.scaleTo(.5f, new Vector3(.6f, .6f, .6f), false));
					m_tweenFlowSparks.insert(5.4f, m_sparks[4].transform.rotationTo(1, Quaternion.Euler(0, 0, 180), true));
					m_tweenFlowSparks.insert(5.9f, m_sparks[4].transform.scaleTo(.5f, new Vector3(0, 0, 0), false));

					m_tweenFlowSparks.setOnCompleteHandler((Tween) => 
					                                       {
						                                       // When close was allowed while this flow ran,
						                                       // notification happens as soon as it finishes.
						                                       if(m_canClose && !notified)
						                                       {
							                                       notified = true;
							                                       m_notifyClose();
						                                       }
					                                       });

					m_tweenFlowSparks.play();
					yield return new WaitForSeconds(7);
				}
				// Covers a close that was set after the last flow had already completed, when the
				// handler saw m_canClose still false.
				if(!notified)
				{
					notified = true;
					m_notifyClose();
				}
			}
		}
	}
}
