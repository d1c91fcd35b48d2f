/*
 * Base for fixed-option score generators: subclasses must produce a score, while result data and
 * report parameters default to null and Reset does nothing.
 */
using System.Collections.Generic;
namespace MelriRia
{
    public abstract class AbstractFixedOptionScoreGenerator
    {
        public abstract int GenerateBonusScore();
        public virtual IBonusResultData getBonusResultData()
        {
            return null;
        }
        public virtual Dictionary<string, string> getBonusReportParameters()
        {
			return null;
        }
        public virtual void Reset()
        {

        }
    }
}
