/*
 * Maps a generator type to a new instance of the matching bonus results generator, so every call
 * returns a fresh object.
 */
namespace MelriRia
{
    public static class BonusResultsGeneratorFactory
    {
        public enum BonusResultsGeneratorType
        {
            FixedLength,
            LimitedLength,
            LimitedLengthWithLevels,
            LimitedLengthWithCompletionReward,
            LimitedLengthWithBucketFilling,
            UnlimitedLengthWithInventory
        }
        /// <summary>
        /// Each of the six enum members has a case, so null is returned only for a value outside
        /// the enum, such as an out-of-range integer cast to it.
        /// </summary>
        public static IBonusResultsGenerator GetResultsGenerator(BonusResultsGeneratorType generatorType)
        {
            IBonusResultsGenerator generator = null;

            switch (generatorType)
            {
                case BonusResultsGeneratorType.LimitedLength:
                    generator = new LimitedLengthBonusResultsGenerator();
                    break;
                case BonusResultsGeneratorType.LimitedLengthWithLevels:
                    generator = new LimitedLengthWithLevelsBonusResultsGenerator();
                    break;
                case BonusResultsGeneratorType.LimitedLengthWithCompletionReward:
                    generator = new LimitedLengthBonusResultsGeneratorWithCompletionReward();
                    break;
                case BonusResultsGeneratorType.UnlimitedLengthWithInventory:
                    generator = new UnlimitedLengthWithInventoryBonusResultsGenerator();
					break;
				case BonusResultsGeneratorType.LimitedLengthWithBucketFilling:
					generator = new LimitedLengthBucketFillingBonusResultsGenerator();
					break;
                case BonusResultsGeneratorType.FixedLength:
                    // This generator's three-argument overload only logs an error and returns
                    // null, so callers reach a working result through its overloads that take an
                    // item count or a reward list.
                    generator = new FixedLengthBonusResultGenerator();
                    break;
            }

            return generator;
        }
    }

}
