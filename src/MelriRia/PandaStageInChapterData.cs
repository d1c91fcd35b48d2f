/*
 * A serializable stage node in a chapter: node id, node type, associated challenge id, and an
 * array of required challenge ids.
 */
using System;

namespace MelriRia
{
	[System.Serializable]
	public struct PandaStageInChapterData
	{
	    public int nodeID;
	    public int[] challengeRequirementID;
	    public int associatedChallengeID;
	    public ePandaTrailNodeType nodeType;
	}
}
