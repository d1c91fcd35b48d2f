/*
 * Component holding the last played chapter and node and whether the previous stage was a machine,
 * all reset in Awake.
 */
using MelriRia;

public class PandaTrailPersistentData : UnityEngine.MonoBehaviour
{
	public int lastPlayedChapterID { get; set; }
	public int lastPlayedNodeID { get; set; }
	public bool previousStageIsMachine { get; set; }

	void Awake ()
	{
		previousStageIsMachine = false;
		// -1 is the starting value before any chapter or node has been recorded.
		lastPlayedChapterID = -1;
		lastPlayedNodeID = -1;
	}
}
