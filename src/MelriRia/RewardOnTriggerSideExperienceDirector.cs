/*
 * Turns the spin's reward-on-trigger result data into wins at two points. Before line display, a
 * win is returned only when that data says the experience was triggered for the first time. After
 * lines, one is returned for the first matching entry regardless, so a first trigger yields a win
 * object at both points. The explicit win position and spin-end lines are left untouched.
 */
namespace MelriRia
{
    public class RewardOnTriggerSideExperienceDirector : ISideExperienceDirector
    {
        public RewardOnTriggerSideExperienceDirector()
        {
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            foreach (var item in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if(item.type==SideExperienceDataType.REWARD_ON_TRIGGER)
                {
                    RewardOnTriggerSideExperienceResultData data = (RewardOnTriggerSideExperienceResultData)item;
                    // An entry that was not triggered for the first time does not stop the scan;
                    // later entries of the same type are still checked.
                    if(data.experienceTriggeredForFirstTime)
                    {
                        return new RewardOnTriggerSideExperienceWin(data);
                    }
                }
            }
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            foreach (var item in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if (item.type == SideExperienceDataType.REWARD_ON_TRIGGER)
                {
                    RewardOnTriggerSideExperienceResultData data = (RewardOnTriggerSideExperienceResultData)item;
                    return new RewardOnTriggerSideExperienceWin(data);
                }
            }
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
    }

    }
