/*
 * Holds a stage tag for saving each challenge's completion flag and accumulated count. The first
 * SaveChallengeState packs those two values into a ChallengeState and passes it to the overload
 * that takes one. GetChallengeState returns null.
 */
using UnityEngine;

namespace MelriRia
{
    public class ChallengeSavedStateController {
        [System.Serializable]
    	public class ChallengeState{
    		public bool complete;
    		public int accumulated;
    	}

    	private static readonly string STORAGE_SUFFIX = "_Challenge_";

    	private string m_RequestTag;

        public ChallengeSavedStateController (string stage) {
    		// A null stage is stored as an empty string, so m_RequestTag is never null.
    		m_RequestTag = string.IsNullOrEmpty(stage) ? string.Empty : stage;
    	}
        
        public ChallengeState GetChallengeState (string id) {
            return null;
    	}

        public void SaveChallengeState (string id, bool complete, int accumulated) {
            ChallengeState state = new ChallengeState ();
            state.accumulated = accumulated;
            state.complete = complete;

            SaveChallengeState (id, state);
    	}
    	
        public void SaveChallengeState (string id, ChallengeState challenge_state) {
            
    	}
        
    }    
}
