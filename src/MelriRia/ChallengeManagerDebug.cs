/*
 * Challenge manager whose override of sendUpdatePlayerChallengeDataToServer is empty, so that step
 * does nothing.
 */
using UnityEngine;


namespace MelriRia{
	public class ChallengeManagerDebug : ChallengeManager{
		
		
		public ChallengeManagerDebug(ChallengeConstructorData challengeData, string machineTag, IPlayer player) : base(challengeData,machineTag,player){
			
			
		}
		
		public override void sendUpdatePlayerChallengeDataToServer(){
		}
	}
}
