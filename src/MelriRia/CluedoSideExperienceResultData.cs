/*
 * Per-spin snapshot of the Cluedo game that CluedoSideExperience adds to a result set. It records
 * whether the game was won or ended, the amount won (0 unless won) and whether this spin started a
 * new game.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
	public class CluedoSideExperienceResultData : ISideExperienceResultData
	{
		public CluedoSideExperienceResultData(bool isWon, bool isGameOver, long winAmount, bool isNewGame)
		{
			this.isWon = isWon;
			this.isGameOver = isGameOver;
			this.winAmount = winAmount;
			this.isNewGame = isNewGame;
		}

		public bool isGameOver
		{
			get;
			set;
		}

		public bool isWon
		{
			get;
			set;
		}

		public long winAmount
		{
			get;
			set;
		}

		public bool isNewGame
		{
			get;
			set;
		}

        public SideExperienceDataType type
		{
			get
			{
				return SideExperienceDataType.CLUEDO;
			}
		}
    }
}
