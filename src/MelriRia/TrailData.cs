/*
 * Stores trail progress in PlayerPreferencesWriter, keyed by lobby tag: accumulated challenge
 * scores, per-node unlock flags and two first-time-seen flags. Every write is flushed at once. A
 * static helper also reports challenge progress to the server and only logs the outcome.
 */
using System;
namespace MelriRia
{
	public class TrailData 
	{
		/// <summary>
		/// Challenge score keys are made of the lobby tag, "_", the challenge id and this suffix,
		/// for example lobbyA_c7_accumulated.
		/// </summary>
		private static readonly string ACCUMULATION_SUFFIX = "_accumulated";
		
		private const int INITIAL_ACCUMULATED_AMOUNT = 0;
		
		private const bool INITIAL_COLLECT_STATE = false;

		public void setTrailChallengeAccumulatedScore(string challenge_id, string lobbyTag, int newAccumulatedAmount)
		{
			string accumulatedKey = lobbyTag + "_" + challenge_id + ACCUMULATION_SUFFIX;
			PlayerPreferencesWriter.SetInt(accumulatedKey, newAccumulatedAmount);
			PlayerPreferencesWriter.Save();
		}

		/// <summary>
		/// For example, lobby tag lobbyA, chapter 2 and node 5 give the key
		/// lobbyA_chapter_2_node_5; a missing key counts as locked.
		/// </summary>
		public bool getIsTrailNodeUnlocked(string lobbyTag, int chapterID, int nodeID)
		{
			string accumulatedKey = lobbyTag + "_chapter_" + chapterID + "_node_" + nodeID;
			if(PlayerPreferencesWriter.HasKey(accumulatedKey))
			{
				return PlayerPreferencesWriter.GetBool(accumulatedKey);	
			}else
			{
				return false;
			}
		}

		public void setIsTrailNodeUnlocked(string lobbyTag, int chapterID, int nodeID, bool isUnlocked)
		{
			string accumulatedKey = lobbyTag + "_chapter_" + chapterID + "_node_" + nodeID;
			PlayerPreferencesWriter.SetBool(accumulatedKey, isUnlocked);
			PlayerPreferencesWriter.Save();
		}
		
		/// <summary>
		/// Reading a missing score has a side effect: it writes and flushes a zero entry before
		/// returning it.
		/// </summary>
		public PandaChallengeDataPack getTrailChallengeData(string challenge_id, string lobbyTag)
		{
			PandaChallengeDataPack pack = new PandaChallengeDataPack();
			
			string accumulatedKey = lobbyTag + "_" + challenge_id + ACCUMULATION_SUFFIX;
			
			//next get the persistent progress data
			if (PlayerPreferencesWriter.HasKey(accumulatedKey))
			{
				pack.accumulated = PlayerPreferencesWriter.GetInt(accumulatedKey);
			}else // if not defined yet, we will write it into PlaPref
			{
				PlayerPreferencesWriter.SetInt(accumulatedKey, INITIAL_ACCUMULATED_AMOUNT);
				PlayerPreferencesWriter.Save();

				pack.accumulated = INITIAL_ACCUMULATED_AMOUNT;
			}
			
			return pack;
		}

		/// <summary>
		/// Sends the challenge id, trail id, score and the UPDATE_CHALLENGE_PROGRESSION action to
		/// trailplayerinformation.php; the reply is handled only in the callback, and nothing is
		/// returned to the caller.
		/// </summary>
		public static void sendUpdatePlayerChallengeDataToServer(IPlayer player, string challengeId, string trailId, int accumulated)
		{
			ServerRequest request = Reporter.getStandardServerRequest(player);

			request.addField("challenge_id", challengeId);
			request.addField("trail_id", trailId);
			request.addField("score", accumulated.ToString());
			
			request.addField("action", "UPDATE_CHALLENGE_PROGRESSION");

			request.sendRequest("trailplayerinformation.php", delegate(ServerResponse www) {
				
				LogManager.sharedManager.Log("trailplayerinformation:" + www.text);
				
				JSONObject jsonObject = new JSONObject( www.text ,false);

				// Success needs a boolean success field set to true; a missing, non-boolean or
				// false field logs a warning.
				bool success = false;
				if (jsonObject.hasFieldOfType("success", JSONObject.Type.BOOL))
				{
					success = jsonObject.GetField("success").b;
				}
				if (!success)
				{
					LogManager.sharedManager.LogWarnning("Failed to update trail player information data!");
					return;
				}
			});
		}

		/// <summary>
		/// Both first-time flags read as false until they are written.
		/// </summary>
		public bool didPlayerSeeFirstTimeExpTrail(string lobbyTag) 
		{
			string accumulatedKey = lobbyTag + "_SeenFirstTimeExpTrail";
			if(PlayerPreferencesWriter.HasKey(accumulatedKey))
			{
				return PlayerPreferencesWriter.GetBool(accumulatedKey);
			}
			else
			{
				return false;
			}
		}

		public bool didPlayerSeeFirstTimeExpMachine(string lobbyTag) 
		{
			string accumulatedKey = lobbyTag + "_SeenFirstTimeExpMachine";
			if(PlayerPreferencesWriter.HasKey(accumulatedKey))
			{
				return PlayerPreferencesWriter.GetBool(accumulatedKey);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This only ever sets the flag to true; nothing here resets it.
		/// </summary>
		public void setFirstTimeExpTrailSeen(string lobbyTag)
		{
			string accumulatedKey = lobbyTag + "_SeenFirstTimeExpTrail";
			PlayerPreferencesWriter.SetBool(accumulatedKey, true);
			PlayerPreferencesWriter.Save();
		}

		public void setFirstTimeExpMachineSeen(string lobbyTag)
		{
			string accumulatedKey = lobbyTag + "_SeenFirstTimeExpMachine";
			PlayerPreferencesWriter.SetBool(accumulatedKey, true);
			PlayerPreferencesWriter.Save();
		}
	}
}
