/*
 * Holds a server stage reply for a challenge: which of its three milestones were completed, and
 * the challenge id. All values are set once in the constructor, and the reply identifies itself to
 * stage handling as CHALLENGE_RESPONSE.
 */
namespace MelriRia {
    public class ChallengeStageResponse : IStageData {
        public bool didCompleteFirstMilestone {
            get;
            private set;
        }

        public bool didCompleteSecondMilestone {
            get;
            private set;
        }

        public bool didCompleteThirdMilestone {
            get;
            private set;
        }

        public string challengeID {
            get;
            private set;
        }

        public ChallengeStageResponse(bool didCompleteFirstMilestone, bool didCompleteSecondMilestone, bool didCompleteThirdMilestone, string challengeID) {
            this.didCompleteFirstMilestone = didCompleteFirstMilestone;
            this.didCompleteSecondMilestone = didCompleteSecondMilestone;
            this.didCompleteThirdMilestone = didCompleteThirdMilestone;
            this.challengeID = challengeID;
        }

        /// <summary>
        /// Stage consumers branch on this tag to treat the object as a challenge response.
        /// </summary>
        public eStageDataType getStageDataType() {
            return eStageDataType.CHALLENGE_RESPONSE;
        }
    }
}
