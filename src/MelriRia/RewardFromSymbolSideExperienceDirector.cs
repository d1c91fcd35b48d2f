/*
 * Builds the reward-from-symbol win before line display by pairing the per-symbol data on visible
 * symbols with the spin's matching result data. Only getExperienceWinBeforeLineDisplay produces a
 * win; every other position returns null, and no lines are disabled.
 */
using System.Collections.Generic;
namespace MelriRia
{
    public class RewardFromSymbolSideExperienceDirector : ISideExperienceDirector
    {
        public RewardFromSymbolSideExperienceDirector()
        {
        }
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            // Scans each symbol within the reel dimensions and collects every REWARD_FROM_SYMBOL
            // entry, so a symbol with two such entries adds both.
            List<ResultSymbolData> symbolResults= spinResult.resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
            List<RewardFromSymbolSideExperienceSymbolData> symbolDataList = new List<RewardFromSymbolSideExperienceSymbolData>();
            RewardFromSymbolSideExperienceResultData resultData=null;
            foreach (var item in symbolResults)
            {
                foreach (var symbolItem in item.sideExperiences)
                {
                    if(symbolItem.type==SideExperienceDataType.REWARD_FROM_SYMBOL)
                    {
                        RewardFromSymbolSideExperienceSymbolData sideExData = (RewardFromSymbolSideExperienceSymbolData)symbolItem;
                        symbolDataList.Add(sideExData);
                    }
                }
            }

            // Takes the first REWARD_FROM_SYMBOL result entry; if none exists, resultData stays
            // null and is still passed to the win.
            foreach (var entry in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if(entry.type==SideExperienceDataType.REWARD_FROM_SYMBOL)
                {
                    resultData = (RewardFromSymbolSideExperienceResultData)entry;
                    break;
                }
            }

            // Whether a win is made depends only on the symbol list: no tagged symbols gives null
            // even when result data exists.
            if (symbolDataList.Count>0)
            {
                return new RewardFromSymbolSideExperienceWin(symbolDataList,resultData);
            }
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }
    }
    }
