/*
 * Holds a challenge's name and its coin reward amount and reward type as public fields on a Unity
 * component, with no behaviour of its own.
 */
using UnityEngine;

namespace MelriRia
{
	public class BonanzaChallengeComponent : MonoBehaviour
	{
		//
		// Constants
		//
		public enum ChallengeComponentRewardType {
			COINS
		};
		
		//
		// Fields
		//
		public string challengeName;
		
		///////// Rewards ////////
		public int challengeCoinReward;
		public ChallengeComponentRewardType type;


		//
		// MonoBehaviour Functions
		//

		void Start()
		{
		}
		
		void Update()
		{
		}
	}
}
