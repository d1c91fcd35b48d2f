/*
 * A Unity component that holds the inspector settings for a bucket-filling bonus strip and passes
 * them to a generator from BonusResultsGeneratorFactory. It fetches the generator in Start, or on
 * the first generate call if that comes first, and reuses it afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class BucketFillingResultGeneratorComponet : MonoBehaviour, IResultGeneretorComponent
    {
        [SerializeField]
        private int maxStripLength;

        [SerializeField]
		private List<int> bucketsSizes;

        [SerializeField]
		private List<int> bucketRangeRatios;

        [SerializeField]
        private bool hasWild;

        [SerializeField]
        private int wildRatio;

		private LimitedLengthBucketFillingBonusResultsGenerator resultGenerator;
		private void Start()
		{
            if(resultGenerator == null)
            {
				resultGenerator = (LimitedLengthBucketFillingBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling);
            }
        }
        public List<BonusResultEntry> generate(int bonusScore)
        {
            if(resultGenerator == null)
			{
				resultGenerator = (LimitedLengthBucketFillingBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling);
            }
            // Without the wild option the four-argument overload builds the strip. Otherwise
            // hasWild and wildRatio go to the overload that may swap in a wild entry.
            if (!hasWild)
			{
				return resultGenerator.GenerateBonusResults(bonusScore, maxStripLength, bucketsSizes, bucketRangeRatios);
            }
			return resultGenerator.GenerateBonusResults(bonusScore, maxStripLength, bucketsSizes, bucketRangeRatios, true, wildRatio);
        }
	}

}
