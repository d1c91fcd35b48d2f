/*
 * Chooses a concrete fixed-option score generator from the bonus type at construction and forwards
 * every call to it.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MelriRia
{
    public class FixedOptionBonusScoreGenerator
    {
        public AbstractFixedOptionScoreGenerator m_ScoreGenerator;
        public static readonly int MAX_SCORE_MULTIPLYIER = 625;
        public static readonly int MIN_SCORE_MULTIPLYIER = 75;

        /// <summary>
        /// Only Roullette and FortuneFrenzy are matched. Any other type leaves m_ScoreGenerator
        /// null, and every forwarding method then throws a NullReferenceException.
        /// </summary>
        public FixedOptionBonusScoreGenerator(FixedOptionBonusType fobgtype)
        {
            switch (fobgtype)
            {
                case FixedOptionBonusType.Roullette:
                    m_ScoreGenerator = new RoulletteScoreGenerator();
                    break;
                case FixedOptionBonusType.FortuneFrenzy:
                    m_ScoreGenerator = new FortuneFrenzyBonusScoreGenerator();
                    break;
            }
        }
        public int GenerateBonusScore()
        {
            return m_ScoreGenerator.GenerateBonusScore();
        }

        public IBonusResultData getBonusResultData()
        {
            return m_ScoreGenerator.getBonusResultData();
        }

        public Dictionary<string, string> getBonusReportParameters()
        {
			return m_ScoreGenerator.getBonusReportParameters();
        }

        public void Reset()
        {
            m_ScoreGenerator.Reset();
        }
    }
}
