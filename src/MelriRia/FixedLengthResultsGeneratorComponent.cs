/*
 * A Unity component that passes its inspector-set strip length and item list to a fixed-length
 * generator from BonusResultsGeneratorFactory. It fetches that generator in Start, or on the first
 * generate call if that runs first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class FixedLengthResultsGeneratorComponent : MonoBehaviour, IResultGeneretorComponent
    {
        [SerializeField]
        private int stripLength;

		[SerializeField]
		private List<int> possibleItemResults;

        AbstractBonus bonus;
		private FixedLengthBonusResultGenerator resultGenerator;

        private void Start()
        {
            if(resultGenerator == null)
            {
                resultGenerator = (FixedLengthBonusResultGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.FixedLength);
            }
        }

        public List<BonusResultEntry> generate(int bonusScore)
        {
            if(resultGenerator == null)
            {
				resultGenerator = (FixedLengthBonusResultGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.FixedLength);
            }
            // Returns whatever list the generator builds. The component applies no checks of its
            // own to stripLength or possibleItemResults.
            return resultGenerator.GenerateBonusResults(bonusScore, stripLength, possibleItemResults);

		}
    }

}
